/*
 * Reads a chart border skin's type name and optional Style until the ChartBorderSkin closing tag,
 * and writes them back inside a ChartBorderSkin element.
 */
namespace BoldReports.RDL.DOM
{
    public class ChartBorderSkin
    {
        public ChartBorderSkin()
        {
        }
        /// <summary>
        /// Ignorable or unrecognised nodes fall through to Read, so only ChartBorderSkinType and
        /// Style are kept, and a later duplicate overwrites an earlier one.
        /// </summary>
        public ChartBorderSkin(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartBorderSkin"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("ChartBorderSkinType"))
                    {
                        ChartBorderSkinType = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        Style = new Style(serializer);
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartBorderSkin");
            // A null or empty type writes no ChartBorderSkinType element, which leaves an empty
            // wrapper when Style is also null.
            if(!string.IsNullOrEmpty(this.ChartBorderSkinType))
                serializer.WriteElementString("ChartBorderSkinType", this.ChartBorderSkinType);
            if (this.Style != null)
            {
                this.Style.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        public string ChartBorderSkinType { get; set; }
        public Style Style { get; set; }
    }
}
