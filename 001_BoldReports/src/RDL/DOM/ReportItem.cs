/*
 * The base of every report item (textbox, rectangle, line, image, subreport and the data regions).
 * It holds the properties the schema gives all report items: the Name attribute, style, position
 * and size, stacking order, visibility, tooltip, document map label, bookmark, custom properties
 * and the data rendering settings. A derived reader loop hands each node it does not handle itself
 * to UpdateBaseProperty, starting with the item's own start tag, which carries the Name attribute.
 * WriteBaseElement writes the Name attribute and the base children into the element the derived
 * writer has opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the report items of a report definition.
    /// </summary>
    public class ReportItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the unique name of the report item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the style of the report item.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the actions (hyperlink, drillthrough, bookmark link) of the report item.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the distance of the item from the top of its container.
        /// </summary>
        public Size Top { get; set; }

        /// <summary>
        /// Gets or sets the distance of the item from the left of its container.
        /// </summary>
        public Size Left { get; set; }

        /// <summary>
        /// Gets or sets the height of the report item.
        /// </summary>
        public Size Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the report item.
        /// </summary>
        public Size Width { get; set; }

        /// <summary>
        /// Gets or sets the drawing order of the item within its container.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// Gets or sets whether the item is shown and which item toggles it.
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the report item.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the label of the item in the document map.
        /// </summary>
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets the bookmark that links can go to.
        /// </summary>
        public string Bookmark { get; set; }

        /// <summary>
        /// Gets or sets the data region with whose pages the item repeats.
        /// </summary>
        public string RepeatWith { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the report item.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the name of the item in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the item appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        /// <summary>
        /// Gets or sets the localization identifier of the item's label.
        /// </summary>
        public string LabelLocID { get; set; }

        /// <summary>
        /// Gets or sets the value of the item, for items that carry one.
        /// </summary>
        public string Value { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the base report item properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (string.IsNullOrEmpty(this.Name) && serializer.HasAttribute("Name"))
                this.Name = serializer.GetAttribute("Name");
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsElement("ActionInfo"))
                this.ActionInfo = new ActionInfo(serializer);
            else if (serializer.IsValueElement("Top"))
                this.Top = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Left"))
                this.Left = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Height"))
                this.Height = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Width"))
                this.Width = new Size(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("ZIndex"))
                this.ZIndex = ReportUtil.GetInt(serializer.ReadValueElementValue());
            else if (serializer.IsElement("Visibility"))
                this.Visibility = new Visibility(serializer);
            else if (serializer.IsValueElement("ToolTip"))
                this.ToolTip = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DocumentMapLabel"))
                this.DocumentMapLabel = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Bookmark"))
                this.Bookmark = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("RepeatWith"))
                this.RepeatWith = serializer.ReadValueElementValue();
            else if (serializer.IsElement("CustomProperties"))
                this.CustomProperties = new CustomProperties(serializer);
            else if (serializer.IsValueElement("DataElementName"))
                this.DataElementName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementOutput"))
                this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
        }

        /// <summary>
        /// Writes the Name attribute and the base report item children into the open element.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            serializer.WriteAttributeString("Name", this.Name);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (this.Top != null)
                serializer.WriteElementString("Top", ReportUtil.GetSizeString(this.Top));
            if (this.Left != null)
                serializer.WriteElementString("Left", ReportUtil.GetSizeString(this.Left));
            if (this.Height != null)
                serializer.WriteElementString("Height", ReportUtil.GetSizeString(this.Height));
            if (this.Width != null)
                serializer.WriteElementString("Width", ReportUtil.GetSizeString(this.Width));
            if (this.ZIndex != 0)
                serializer.WriteElementString("ZIndex", ReportUtil.GetString(this.ZIndex));
            if (this.Visibility != null)
                this.Visibility.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                serializer.WriteElementString("DocumentMapLabel", this.DocumentMapLabel);
            if (!string.IsNullOrEmpty(this.Bookmark))
                serializer.WriteElementString("Bookmark", this.Bookmark);
            if (!string.IsNullOrEmpty(this.RepeatWith))
                serializer.WriteElementString("RepeatWith", this.RepeatWith);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
        }

        /// <summary>
        /// Returns a member-by-member copy of this report item.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
