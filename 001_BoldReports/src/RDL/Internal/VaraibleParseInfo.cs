using Newtonsoft.Json;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows.Markup;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;

namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal class VaraibleParseInfo : IEvaluateExp
    {
        #region Constructor
        public VaraibleParseInfo(ExpressionEngine expressionEngine)
        {
            ExpressionEngine = expressionEngine;
        }
        #endregion

        #region Property
        /// <summary>
        /// Get or Set ExpressionEngine used to identify the parsing parameter  
        /// </summary>
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        /// <summary>
        /// Get or Set Name of the Variable.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// To get value for added variable name in reports. 
        /// </summary>
        /// <returns>VariableInfo object will be return when variable name matches.</returns>
        public object Evaluate()
        {
            if (ExpressionEngine.ReportVariables != null && ExpressionEngine.ReportVariables.Count > 0)
            {
                return ExpressionEngine.ReportVariables.Where(variable => variable.Name == this.Name).FirstOrDefault();
            }
            return null;

        }

        #endregion
    }
}
