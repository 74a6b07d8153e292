/*
 * Reads a map's data regions, each tying a name to a dataset, optional filters and a MapMember,
 * and writes them back. The list reader collects each MapDataRegion child. Each region reads until
 * its own closing tag, taking Name from an attribute and the rest from child elements, and nested
 * Filters and MapMember markup is consumed by their own readers. Writing puts Name on the start
 * tag, then DataSetName, the filters and the member.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System;
namespace BoldReports.RDL.DOM
{
    public class MapDataRegions : List<MapDataRegion> {
      

        public MapDataRegions()
        {
        }

        public MapDataRegions(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapDataRegions"))
            {
                if (!serializer.CanIgnore())
                {
                    // Children other than MapDataRegion are skipped by the trailing Read.
                    if(serializer.IsElement("MapDataRegion"))
                        Add(new MapDataRegion(serializer));
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper element is written even when no regions are held.
            serializer.WriteStartElement("MapDataRegions");
            foreach (MapDataRegion region in this)
                region.WriteElement(serializer);
            serializer.WriteEndElement();
        }


       
    }
    public class MapDataRegion
    {
        public MapDataRegion()
        {
        }

        public MapDataRegion(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapDataRegion"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test runs before the element tests, so any node carrying a
                    // Name attribute sets Name and is not checked as DataSetName, Filters or
                    // MapMember.
                    if (serializer.HasAttribute("Name"))
                        Name = serializer.GetAttribute("Name");
                    else  if(serializer.IsValueElement("DataSetName"))
                        DataSetName = serializer.ReadValueElementValue();
                    else  if(serializer.IsElement("Filters"))
                        Filters = new Filters(serializer);
                    else  if(serializer.IsElement("MapMember"))
                        MapMember = new MapMember(serializer);
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapDataRegion");
            // Name is written without an emptiness check, unlike the optional child elements
            // below.
            serializer.WriteAttributeString("Name", Name);
            if(!string.IsNullOrEmpty(DataSetName))
                serializer.WriteElementString("DataSetName", DataSetName);
            // An empty Filters list is dropped, which matches ShouldSerializeFilters, so the
            // filters read back as null rather than as an empty list.
            if(Filters != null && Filters.Count() > 0)
                Filters.WriteElement(serializer);
            if (MapMember != null)
                MapMember.WriteElement(serializer);
            serializer.WriteEndElement();
        }


        #region Properties
        [XmlAttribute("Name")]
        public string             Name { get; set; }
        public string             DataSetName { get; set; }
        public Filters            Filters { get; set; }
        public MapMember          MapMember { get; set; }

        #endregion

        #region Helper
        public bool ShouldSerializeFilters()
        {
            return (Filters != null && Filters.Count > 0);
        }
        public void ResetFilters()
        {
            Filters = null;
        }
        #endregion
    }
}
