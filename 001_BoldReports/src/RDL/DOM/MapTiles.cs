/*
 * A list of MapTile objects read from a MapTiles element, keeping only MapTile children in
 * document order, and written back in list order.
 */
using Bold.Licensing;
using System.Xml.Serialization;
using System.Collections.Generic;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapTiles : List<MapTile>
    {
        #region Constructor

        public MapTiles() : base() { }

        public MapTiles( ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapTiles"))
            {
                if (!serializer.CanIgnore())
                {
                    // Each MapTile constructor reads to its own closing tag before the loop's Read
                    // moves past it.
                    if (serializer.IsElement("MapTile"))
                        this.Add(new MapTile(serializer));
         
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            // An empty list still writes an empty MapTiles element; each tile writes its own
            // element inside it.
            serializer.WriteStartElement("MapTiles");
            foreach (MapTile tile in this)
            {
                tile.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
