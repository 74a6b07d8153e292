namespace BoldReports.Web
{
    using System.Collections;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// A report parameter with its evaluated values, valid values and relations to other parameters and datasets.
    /// </summary>
    [JsonObject]
    public class ReportParameterInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportParameterInfo"/> class with no values.
        /// </summary>
        public ReportParameterInfo()
        {
            this.Values = new List<string>();
            this.Labels = new List<string>();
        }

        /// <summary>
        /// Gets or sets the parameter name.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the prompt.
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        [JsonProperty]
        public ParamType DataType { get; set; }

        /// <summary>
        /// Gets or sets the kind of input element the parameter is shown with.
        /// </summary>
        [JsonProperty]
        public ElementType ElementType { get; set; }

        /// <summary>
        /// Gets or sets the filter operator (such as between or relative) of a query parameter.
        /// </summary>
        [JsonProperty]
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether an empty string is a valid value.
        /// </summary>
        [JsonProperty]
        public bool AllowBlank { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether null is a valid value.
        /// </summary>
        [JsonProperty]
        public bool Nullable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter takes several values.
        /// </summary>
        [JsonProperty]
        public bool MultiValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter is hidden.
        /// </summary>
        [JsonProperty]
        public bool? Hidden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a date parameter shows its time.
        /// </summary>
        [JsonProperty]
        public bool IsDisplayTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter can be edited; false while the values it depends on are missing.
        /// </summary>
        [JsonProperty]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the values were changed by the user.
        /// </summary>
        [JsonProperty]
        public bool IsModified { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the default values were evaluated.
        /// </summary>
        [JsonProperty]
        public bool IsDefaultUpdated { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the values were set by code.
        /// </summary>
        [JsonProperty]
        public bool IsSetCodeBehind { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the default values are evaluated again.
        /// </summary>
        [JsonProperty]
        public bool IsUpdateRequired { get; set; }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        [JsonProperty]
        public List<string> Values { get; set; }

        /// <summary>
        /// Gets or sets the labels of the values.
        /// </summary>
        [JsonProperty]
        public List<string> Labels { get; set; }

        /// <summary>
        /// Gets or sets the valid values.
        /// </summary>
        [JsonProperty]
        public List<ValidValue> ValidValues { get; set; }

        /// <summary>
        /// Gets or sets the available values with their selection.
        /// </summary>
        [JsonProperty]
        public List<ParameterReportData> ReportParameterData { get; set; }

        /// <summary>
        /// Gets or sets the parameters and datasets the parameter depends on and is referenced by.
        /// </summary>
        [JsonProperty]
        public ParameterRelationInfo RelationInfo { get; set; }

        /// <summary>
        /// Gets or sets the records of the datasets the parameter depends on, by dataset name.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, IEnumerable> DataSources { get; set; }
    }

    /// <summary>
    /// The parameters of a report.
    /// </summary>
    public class ReportParameterInfoCollection : List<ReportParameterInfo>
    {
    }
}
