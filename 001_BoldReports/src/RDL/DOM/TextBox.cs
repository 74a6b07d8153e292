/*
 * A textbox report item: its paragraphs of text runs, growth and shrink settings, duplicate
 * hiding, toggle image and interactive sort. The reading constructor starts on the Textbox start
 * tag, takes the textbox children itself and hands every other node to ReportItem's
 * UpdateBaseProperty. WriteElement writes the base children first and then the textbox's own.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A report item that shows text.
    /// </summary>
    public class TextBox : ReportItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TextBox class.
        /// </summary>
        public TextBox()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TextBox class from the Textbox element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public TextBox(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Textbox"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("Paragraphs"))
                        this.Paragraphs = new Paragraphs(serializer);
                    else if (serializer.IsValueElement("CanGrow"))
                        this.CanGrow = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("CanShrink"))
                        this.CanShrink = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("HideDuplicates"))
                        this.HideDuplicates = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ToggleImage"))
                        this.ToggleImage = new ToggleImage(serializer);
                    else if (serializer.IsElement("UserSort"))
                        this.UserSort = new UserSort(serializer);
                    else if (serializer.IsValueElement("KeepTogether"))
                        this.KeepTogether = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("DataElementStyle"))
                        this.DataElementStyle = ReportEnumConverter.GetDataElementStyle(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("rd:DefaultName"))
                        this.DefaultName = serializer.ReadValueElementValue();
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the paragraphs of the textbox.
        /// </summary>
        public Paragraphs Paragraphs { get; set; }

        /// <summary>
        /// Gets or sets whether the textbox grows to fit its text.
        /// </summary>
        public bool CanGrow { get; set; }

        /// <summary>
        /// Gets or sets whether the textbox shrinks to fit its text.
        /// </summary>
        public bool CanShrink { get; set; }

        /// <summary>
        /// Gets or sets the scope within which a value equal to the previous one is hidden.
        /// </summary>
        public string HideDuplicates { get; set; }

        /// <summary>
        /// Gets or sets the toggle image shown in the textbox.
        /// </summary>
        public ToggleImage ToggleImage { get; set; }

        /// <summary>
        /// Gets or sets the interactive sort of the textbox.
        /// </summary>
        public UserSort UserSort { get; set; }

        /// <summary>
        /// Gets or sets whether the textbox is kept on one page where possible.
        /// </summary>
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Gets or sets whether the value is an attribute or an element in data renderings.
        /// </summary>
        public DataElementStyle DataElementStyle { get; set; }

        /// <summary>
        /// Gets or sets the name the report designer gave the textbox (report designer setting).
        /// </summary>
        public string DefaultName { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Textbox");
            WriteBaseElement(serializer);
            if (this.CanGrow)
                serializer.WriteElementString("CanGrow", ReportUtil.GetString(this.CanGrow));
            if (this.CanShrink)
                serializer.WriteElementString("CanShrink", ReportUtil.GetString(this.CanShrink));
            if (!string.IsNullOrEmpty(this.HideDuplicates))
                serializer.WriteElementString("HideDuplicates", this.HideDuplicates);
            if (this.ToggleImage != null)
                this.ToggleImage.WriteElement(serializer);
            if (this.UserSort != null)
                this.UserSort.WriteElement(serializer);
            if (this.KeepTogether)
                serializer.WriteElementString("KeepTogether", ReportUtil.GetString(this.KeepTogether));
            if (this.DataElementStyle != DataElementStyle.Auto)
                serializer.WriteElementString("DataElementStyle", ReportUtil.GetString(this.DataElementStyle));
            if (this.Paragraphs != null && this.Paragraphs.Count > 0)
                this.Paragraphs.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DefaultName))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "DefaultName", DesignerConstants.RdNamespace, this.DefaultName);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
