/*
 * One paragraph of a textbox: its text runs, indents, spacing, list style and level, and style,
 * read from and written to a Paragraph element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A paragraph of text in a textbox.
    /// </summary>
    public class Paragraph
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Paragraph class.
        /// </summary>
        public Paragraph()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Paragraph class from the Paragraph element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Paragraph(ReportSerializer serializer)
        {
            this.TextRuns = new TextRuns();
            while (!serializer.IsEndElement("Paragraph"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("TextRuns"))
                    this.TextRuns = new TextRuns(serializer);
                else if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
                else if (serializer.IsValueElement("LeftIndent"))
                    this.LeftIndent = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("RightIndent"))
                    this.RightIndent = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("HangingIndent"))
                    this.HangingIndent = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("SpaceBefore"))
                    this.SpaceBefore = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("SpaceAfter"))
                    this.SpaceAfter = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ListStyle"))
                    this.ListStyle = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ListLevel"))
                    this.ListLevel = ReportUtil.GetInt(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text runs of the paragraph.
        /// </summary>
        public TextRuns TextRuns { get; set; }

        /// <summary>
        /// Gets or sets the style of the paragraph.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the left indent.
        /// </summary>
        public Size LeftIndent { get; set; }

        /// <summary>
        /// Gets or sets the right indent.
        /// </summary>
        public Size RightIndent { get; set; }

        /// <summary>
        /// Gets or sets the hanging indent of the first line.
        /// </summary>
        public Size HangingIndent { get; set; }

        /// <summary>
        /// Gets or sets the space above the paragraph.
        /// </summary>
        public Size SpaceBefore { get; set; }

        /// <summary>
        /// Gets or sets the space below the paragraph.
        /// </summary>
        public Size SpaceAfter { get; set; }

        /// <summary>
        /// Gets or sets the list style (None, Numbered or Bulleted).
        /// </summary>
        public string ListStyle { get; set; }

        /// <summary>
        /// Gets or sets the list level of the paragraph.
        /// </summary>
        public int ListLevel { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Paragraph");
            if (this.TextRuns != null)
                this.TextRuns.WriteElement(serializer);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            WriteSize(serializer, "LeftIndent", this.LeftIndent);
            WriteSize(serializer, "RightIndent", this.RightIndent);
            WriteSize(serializer, "HangingIndent", this.HangingIndent);
            WriteSize(serializer, "SpaceBefore", this.SpaceBefore);
            WriteSize(serializer, "SpaceAfter", this.SpaceAfter);
            if (!string.IsNullOrEmpty(this.ListStyle))
                serializer.WriteElementString("ListStyle", this.ListStyle);
            if (this.ListLevel != 0)
                serializer.WriteElementString("ListLevel", ReportUtil.GetString(this.ListLevel));
            serializer.WriteEndElement();
        }

        private static void WriteSize(ReportSerializer serializer, string name, Size value)
        {
            if (value != null)
                serializer.WriteElementString(name, ReportUtil.GetSizeString(value));
        }

        #endregion
    }
}
