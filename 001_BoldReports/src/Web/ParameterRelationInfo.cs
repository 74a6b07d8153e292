namespace BoldReports.Web
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// The parameters and datasets a report parameter depends on and is referenced by.
    /// </summary>
    [JsonObject]
    public class ParameterRelationInfo
    {
        /// <summary>
        /// Gets or sets the parameters whose values this parameter's values depend on.
        /// </summary>
        [JsonProperty]
        public List<string> DependentParameters { get; set; }

        /// <summary>
        /// Gets or sets the datasets this parameter's valid and default values come from.
        /// </summary>
        [JsonProperty]
        public List<string> DependentDatasets { get; set; }

        /// <summary>
        /// Gets or sets the parameters that refer to this parameter.
        /// </summary>
        [JsonProperty]
        public List<string> ReferencedParameters { get; set; }

        /// <summary>
        /// Gets or sets the datasets whose queries refer to this parameter.
        /// </summary>
        [JsonProperty]
        public List<string> ReferencedDatasets { get; set; }

        /// <summary>
        /// Clears the relations.
        /// </summary>
        public void Dispose()
        {
            this.DependentParameters = null;
            this.DependentDatasets = null;
            this.ReferencedParameters = null;
            this.ReferencedDatasets = null;
        }
    }
}
