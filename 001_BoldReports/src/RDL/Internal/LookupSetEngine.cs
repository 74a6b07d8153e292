/*
 * Collects the return expression of every lookup row whose match expression equals the search
 * value, in row order, and compares numbers by value across numeric types.
 */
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
                // When the search value and a row's match value are both null, a null entry is
                // added for that row and the return expression is not evaluated.
                if (searchValue == null && matchValue == null)
                {
                    outValues.Add(null);
                }
                else if (searchValue != null && matchValue != null && ValuesEqual(searchValue, matchValue))
                {
                    outValues.Add(this.Model.GetEvalExpression(returnExpression));
                }
            }

            // No matches gives null, not an empty list.
            return outValues.Count > 0 ? outValues : null;
        }

        private static bool ValuesEqual(object a, object b)
        {
            if (a.Equals(b))
            {
                return true;
            }
            TypeCode codeA = Type.GetTypeCode(a.GetType());
            TypeCode codeB = Type.GetTypeCode(b.GetType());
            // Only TypeCodes from SByte to Decimal count as numeric; char, bool, string and dates
            // rely on Equals alone. Example: int 5 and long 5 fail Equals, but both convert to
            // decimal 5 and match.
            if (codeA < TypeCode.SByte || codeA > TypeCode.Decimal || codeB < TypeCode.SByte || codeB > TypeCode.Decimal)
            {
                return false;
            }
            try
            {
                return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            }
            catch (OverflowException)
            {
                // Values beyond decimal's range, such as a double of 1e30, are compared as
                // doubles.
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            }
        }

        #endregion
    }
}
