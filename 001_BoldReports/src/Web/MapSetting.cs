namespace BoldReports.Web
{
    using System.Collections.Generic;

    /// <summary>
    /// The map shape settings: the folder of the shape files and the shapes offered in the designer.
    /// </summary>
    public class MapSetting
    {
        /// <summary>
        /// Gets or sets the folder of the shape files (.shp with .dbf, or .js GeoJSON).
        /// </summary>
        public string ShapePath { get; set; }

        /// <summary>
        /// Gets or sets the shapes offered in the designer.
        /// </summary>
        public List<MapShape> MapShapes { get; set; }
    }

    /// <summary>
    /// A map shape offered in the designer.
    /// </summary>
    public class MapShape
    {
        /// <summary>
        /// Gets or sets the shape file name, without extension, in <see cref="MapSetting.ShapePath"/>.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name shown in the designer.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
