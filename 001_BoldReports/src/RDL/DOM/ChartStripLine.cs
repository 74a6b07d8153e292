/*
 * Holds one strip line's settings and moves them between the report XML and this object. The
 * serializer constructor loops over nodes until the ChartStripLine end element and sets one
 * property for each child it recognises. WriteElement writes the same children in a fixed order
 * and skips any that are null, empty or Auto, so an object with every property at its default
 * writes an empty ChartStripLine element.
 */
using System.Text;
using BoldReports.Base.Utils;


namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines definition for chart strip lines
    /// </summary>
    public class ChartStripLine
    {
        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartStripLine()
        {
        }

        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartStripLine(ReportSerializer serializer)
        {
            // Each pass either skips a node that CanIgnore accepts or tests the current node
            // against the known child names; only the ChartStripLine end element stops the loop.
            while (!serializer.IsEndElement("ChartStripLine"))
            {
                if (serializer.CanIgnore())
                {
                    // A skipped node advances here and then continues, so the Read at the bottom
                    // of the loop does not run a second time for it.
                    serializer.Read();
                    continue;
                }
                else if (serializer.IsElement("Style"))
                {
                    // Style and ActionInfo are nested elements, so each is built by its own
                    // constructor, which is given the serializer and reads its own children.
                    Style = new Style(serializer);
                }
                else if (serializer.IsValueElement("Title"))
                {
                    // If a child appears twice, the later value overwrites the earlier one. The
                    // same holds for every property read here.
                    Title = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("TextOrientation"))
                {
                    // TextOrientation and the three interval-type children are converted to enums
                    // through ReportEnumConverter. Interval, IntervalOffset and StripWidth are
                    // stored as the raw text that was read, with no number parsing.
                    TextOrientation = ReportEnumConverter.GetTextOrientation(serializer.ReadValueElementValue());
                }
                else if (serializer.IsElement("ActionInfo"))
                {
                    ActionInfo = new ActionInfo(serializer);
                }
                else if (serializer.IsValueElement("ToolTip"))
                {
                    ToolTip = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("Interval"))
                {
                    Interval = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("IntervalType"))
                {
                    IntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("IntervalOffset"))
                {
                    IntervalOffset = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("IntervalOffsetType"))
                {
                    // IntervalOffsetType and StripWidthType reuse the IntervalType converter, so
                    // they accept the same set of values.
                    IntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("StripWidth"))
                {
                    StripWidth = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("StripWidthType"))
                {
                    StripWidthType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                // This runs after every branch, including when no child name matched, so an
                // unknown element is stepped over one node at a time.
                serializer.Read();
            }

        }
        /// <summary>
        /// Report serialization implementation mode
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Children are written in this fixed order, whatever order they were read in.
            serializer.WriteStartElement("ChartStripLine");
            // Style, when present, is written first, as a nested element produced by its own
            // WriteElement.
            if (Style != null)
                Style.WriteElement(serializer);
            // IsNullOrEmpty means that an empty Title read from the XML is dropped on write rather
            // than written as an empty element.
            if (!string.IsNullOrEmpty(Title))
                serializer.WriteElementString("Title", Title);
            // Enum properties are compared with Auto. A value that was read as an explicit Auto is
            // left out, so reading and then writing removes Auto elements from the XML.
            if (TextOrientation != TextOrientation.Auto)
                serializer.WriteElementString("TextOrientation", ReportUtil.GetString(TextOrientation));
            if (ActionInfo != null)
                ActionInfo.WriteElement(serializer);
            if (!string.IsNullOrEmpty(ToolTip))
                serializer.WriteElementString("ToolTip", ToolTip);
            // For example, Interval "5" with IntervalType Auto writes only an Interval element and
            // no IntervalType element.
            if (!string.IsNullOrEmpty(Interval))
                serializer.WriteElementString("Interval", Interval);
            if (IntervalType != IntervalType.Auto)
                serializer.WriteElementString("IntervalType", ReportUtil.GetString(IntervalType));
            if (!string.IsNullOrEmpty(IntervalOffset))
                serializer.WriteElementString("IntervalOffset", IntervalOffset);
            if (IntervalOffsetType != IntervalType.Auto)
                serializer.WriteElementString("IntervalOffsetType", ReportUtil.GetString(IntervalOffsetType));
            if (!string.IsNullOrEmpty(StripWidth))
                serializer.WriteElementString("StripWidth", StripWidth);
            // When every property is at its default, only the start and end tags are written,
            // because the wrapper is written unconditionally.
            if (StripWidthType != IntervalType.Auto)
                serializer.WriteElementString("StripWidthType", ReportUtil.GetString(StripWidthType));
            serializer.WriteEndElement();
        }

        #region Properties
        /// <summary>
        /// Gets or sets the Style Properties for the StripLine.
        /// </summary>
        /// <value>This maps to the Style element of an RDL StripLine element.</value>
        public Style Style { get; set; }


        /// <summary>
        /// Gets or sets the Title of the StripLine.
        /// </summary>
        /// <value>This maps to the Title element of an RDL StripLine element.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the TextOrientation of the StripLine. 
        /// </summary>
        /// <value>This maps to the TextOrientation element of an RDL StripLine element. If the TextOrientation is not set by the user
        /// TextOrientation.Auto is returned.</value>
        public TextOrientation TextOrientation { get; set; }

        /// <summary>
        /// Gets or sets the ActionInfoProperties for the StripLine. 
        /// </summary>
        /// <value>This maps to the ActionInfo element of an RDL StripLine element. </value>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the ToolTip of the StripLine.
        /// </summary>
        /// <value>This maps to the ToolTip element of an RDL StripLine element.</value>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the Interval of the StripLine.
        /// </summary>
        /// <value>This maps to the Interval element of an RDL StripLine element.</value>
        public string Interval { get; set; }

        /// <summary>
        /// Gets or sets the IntervalType of the StripLine. 
        /// </summary>
        /// <value>This maps to the IntervalType element of an RDL StripLine element.</value>
        public IntervalType IntervalType { get; set; }

        /// <summary>
        /// Gets or sets the IntervalOffset of the StripLine.
        /// </summary>
        /// <value>This maps to the IntervalOffset element of an RDL StripLine element.</value>
        public string IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the IntervalOffsetType of the StripLine. 
        /// </summary>
        /// <value>This maps to the IntervalOffsetType element of an RDL StripLine element.</value>
        public IntervalType IntervalOffsetType { get; set; }

        /// <summary>
        /// Gets or sets the StripWidth of the StripLine.
        /// </summary>
        /// <value>This maps to the StripWidth element of an RDL StripLine element.</value>
        public string StripWidth { get; set; }

        /// <summary>
        /// Gets or sets the StripWidthType of the StripLine. 
        /// </summary>
        /// <value>This maps to the StripWidthType element of an RDL StripLine element.</value>
        public IntervalType StripWidthType { get; set; }
        #endregion Properties
    }
}
