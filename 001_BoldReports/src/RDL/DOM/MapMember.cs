/*
 * Reads and writes a map member, a node that holds a Group and at most one nested member. A chain
 * of members therefore forms a hierarchy.
 */
namespace BoldReports.RDL.DOM
{
    using System.Xml.Serialization;

    public class MapMember
    {
        public MapMember() { }

        public MapMember(ReportSerializer serializer)
        {
            // Steps past this member's own start tag, so only a nested member matches below.
            if (!serializer.IsEndElement("MapMember"))
                serializer.Read();
            while (!serializer.IsEndElement("MapMember"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("Group"))
                    {
                        // Group reads its own subtree, while the MapMember branch recurses into this
                        // same constructor.
                        this.Group = new Group(serializer);
                    }
                    else if (serializer.IsElement("MapMember"))
                    {
                        MapMber = new MapMember(serializer);
                    }
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Writes the group first, then the nested member. The nested member recurses and writes
        /// its own MapMember element, so the recursion depth equals the length of the chain.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapMember");
            if (this.Group != null)
            {
                this.Group.WriteElement(serializer);
            }
            if (MapMber != null)
            {
                MapMber.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the MapMember group value 
        /// </summary>
        public Group Group { get; set; }

        /// <summary>
        /// Gets or sets the nested MapMember at lower level. 
        /// </summary>
        [XmlElement("MapMember")]
        public MapMember MapMber { get; set; }
    }
}
