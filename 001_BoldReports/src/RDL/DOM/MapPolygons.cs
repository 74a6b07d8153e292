/*
 * A list of MapPolygon objects that reads the children of a MapPolygons element and writes them
 * back in list order. Only MapPolygon children are added and anything else is skipped; each
 * polygon's constructor consumes its own element before Read moves on.
 */
using Bold.Licensing;
using System.Collections.Generic;
using BoldReports.RDL.DOM;


namespace BoldReports.RDL.DOM
{
    public class MapPolygons : List<MapPolygon>
    {
        #region Constructor

        public MapPolygons()
            : base()
        {
        }

        public MapPolygons(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapPolygons"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("MapPolygon"))
                    {
                        this.Add(new MapPolygon(serializer));
                    }           
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapPolygons");
            // An empty list still writes an empty MapPolygons element; MapPolygonLayer checks the
            // count before calling this.
            foreach (MapPolygon mapPolygon in this)
            {
                mapPolygon.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
