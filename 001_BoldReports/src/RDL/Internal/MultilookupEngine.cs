/*
 * Runs the base single-value lookup once for each search value and returns one result per value,
 * in input order, with null where nothing matched. A null dataset, a null search list or an empty
 * search list gives null.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    [JsonObject]
    internal class MultilookupEngine : LookupEngine
    {
        #region Public Methods

        public List<object> GetValues(System.Collections.IEnumerable searchValues, string matchExpression, string returnExpression)
        {
            List<object> outValues = new List<object>();
            var dataSources = this.DataSourceList;
            if (dataSources == null || searchValues == null)
            {
                return null;
            }
            foreach (object o in searchValues)
            {
                outValues.Add(base.GetValue(o, matchExpression, returnExpression));
            }
            return outValues.Count > 0 ? outValues : null;
        }

        #endregion
    }
}
