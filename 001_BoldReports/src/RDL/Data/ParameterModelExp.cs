using System.Collections.Generic;
using BoldReports.Web;
using Newtonsoft.Json;
using ReportParameter = BoldReports.RDL.DOM.ReportParameter;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// A report parameter as parsed by the parameter model: its settings, the expression keys of
    /// its default and available values, and its relation to other parameters and datasets.
    /// </summary>
    [JsonObject]
    internal class ParameterModelExp
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the prompt, or the expression key of the prompt when it is an expression.
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }

        /// <summary>
        /// Gets or sets the data type name (String, Integer, Float, Boolean, DateTime).
        /// </summary>
        [JsonProperty]
        public string DataType { get; set; }

        [JsonProperty]
        public bool AllowBlank { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public bool MultiValue { get; set; }

        [JsonProperty]
        public bool Nullable { get; set; }

        [JsonProperty]
        public bool IsDisplayTime { get; set; }

        [JsonProperty]
        public bool IsParsed { get; set; }

        [JsonProperty]
        public bool AllowUniqueValues { get; set; }

        [JsonProperty]
        public bool AllowAscSort { get; set; }

        [JsonProperty]
        public bool AllowDecSort { get; set; }

        [JsonProperty]
        public bool AllowLabelSort { get; set; }

        /// <summary>
        /// Gets or sets the operator the parameter shows (between, relative ...).
        /// </summary>
        [JsonProperty]
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the position of the parameter in the report.
        /// </summary>
        [JsonProperty]
        public int ParameterPosition { get; set; }

        [JsonProperty]
        public ElementType ParameterElementType { get; set; }

        [JsonProperty]
        public Dictionary<string, string> CustomProperties { get; set; }

        [JsonProperty]
        public ReportParameter ReportParameter { get; set; }

        [JsonProperty]
        public ValueInfo DefaultValueInfo { get; set; }

        [JsonProperty]
        public ValueInfo AvailableValueInfo { get; set; }

        [JsonProperty]
        public ParameterRelationInfo RelationInfo { get; set; }
    }

    /// <summary>
    /// The default or available values of a report parameter: expression keys of specific values,
    /// or the dataset and fields they are read from.
    /// </summary>
    [JsonObject]
    internal class ValueInfo
    {
        [JsonProperty]
        public List<string> Values { get; set; }

        [JsonProperty]
        public List<string> Labels { get; set; }

        [JsonProperty]
        public bool IsDatasetDependent { get; set; }

        [JsonProperty]
        public string DatasetName { get; set; }

        [JsonProperty]
        public string ValueField { get; set; }

        [JsonProperty]
        public string LabelField { get; set; }

        /// <summary>
        /// Gets or sets whether the values refer to other parameters.
        /// </summary>
        [JsonProperty]
        public bool IsParamameterDependent { get; set; }

        /// <summary>
        /// Gets or sets the parameters the values refer to.
        /// </summary>
        [JsonProperty]
        public List<string> Parameters { get; set; }

        /// <summary>
        /// Gets or sets whether the default values were given to the parameter.
        /// </summary>
        [JsonProperty]
        public bool IsDefaultUpdated { get; set; }
    }

    /// <summary>
    /// The parsed report parameters, in evaluation order.
    /// </summary>
    [JsonArray]
    internal class ParameterModelExpCollection : List<ParameterModelExp>
    {
        /// <summary>
        /// Drops the parameters' relation information and empties the collection.
        /// </summary>
        public void Dispose()
        {
            foreach (ParameterModelExp parameter in this)
            {
                if (parameter != null && parameter.RelationInfo != null)
                {
                    parameter.RelationInfo.Dispose();
                }
            }

            this.Clear();
        }
    }
}
