using System;
using System.Collections;
using System.Collections.Generic;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    [JsonObject]
    internal class LookupSetEngine : ReportingAggEngineBase
    {
        #region Public Methods

        public List<object> GetValues(object searchValue, string matchExpression, string returnExpression)
        {
            List<object> outValues = new List<object>();
            IEnumerable dataSources = this.DataSourceList;
            if (dataSources == null)
            {
                return null;
            }
            foreach (object o in dataSources)
            {
                this.Model.ExpressionEngine.Data = o;
                object matchValue = this.Model.GetEvalExpression(matchExpression);
                if (searchValue == null && matchValue == null)
                {
                    outValues.Add(null);
                }
                else if (searchValue != null && matchValue != null && searchValue.Equals(matchValue))
                {
                    outValues.Add(this.Model.GetEvalExpression(returnExpression));
                }
            }

            return outValues.Count > 0 ? outValues : null;
        }

        #endregion
    }
}
