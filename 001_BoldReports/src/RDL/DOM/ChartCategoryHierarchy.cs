/*
 * Reads and writes the ChartCategoryHierarchy element. Each child node goes to the ChartHierarchy
 * base, which owns the ChartMembers list, and this class only names the surrounding element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Visualizer for defining ChartCategoryHierarchy
    /// </summary>
    public class ChartCategoryHierarchy : ChartHierarchy
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartCategoryHierarchy class.
        /// </summary>
        public ChartCategoryHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartCategoryHierarchy class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartCategoryHierarchy(ReportSerializer serializer)
        {
            // Loops to the closing ChartCategoryHierarchy tag. ChartMembers remains null when no
            // ChartMembers child appears, because the base's parameterless constructor runs here.
            while (!serializer.IsEndElement("ChartCategoryHierarchy"))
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
            serializer.WriteStartElement("ChartCategoryHierarchy");//Start ChartCategoryHierarchy element.
            // Writes the member list only when it holds at least one member; otherwise the element
            // is empty.
            WriteBaseElement(serializer);
            serializer.WriteEndElement(); //End ChartCategoryHierarchy element.
        }
        #endregion
    }
}
