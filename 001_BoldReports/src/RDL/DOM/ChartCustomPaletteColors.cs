/*
 * Reads and writes a chart's custom palette as an ordered list of colour strings. The list loops
 * over its child ChartCustomPaletteColor elements and hands each one to the item constructor.
 * Document order is kept, and the write loop preserves it.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartCustomPaletteColors : List<ChartCustomPaletteColor>
    {

        public ChartCustomPaletteColors() : base()
        {
        }
        public ChartCustomPaletteColors(ReportSerializer serializer)
        {
            // Read comes before the test here, so the node the loop starts on is stepped over and
            // only the nodes after it are checked for items.
            while (!serializer.IsEndElement("ChartCustomPaletteColors"))
            {
                serializer.Read();

                if (!serializer.CanIgnore() && serializer.IsElement("ChartCustomPaletteColor"))
                {
                    this.Add(new ChartCustomPaletteColor(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartCustomPaletteColors");
            foreach (ChartCustomPaletteColor color in this)
            {
                color.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    public class ChartCustomPaletteColor
    {
        public ChartCustomPaletteColor()
        {
        }
        public ChartCustomPaletteColor(ReportSerializer serializer)
        {
            // No element name is checked. Every non-ignorable node before the closing tag
            // overwrites Color, so the last one read decides the value.
            while (!serializer.IsEndElement("ChartCustomPaletteColor"))
            {
                if (!serializer.CanIgnore())
                {
                    this.Color = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteElementString("ChartCustomPaletteColor", Color);
        }

        /// <summary>
        /// XmlText makes XmlSerializer treat Color as the element's text rather than as a child
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlText]
        public string Color
        {
            get;
            set;
        }
    }
}
