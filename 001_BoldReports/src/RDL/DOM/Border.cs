/*
 * The default border of a style, applying to every side that has no border of its own. Like the
 * side borders it reads and writes its color, style and width through SideBorder, inside a Border
 * element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The default border of all four sides of a report item.
    /// </summary>
    public class Border : SideBorder
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Border class.
        /// </summary>
        public Border()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Border class from the Border element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Border(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Border"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                UpdateBaseProperty(serializer);
            }
        }

        #endregion

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Border");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }
}
