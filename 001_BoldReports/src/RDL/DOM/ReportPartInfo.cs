/*
 * Reads and writes the rd:ReportPartInfo element, which holds a name, a reference id and a version
 * as plain strings. The reading constructor loops over nodes until the rd:ReportPartInfo end tag
 * and stores each value element it recognizes. The writer emits the element and its children under
 * the report designer namespace with the rd prefix.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines the report part information that relate to a change to a report part item.
    /// </summary>
    public class ReportPartInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPartInfo"/> class.
        /// </summary>
        public ReportPartInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPartInfo"/> class.
        /// </summary>
        /// a report serializer.
        public ReportPartInfo(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("rd:ReportPartInfo"))
            {
                // The names tested include the rd: prefix. Any other child is passed over by the
                // Read below.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("rd:Name"))
                    {
                        Name = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:ReferenceId"))
                    {
                        ReferenceId = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:Version"))
                    {
                        Version = serializer.ReadValueElementValue();
                    }
                }

                // Moves forward one node per pass. Because the tests come before this Read, the
                // first pass sees the opening tag, which matches no branch.
                serializer.Read();
            }
        }

         internal void WriteElement(ReportSerializer serializer)
        {
            // The start tag and each child use the same prefix and namespace, so the written names
            // match the prefixed names the constructor looks for.
            serializer.WriteStartElement("rd", "ReportPartInfo", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

            // An empty string is treated like null and produces no child element, so reading and
            // writing back drops empty values.
            if (!string.IsNullOrEmpty(Name))
            {
                serializer.WriteElementString("rd", "Name", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Name);
            }
            
            if (!string.IsNullOrEmpty(ReferenceId))
            {
                serializer.WriteElementString("rd", "ReferenceId", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReferenceId);
            }

            if (!string.IsNullOrEmpty(Version))
            {
                serializer.WriteElementString("rd", "Version", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Version);
            }

            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Name of the report item template that this report item is based.
        /// </summary>
        /// The Name.
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ReferenceId of the report item template that this report item is based.
        /// </summary>
        /// The Reference Identifier.
        public string ReferenceId { get; set; }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// The version.
        public string Version { get; set; }
    }
}
