/*
 * The properties shared by the items of a gauge panel (gauges, state indicators and labels):
 * name, style, position and size in percent of the panel, stacking order, visibility, tooltip,
 * actions and the item they are placed in. A derived reader hands each node it does not handle
 * itself to UpdateBaseProperty, starting with its own start tag, which carries the Name
 * attribute; WriteBaseElement writes the Name attribute and these children into the element the
 * derived writer has opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A base class for the items of a gauge panel.
    /// </summary>
    public class GaugePanelItem
    {
        #region Properties

        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the style of the item.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the distance of the item from the top of its container, in percent.
        /// </summary>
        public float Top { get; set; }

        /// <summary>
        /// Gets or sets the distance of the item from the left of its container, in percent.
        /// </summary>
        public float Left { get; set; }

        /// <summary>
        /// Gets or sets the height of the item, in percent of its container.
        /// </summary>
        public float Height { get; set; }

        /// <summary>
        /// Gets or sets the width of the item, in percent of its container.
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// Gets or sets the drawing order of the item.
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// Gets or sets whether the item is hidden.
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the item.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the actions of the item.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the name of the item this item is placed in.
        /// </summary>
        public string ParentItem { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the GaugePanelItem properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.HasAttribute("Name"))
                this.Name = serializer.GetAttribute("Name");
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsValueElement("Top"))
                this.Top = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Left"))
                this.Left = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Height"))
                this.Height = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Width"))
                this.Width = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("ZIndex"))
                this.ZIndex = ReportUtil.GetInt(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Hidden"))
                this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("ToolTip"))
                this.ToolTip = serializer.ReadValueElementValue();
            else if (serializer.IsElement("ActionInfo"))
                this.ActionInfo = new ActionInfo(serializer);
            else if (serializer.IsValueElement("ParentItem"))
                this.ParentItem = serializer.ReadValueElementValue();
        }

        /// <summary>
        /// Writes the GaugePanelItem properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            serializer.WriteAttributeString("Name", this.Name);
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (this.Top != 0)
                serializer.WriteElementString("Top", ReportUtil.GetString(this.Top));
            if (this.Left != 0)
                serializer.WriteElementString("Left", ReportUtil.GetString(this.Left));
            if (this.Height != 0)
                serializer.WriteElementString("Height", ReportUtil.GetString(this.Height));
            if (this.Width != 0)
                serializer.WriteElementString("Width", ReportUtil.GetString(this.Width));
            if (this.ZIndex != 0)
                serializer.WriteElementString("ZIndex", ReportUtil.GetString(this.ZIndex));
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.ParentItem))
                serializer.WriteElementString("ParentItem", this.ParentItem);
        }

        #endregion
    }
}
