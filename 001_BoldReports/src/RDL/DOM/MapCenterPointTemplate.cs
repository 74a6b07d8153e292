/*
 * Reads and writes the MapCenterPointTemplate element. The element holds only the point template
 * settings, which the MapPointTemplate base reads and writes.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapCenterPointTemplate : MapPointTemplate
    {
        #region Constructor

        public MapCenterPointTemplate()
            : base()
        {
        }

        public MapCenterPointTemplate(ReportSerializer serializer)
        {
            // Every child that is not ignorable goes to the base reader. The loop stops at the
            // closing MapCenterPointTemplate tag, and Read advances past each node.
            while (!serializer.IsEndElement("MapCenterPointTemplate"))
            {
                if (!serializer.CanIgnore())
                {
                    this.UpdateMapPointTemplateProperty(serializer);

                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCenterPointTemplate");
            this.WriteMapPointTemplateElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
