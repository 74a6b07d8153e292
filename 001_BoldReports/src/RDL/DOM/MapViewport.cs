/*
 * The viewport of a map: its coordinate system and projection, projection center, limits, the
 * view it shows, zoom range, content margin, meridians and parallels and simplification. Children
 * the viewport does not handle go to MapSubItem.UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The area of a map in which its layers are drawn.
    /// </summary>
    public class MapViewport : MapSubItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MapViewport class.
        /// </summary>
        public MapViewport()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MapViewport class from the MapViewport element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public MapViewport(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapViewport"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("MapCoordinateSystem"))
                        this.MapCoordinateSystem = ReportEnumConverter.GetMapCoordinateSystem(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MapProjection"))
                        this.MapProjection = ReportEnumConverter.GetMapProjection(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ProjectionCenterX"))
                        this.ProjectionCenterX = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ProjectionCenterY"))
                        this.ProjectionCenterY = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("MapLimits"))
                        this.MapLimits = new MapLimits(serializer);
                    else if (serializer.IsElement("MapCustomView"))
                        this.MapView = new MapCustomView(serializer);
                    else if (serializer.IsElement("MapElementView"))
                        this.MapView = new MapElementView(serializer);
                    else if (serializer.IsElement("MapDataBoundView"))
                        this.MapView = new MapDataBoundView(serializer);
                    else if (serializer.IsValueElement("MaximumZoom"))
                        this.MaximumZoom = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("MinimumZoom"))
                        this.MinimumZoom = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ContentMargin"))
                        this.ContentMargin = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("MapMeridians"))
                        this.MapMeridians = new MapMeridians(serializer);
                    else if (serializer.IsElement("MapParallels"))
                        this.MapParallels = new MapParallels(serializer);
                    else if (serializer.IsValueElement("GridUnderContent"))
                        this.GridUnderContent = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("SimplificationResolution"))
                        this.SimplificationResolution = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the coordinate system of the map.
        /// </summary>
        public MapCoordinateSystem MapCoordinateSystem { get; set; }

        /// <summary>
        /// Gets or sets the projection of the map.
        /// </summary>
        public MapProjection MapProjection { get; set; }

        /// <summary>
        /// Gets or sets the horizontal center of the projection.
        /// </summary>
        public string ProjectionCenterX { get; set; }

        /// <summary>
        /// Gets or sets the vertical center of the projection.
        /// </summary>
        public string ProjectionCenterY { get; set; }

        /// <summary>
        /// Gets or sets the limits of the map.
        /// </summary>
        public MapLimits MapLimits { get; set; }

        /// <summary>
        /// Gets or sets the view the viewport shows.
        /// </summary>
        public MapView MapView { get; set; }

        /// <summary>
        /// Gets or sets the largest zoom, in percent.
        /// </summary>
        public string MaximumZoom { get; set; }

        /// <summary>
        /// Gets or sets the smallest zoom, in percent.
        /// </summary>
        public string MinimumZoom { get; set; }

        /// <summary>
        /// Gets or sets the margin around the content.
        /// </summary>
        public Size ContentMargin { get; set; }

        /// <summary>
        /// Gets or sets the meridians drawn on the map.
        /// </summary>
        public MapMeridians MapMeridians { get; set; }

        /// <summary>
        /// Gets or sets the parallels drawn on the map.
        /// </summary>
        public MapParallels MapParallels { get; set; }

        /// <summary>
        /// Gets or sets whether the grid is drawn under the content.
        /// </summary>
        public bool GridUnderContent { get; set; }

        /// <summary>
        /// Gets or sets the resolution spatial data is simplified to.
        /// </summary>
        public string SimplificationResolution { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapViewport");
            WriteBaseElement(serializer);
            serializer.WriteElementString("MapCoordinateSystem", ReportUtil.GetString(this.MapCoordinateSystem));
            serializer.WriteElementString("MapProjection", ReportUtil.GetString(this.MapProjection));
            if (!string.IsNullOrEmpty(this.ProjectionCenterX))
                serializer.WriteElementString("ProjectionCenterX", this.ProjectionCenterX);
            if (!string.IsNullOrEmpty(this.ProjectionCenterY))
                serializer.WriteElementString("ProjectionCenterY", this.ProjectionCenterY);
            if (this.MapLimits != null)
                this.MapLimits.WriteElement(serializer);
            if (this.MapView is MapCustomView)
                (this.MapView as MapCustomView).WriteElement(serializer);
            else if (this.MapView is MapElementView)
                (this.MapView as MapElementView).WriteElement(serializer);
            else if (this.MapView is MapDataBoundView)
                (this.MapView as MapDataBoundView).WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.MaximumZoom))
                serializer.WriteElementString("MaximumZoom", this.MaximumZoom);
            if (!string.IsNullOrEmpty(this.MinimumZoom))
                serializer.WriteElementString("MinimumZoom", this.MinimumZoom);
            if (this.ContentMargin != null)
                serializer.WriteElementString("ContentMargin", ReportUtil.GetSizeString(this.ContentMargin));
            if (this.MapMeridians != null)
                this.MapMeridians.WriteElement(serializer);
            if (this.MapParallels != null)
                this.MapParallels.WriteElement(serializer);
            if (this.GridUnderContent)
                serializer.WriteElementString("GridUnderContent", ReportUtil.GetString(this.GridUnderContent));
            if (!string.IsNullOrEmpty(this.SimplificationResolution))
                serializer.WriteElementString("SimplificationResolution", this.SimplificationResolution);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
