using System.Collections.Generic;
using BoldReports.RDL.DOM;

namespace BoldReports.Serialization.JsonModels
{
    /// <summary>
    /// Represents a line layer of a map: its lines, the template they are drawn with and the rules that color and size them.
    /// </summary>
    public class MapLineLayer : MapVectorLayerVal, IReportDispose
    {
        /// <summary>
        /// Default display properties of the lines
        /// </summary>
        public MapLineTemplate MapLineTemplate { get; set; }

        /// <summary>
        /// The rules used to apply a color and size to the lines
        /// </summary>
        public MapLineRules MapLineRules { get; set; }

        /// <summary>
        /// The lines of the layer
        /// </summary>
        public List<MapLine> MapLines { get; set; } = new List<MapLine>();

        /// <summary>
        /// Performs memory dispose operation for MapLineLayer
        /// </summary>
        public void Dispose()
        {
            MapLineTemplate = null;
            if (MapLineRules != null)
            {
                if (MapLineRules.MapColorRule != null)
                {
                    MapLineRules.MapColorRule.Dispose();
                }
                MapLineRules = null;
            }
            if (MapLines != null)
            {
                MapLines.Clear();
                MapLines = null;
            }
            MapLayerVal = null;
        }
    }

    /// <summary>
    /// A line of a map layer with the fields of its spatial data.
    /// </summary>
    public class MapLine : MapSpatialElement
    {
        /// <summary>
        /// Whether the line is drawn with its own template instead of the layer's
        /// </summary>
        public bool UseCustomLineTemplate { get; set; }

        /// <summary>
        /// Own template of the line
        /// </summary>
        public MapLineTemplate MapLineTemplate { get; set; }
    }

    /// <summary>
    /// The color and size rules of a line layer.
    /// </summary>
    public class MapLineRules
    {
        /// <summary>
        /// Rule that picks the color of a line from its data
        /// </summary>
        public MapColorRuleVal MapColorRule { get; set; }

        /// <summary>
        /// Rule that picks the width of a line from its data
        /// </summary>
        public MapSizeRuleVal MapSizeRule { get; set; }
    }

    /// <summary>
    /// Display properties of a line: the shared template settings, its width and its label placement.
    /// </summary>
    public class MapLineTemplate : MapSpatialElementTemplateVal
    {
        /// <summary>
        /// Width of the line
        /// </summary>
        public Size Width { get; set; }

        /// <summary>
        /// Location of the label of the line
        /// </summary>
        public LabelPlacement LabelPlacement { get; set; }
    }
}
