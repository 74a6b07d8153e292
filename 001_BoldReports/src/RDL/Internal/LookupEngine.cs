/*
 * Finds the first row of the lookup dataset whose match expression equals a search value, and
 * evaluates the return expression against that row.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;

    [JsonObject]
    internal class LookupEngine : ReportingAggEngineBase
    {
        #region Public Methods

        public virtual object GetValue(object searchValue, string matchExpression, string returnExpression)
        {
            IEnumerable dataSources = this.DataSourceList;
            if (dataSources == null)
            {
                return null;
            }
            foreach (object o in dataSources)
            {
                this.Model.ExpressionEngine.Data = o;
                object matchValue = this.Model.GetEvalExpression(matchExpression);
                // A null search value stops at the first row whose match value is also null and
                // returns null.
                if (searchValue == null && matchValue == null)
                {
                    return null;
                }
                else if (searchValue != null && matchValue != null)
                {
                    try
                    {
                        // The search value is converted to the row's match type, so the string "5"
                        // against an int match becomes 5 and then matches. The converted value
                        // replaces searchValue for later rows, and a row whose type it cannot be
                        // converted to is skipped.
                        searchValue = System.Convert.ChangeType(searchValue, matchValue.GetType());
                    }
                    catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
                    {
                        continue;
                    }
                    if (searchValue.Equals(matchValue))
                    {
                        return this.Model.GetEvalExpression(returnExpression);
                    }
                }
            }

            return null;
        }

        #endregion
    }

}
