/*
 * Reads and writes the ChartSeriesHierarchy element by passing each child node to the
 * ChartHierarchy base, which keeps the member list. This class adds only the element name.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Visualizer for defining ChartSeriesHierarchy
    /// </summary>
    public class ChartSeriesHierarchy : ChartHierarchy
    {
#region Constructor

        /// <summary>
        /// Initializes a new instance of the ChartSeriesHierarchy class.
        /// </summary>
        public ChartSeriesHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartSeriesHierarchy class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartSeriesHierarchy(ReportSerializer serializer)
        {
            // ChartMembers stays null unless a ChartMembers child is found, because this
            // constructor runs the base's parameterless constructor, not the one that creates an
            // empty list.
            while (!serializer.IsEndElement("ChartSeriesHierarchy"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

#endregion

#region Writer

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartSeriesHierarchy");//Start ChartSeriesHierarchy element.
            // With a null or empty member list nothing is written here, giving an empty
            // ChartSeriesHierarchy element.
            WriteBaseElement(serializer);
            serializer.WriteEndElement(); //End ChartSeriesHierarchy element.
        }

#endregion
    }
}
