/*
 * One map tile with a name, tile data and a MIME type, all kept as strings, read from and written
 * to a MapTile element.
 */
using Bold.Licensing;
using System.Xml.Serialization;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapTile
    {
        #region Properties

        public string Name { get; set; }

        public string TileData { get; set; }

        public string MIMEType { get; set; }

        #endregion

        #region Constructor

        public MapTile()
        {
        }

        public MapTile(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapTile"))
            {
                if (!serializer.CanIgnore())
                {
                    // Values are stored exactly as read, with no decoding of TileData and no check
                    // of MIMEType against the data. Other children are skipped.
                    if (serializer.IsValueElement("Name"))
                        this.Name = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("TileData"))
                        this.TileData = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("MIMEType"))
                        this.MIMEType = serializer.ReadValueElementValue();
                }

                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapTile");
            // Each value is left out when null or empty, in the fixed order Name, TileData,
            // MIMEType. So a tile with only a name writes just a Name child.
            if(!string.IsNullOrEmpty(this.Name))
                serializer.WriteElementString("Name", this.Name);
            if (!string.IsNullOrEmpty(this.TileData))
                serializer.WriteElementString("TileData", this.TileData);
            if (!string.IsNullOrEmpty(this.MIMEType))
                serializer.WriteElementString("MIMEType", this.MIMEType);
            serializer.WriteEndElement();
        }
        #endregion
    }
}
