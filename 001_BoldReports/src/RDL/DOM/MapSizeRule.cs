/*
 * A size rule for map elements, holding a start Size and an end Size on top of the
 * MapAppearanceRule base. Reading builds the two sizes from their value text and passes every
 * other child to the base reader. Writing formats the sizes with ReportUtil.GetSizeString, before
 * the base elements.
 */
using BoldReports.RDL.DOM;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    public class MapSizeRule : MapAppearanceRule
    {
        #region Properties

        public Size StartSize { get; set; }

        public Size EndSize { get; set; }

        #endregion

        #region Constructor

        public MapSizeRule()
            : base()
        {
        }

        public MapSizeRule(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapSizeRule"))
            {
                if (!serializer.CanIgnore())
                {
                    // A missing StartSize or EndSize element leaves that property null, and a null
                    // size is not written.
                    if (serializer.IsValueElement("StartSize"))
                        this.StartSize = new Size(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("EndSize"))
                        this.EndSize = new Size(serializer.ReadValueElementValue());
                    else
                        this.UpdateBaseProperty(serializer);

                }
                serializer.Read();
            }
        }
        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapSizeRule");
            // The two sizes always come before the base rule elements in the output, whatever
            // their order in the source.
            if (this.StartSize != null)
                serializer.WriteElementString("StartSize", ReportUtil.GetSizeString(this.StartSize));
            if (this.EndSize != null)
                serializer.WriteElementString("EndSize", ReportUtil.GetSizeString(this.EndSize));
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
