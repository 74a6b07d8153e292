/*
 * A width, height and unit, kept as raw strings, read from a MapSize element and written back with
 * empty values left out.
 */
using Bold.Licensing;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.DOM
{
    public class MapSize
    {
        #region Properties

        public string Width { get; set; }

        public string Height { get; set; }

        public string Unit { get; set; }

        #endregion

        #region Constructor

        public MapSize()
        {
        }

        public MapSize(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapSize"))
            {
                if (!serializer.CanIgnore())
                {
                    // Values are kept as read, with no parsing or unit check, so Width "2.5" is
                    // written back as "2.5". Other children are skipped.
                    if (serializer.IsValueElement("Width"))
                        this.Width = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Height"))
                        this.Height = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Unit"))
                        this.Unit = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapSize");
            // Null and empty values both produce no element. A MapSize with nothing set writes an
            // empty MapSize element, which reads back with all three properties null.
            if (!string.IsNullOrEmpty(this.Width))
                serializer.WriteElementString("Width", this.Width);
            if (!string.IsNullOrEmpty(this.Height))
                serializer.WriteElementString("Height", this.Height);
            if (!string.IsNullOrEmpty(this.Unit))
                serializer.WriteElementString("Unit", this.Unit);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
