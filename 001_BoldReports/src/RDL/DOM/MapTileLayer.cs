/*
 * A tile layer of a map: the service its tiles come from, the tile style, tiles embedded in the
 * report and whether the service is reached over a secure connection. Other children go to
 * MapLayer.UpdateBaseProperty, starting with the start tag, which carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A map layer of background tiles.
    /// </summary>
    public class MapTileLayer : MapLayer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MapTileLayer class.
        /// </summary>
        public MapTileLayer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MapTileLayer class from the MapTileLayer element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public MapTileLayer(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapTileLayer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("ServiceUrl"))
                        this.ServiceUrl = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("TileStyle"))
                        this.TileStyle = ReportEnumConverter.GetTileStyle(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("MapTiles"))
                        this.MapTiles = new MapTiles(serializer);
                    else if (serializer.IsValueElement("UseSecureConnection"))
                        this.UseSecureConnection = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the address of the tile service.
        /// </summary>
        public string ServiceUrl { get; set; }

        /// <summary>
        /// Gets or sets the style of the tiles.
        /// </summary>
        public TileStyle TileStyle { get; set; }

        /// <summary>
        /// Gets or sets the tiles embedded in the report.
        /// </summary>
        public MapTiles MapTiles { get; set; }

        /// <summary>
        /// Gets or sets whether the service is reached over a secure connection.
        /// </summary>
        public bool UseSecureConnection { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapTileLayer");
            WriteBaseElement(serializer);
            if (!string.IsNullOrEmpty(this.ServiceUrl))
                serializer.WriteElementString("ServiceUrl", this.ServiceUrl);
            if (this.TileStyle != TileStyle.Road)
                serializer.WriteElementString("TileStyle", ReportUtil.GetString(this.TileStyle));
            if (this.MapTiles != null && this.MapTiles.Count > 0)
                this.MapTiles.WriteElement(serializer);
            if (this.UseSecureConnection)
                serializer.WriteElementString("UseSecureConnection", ReportUtil.GetString(this.UseSecureConnection));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
