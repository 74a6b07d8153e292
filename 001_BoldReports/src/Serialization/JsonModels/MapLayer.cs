using BoldReports.RDL.DOM;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Represents the settings a map layer shares with the other layers: its name, when it is shown and its transparency.
    /// </summary>
    public class MapLayer
    {
        /// <summary>
        /// Name of the layer
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Whether the layer is shown always, or only within its zoom range
        /// </summary>
        public VisibilityMode VisibilityMode { get; set; }

        /// <summary>
        /// Minimum zoom at which the layer is shown
        /// </summary>
        public float MinimumZoom { get; set; }

        /// <summary>
        /// Maximum zoom at which the layer is shown
        /// </summary>
        public float MaximumZoom { get; set; }

        /// <summary>
        /// Transparency of the layer in percent
        /// </summary>
        public float Transparency { get; set; }
    }
}
