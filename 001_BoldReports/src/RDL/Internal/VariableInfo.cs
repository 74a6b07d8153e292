using Newtonsoft.Json;
using System;
using System.Dynamic;
using System.Windows.Markup;
using BoldReports.RDL.DOM;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// A class that contains information about variables.
    /// </summary>
    [JsonObject]
    internal class VariableInfo : IDisposable
    {
        #region Property

        /// <summary>
        /// Gets or sets the unique name of the VariableInfo.
        /// </summary>  
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the VariableInfo.
        /// </summary>  
        [JsonProperty]
        public object Value { get; set; }

        /// <summary>
        /// Get or Set ExpressionEngine.
        /// </summary>
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }

        /// <summary>
        /// Gets or sets the Expression of the VariableInfo.
        /// </summary>  
        [JsonProperty]
        public string Expression { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is writable.
        /// </summary>
        [JsonProperty]
        public bool Writable { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of VariableInfo class.
        /// </summary>
        public VariableInfo(ExpressionEngine expressionEngine)
        {
            ExpressionEngine = expressionEngine;
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// To set value.
        /// </summary>
        /// <returns>Return true whether the value assigned successfully; otherwise return false.</returns>
        public bool SetValue(object objectValue)
        {
            if (this.Writable)
            {
                this.Value = objectValue;
                return true;
            }
            else
                return false;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// To dispose.
        /// </summary>
        public void Dispose()
        {
            this.Name = null;
            this.Value = null;
            this.Expression = null;
        }
        #endregion
    }
}
