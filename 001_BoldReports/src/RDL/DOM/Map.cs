/*
 * A map report item: its viewport, the data regions its layers are bound to, its layers, legends,
 * titles, distance and color scales, border skin, page name and rendering settings, on top of the
 * ReportItem properties. The reading constructor starts on the Map start tag, takes the map
 * children itself and hands every other node to ReportItem's UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A report item that shows data on a map.
    /// </summary>
    public class Map : ReportItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Map class.
        /// </summary>
        public Map()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Map class from the Map element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Map(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Map"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapViewport"))
                        this.MapViewport = new MapViewport(serializer);
                    else if (serializer.IsElement("MapDataRegions"))
                        this.MapDataRegions = new MapDataRegions(serializer);
                    else if (serializer.IsElement("MapLayers"))
                        this.MapLayers = new MapLayers(serializer);
                    else if (serializer.IsElement("MapLegends"))
                        this.MapLegends = new MapLegends(serializer);
                    else if (serializer.IsElement("MapTitles"))
                        this.MapTitles = new MapTitles(serializer);
                    else if (serializer.IsElement("MapDistanceScale"))
                        this.MapDistanceScale = new MapDistanceScale(serializer);
                    else if (serializer.IsElement("MapColorScale"))
                        this.MapColorScale = new MapColorScale(serializer);
                    else if (serializer.IsElement("MapBorderSkin"))
                        this.MapBorderSkin = new MapBorderSkin(serializer);
                    else if (serializer.IsValueElement("PageName"))
                        this.PageName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("AntiAliasing"))
                        this.AntiAliasing = ReportEnumConverter.GetAntiAliasing(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TextAntiAliasingQuality"))
                        this.TextAntiAliasingQuality = ReportEnumConverter.GetTextAntiAliasingQuality(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ShadowIntensity"))
                        this.ShadowIntensity = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MaximumSpatialElementCount"))
                        this.MaximumSpatialElementCount = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MaximumTotalPointCount"))
                        this.MaximumTotalPointCount = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TileLanguage"))
                        this.TileLanguage = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the viewport of the map.
        /// </summary>
        public MapViewport MapViewport { get; set; }

        /// <summary>
        /// Gets or sets the data regions the layers are bound to.
        /// </summary>
        public MapDataRegions MapDataRegions { get; set; }

        /// <summary>
        /// Gets or sets the layers of the map.
        /// </summary>
        public MapLayers MapLayers { get; set; }

        /// <summary>
        /// Gets or sets the legends of the map.
        /// </summary>
        public MapLegends MapLegends { get; set; }

        /// <summary>
        /// Gets or sets the titles of the map.
        /// </summary>
        public MapTitles MapTitles { get; set; }

        /// <summary>
        /// Gets or sets the distance scale of the map.
        /// </summary>
        public MapDistanceScale MapDistanceScale { get; set; }

        /// <summary>
        /// Gets or sets the color scale of the map.
        /// </summary>
        public MapColorScale MapColorScale { get; set; }

        /// <summary>
        /// Gets or sets the border skin of the map.
        /// </summary>
        public MapBorderSkin MapBorderSkin { get; set; }

        /// <summary>
        /// Gets or sets the name of the page the map starts.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets which parts are drawn anti-aliased.
        /// </summary>
        public AntiAliasing AntiAliasing { get; set; }

        /// <summary>
        /// Gets or sets the quality of anti-aliased text.
        /// </summary>
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }

        /// <summary>
        /// Gets or sets the intensity of shadows.
        /// </summary>
        public float ShadowIntensity { get; set; }

        /// <summary>
        /// Gets or sets the largest number of spatial elements the map shows.
        /// </summary>
        public int MaximumSpatialElementCount { get; set; }

        /// <summary>
        /// Gets or sets the largest number of points the map shows.
        /// </summary>
        public int MaximumTotalPointCount { get; set; }

        /// <summary>
        /// Gets or sets the language of tile labels.
        /// </summary>
        public string TileLanguage { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Map");
            WriteBaseElement(serializer);
            if (this.MapViewport != null)
                this.MapViewport.WriteElement(serializer);
            if (this.MapDataRegions != null && this.MapDataRegions.Count > 0)
                this.MapDataRegions.WriteElement(serializer);
            if (this.MapLayers != null && this.MapLayers.Count > 0)
                this.MapLayers.WriteElement(serializer);
            if (this.MapLegends != null && this.MapLegends.Count > 0)
                this.MapLegends.WriteElement(serializer);
            if (this.MapTitles != null && this.MapTitles.Count > 0)
                this.MapTitles.WriteElement(serializer);
            if (this.MapDistanceScale != null)
                this.MapDistanceScale.WriteElement(serializer);
            if (this.MapColorScale != null)
                this.MapColorScale.WriteElement(serializer);
            if (this.MapBorderSkin != null)
                this.MapBorderSkin.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.PageName))
                serializer.WriteElementString("PageName", this.PageName);
            if (this.AntiAliasing != AntiAliasing.All)
                serializer.WriteElementString("AntiAliasing", ReportUtil.GetString(this.AntiAliasing));
            if (this.TextAntiAliasingQuality != TextAntiAliasingQuality.High)
                serializer.WriteElementString("TextAntiAliasingQuality", ReportUtil.GetString(this.TextAntiAliasingQuality));
            if (this.ShadowIntensity != 0)
                serializer.WriteElementString("ShadowIntensity", ReportUtil.GetString(this.ShadowIntensity));
            if (this.MaximumSpatialElementCount != 0)
                serializer.WriteElementString("MaximumSpatialElementCount", ReportUtil.GetString(this.MaximumSpatialElementCount));
            if (this.MaximumTotalPointCount != 0)
                serializer.WriteElementString("MaximumTotalPointCount", ReportUtil.GetString(this.MaximumTotalPointCount));
            if (!string.IsNullOrEmpty(this.TileLanguage))
                serializer.WriteElementString("TileLanguage", this.TileLanguage);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
