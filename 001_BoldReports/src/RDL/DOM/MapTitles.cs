/*
 * A list of MapTitle objects read from a MapTitles element, keeping MapTitle children in document
 * order and skipping anything else, then written back in list order.
 */
using Bold.Licensing;
using System.Xml.Serialization;
using System.Collections.Generic;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapTitles : List<MapTitle>
    {
        #region Constructor

        public MapTitles() : base() { }

        public MapTitles( ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapTitles"))
            {
                if (!serializer.CanIgnore())
                {
                    // Each MapTitle constructor reads to its own closing tag before the loop's
                    // Read moves past it.
                    if (serializer.IsElement("MapTitle"))
                        this.Add(new MapTitle(serializer));
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            // An empty list still writes an empty MapTitles element.
            serializer.WriteStartElement("MapTitles");
            foreach (MapTitle title in this)
            {
                title.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
