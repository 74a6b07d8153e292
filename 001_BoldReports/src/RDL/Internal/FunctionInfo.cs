#region Namespace
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ReportItem = BoldReports.RDL.DOM.ReportItem;
using DataSet = BoldReports.RDL.DOM.DataSet;
using Group = BoldReports.RDL.DOM.Group;
using Expression = BoldReports.RDL.DOM.Expression;
#endregion Namespace

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// A class that holds the information about functions.
    /// </summary>
    [JsonObject]
    internal class FunctionInfo
    {
        #region Property
        /// <summary>
        /// Gets or sets complete function name with arguments.
        /// </summary> 
        [JsonProperty]
        public string Expression { get; internal set; }

        /// <summary>
        /// Gets or sets Expression String that is used to form the arguments.
        /// </summary>
        [JsonProperty]
        public string ExpressionString { get; set; }

        /// <summary>
        /// Gets or sets FunctionName.
        /// </summary>
        [JsonProperty]
        public string FunctionName { get; set; }

        /// <summary>
        /// Gets or sets the FunctionType type.
        /// </summary>
        [JsonProperty]
        public FunctionInfoType FunctionType { get; set; }

        /// <summary>
        /// Gets or sets a collection of functions' parameters.
        /// </summary>
        [JsonProperty]
        public List<string> Parameters { get; set; }

        /// <summary>
        /// Gets or sets the Function Scope.
        /// </summary>
        [JsonProperty]
        public string Scope { get; set; }
        #endregion

        #region IDisposable
        /// <summary>
        /// To dispose.
        /// </summary>
        public void Dispose()
        {

        }
        #endregion
    }
}
