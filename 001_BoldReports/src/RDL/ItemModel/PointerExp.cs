/*
 * Two shapes of a gauge pointer are defined for serialization with Newtonsoft.Json. PointerExp
 * keeps most settings as string expression keys, while PointerExpVal holds their evaluated forms,
 * turning SnappingInterval, ScaleDistance, PointerWidth and MarkerLength into doubles. Placement,
 * BarStart and MarkerStyle stay strings in both shapes. Style, value, action and the radial,
 * linear and image parts each pair an Exp type with an ExpVal type.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Expression keys of a gauge pointer; RadialPointer or LinearPointer holds the settings of its kind.
    /// </summary>
    [JsonObject]
    internal class PointerExp
    {
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Unlike most settings here, Hidden and SnappingEnabled are bools that hold a value
        /// directly instead of a key to evaluate.
        /// </summary>
        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public string PointerTooltip { get; set; }

        [JsonProperty]
        public bool SnappingEnabled { get; set; }

        /// <summary>
        /// A string key is stored here; the evaluated number goes to the double SnappingInterval of
        /// PointerExpVal.
        /// </summary>
        [JsonProperty]
        public string SnappingInterval { get; set; }

        [JsonProperty]
        public string ScaleDistance { get; set; }

        [JsonProperty]
        public string Placement { get; set; }

        [JsonProperty]
        public string PointerWidth { get; set; }

        [JsonProperty]
        public string BarStart { get; set; }

        [JsonProperty]
        public string MarkerLength { get; set; }

        [JsonProperty]
        public string MarkerStyle { get; set; }

        [JsonProperty]
        public GaugeStyleExp PointerStyle { get; set; }

        [JsonProperty]
        public GaugeInputValueExp Value { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public RadialPointerExp RadialPointer { get; set; }

        [JsonProperty]
        public LinearPointerExp LinearPointer { get; set; }

        [JsonProperty]
        public PointerImageExp PointerImage { get; set; }
    }

    /// <summary>
    /// Evaluated gauge pointer with the value it points at.
    /// </summary>
    [JsonObject]
    internal class PointerExpVal
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public string PointerTooltip { get; set; }

        /// <summary>
        /// These doubles are the results of the string keys with the same names in PointerExp.
        /// </summary>
        [JsonProperty]
        public double SnappingInterval { get; set; }

        [JsonProperty]
        public double ScaleDistance { get; set; }

        [JsonProperty]
        public string Placement { get; set; }

        [JsonProperty]
        public double PointerWidth { get; set; }

        [JsonProperty]
        public string BarStart { get; set; }

        [JsonProperty]
        public double MarkerLength { get; set; }

        [JsonProperty]
        public string MarkerStyle { get; set; }

        [JsonProperty]
        public GaugeStyleExpVal PointerStyle { get; set; }

        [JsonProperty]
        public GaugeInputValueExpVal Value { get; set; }

        /// <summary>
        /// The full name is needed because this file imports only Newtonsoft.Json, not
        /// BoldReports.ItemModels.
        /// </summary>
        [JsonProperty]
        public BoldReports.ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }

        [JsonProperty]
        public RadialPointerExpVal RadialPointer { get; set; }

        [JsonProperty]
        public LinearPointerExpVal LinearPointer { get; set; }

        [JsonProperty]
        public PointerImageExpVal PointerImage { get; set; }
    }
}
