/*
 * Holds an axis title's caption, position, text orientation and style. It fills them by walking
 * the serializer's nodes until the ChartAxisTitle closing tag, then writes them back in a fixed
 * order. On write, the values Auto and Center are left out, so those defaults are never stored in
 * the markup.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    public class ChartAxisTitle
    {
        public ChartAxisTitle()
        {
        }
        /// <summary>
        /// Each pass tests the current node and then Read advances. Nodes that CanIgnore reports,
        /// or that match no branch, are skipped, and a repeated element overwrites the earlier
        /// value. Style reads its own element before the Read below moves on.
        /// </summary>
        public ChartAxisTitle(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartAxisTitle"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Caption"))
                    {
                        Caption = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Position"))
                    {
                        Position = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        Style = new Style(serializer);
                    }
                    else if (serializer.IsValueElement("TextOrientation"))
                    {
                        TextOrientation = ReportEnumConverter.GetTextOrientation(serializer.ReadValueElementValue());
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartAxisTitle");
            // Caption is written every time, while the other three values are optional.
            serializer.WriteElementString("Caption", Caption);
            if (Style != null)
            {
                Style.WriteElement(serializer);
            }
            if (TextOrientation != BoldReports.RDL.DOM.TextOrientation.Auto)
                serializer.WriteElementString("TextOrientation", BoldReports.Base.Utils.ReportUtil.GetString(TextOrientation));
            // The Center test ignores case under the current culture, so center or CENTER is also
            // left out, and so is a null Position.
            if (Position != null && !Position.Equals("Center", System.StringComparison.CurrentCultureIgnoreCase))
                serializer.WriteElementString("Position", BoldReports.Base.Utils.ReportUtil.GetString(Position));
            serializer.WriteEndElement();
        }
        public string Caption
        {
            get;
            set;
        }
        public string Position
        {
            get;
            set;
        }
        public Style Style
        {
            get;
            set;
        }
        public TextOrientation TextOrientation
        {
            get;
            set;
        }
        /// <summary>
        /// This follows the .NET ShouldSerialize/Reset pattern and uses the same test as
        /// WriteElement, so Auto counts as the unset value in both places.
        /// </summary>
        public bool ShouldSerializeTextOrientation()
        {
            return this.TextOrientation != TextOrientation.Auto;
        }
        public void ResetTextOrientation()
        {
            this.TextOrientation = TextOrientation.Auto;
        }
    }
}
