/*
 * A title of a chart, and the base of the chart's no-data message: caption, visibility, style,
 * docking position, position within the chart, tooltip, actions and text orientation. ChartTitles
 * writes each title's element and fills it through WriteBaseElement; ChartNoDataMessage reads its
 * own element through UpdateBaseProperty, starting with the start tag, which carries the Name
 * attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A title of a chart.
    /// </summary>
    public class ChartTitle
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartTitle class.
        /// </summary>
        public ChartTitle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartTitle class from the ChartTitle element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartTitle(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartTitle"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the title.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the text of the title.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets whether the title is hidden.
        /// </summary>
        public string Hidden { get; set; }

        /// <summary>
        /// Gets or sets the style of the title.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets where the title is docked.
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the name of the area the title is docked to.
        /// </summary>
        public string DockToChartArea { get; set; }

        /// <summary>
        /// Gets or sets whether the title is docked outside that area.
        /// </summary>
        public string DockOutsideChartArea { get; set; }

        /// <summary>
        /// Gets or sets the offset of the title from its docking position.
        /// </summary>
        public int DockOffset { get; set; }

        /// <summary>
        /// Gets or sets the position of the title within the chart.
        /// </summary>
        public ChartElementPosition ChartElementPosition { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the title.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the actions of the title.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the orientation of the title text.
        /// </summary>
        public TextOrientation TextOrientation { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the ChartTitle properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.HasAttribute("Name"))
                this.Name = serializer.GetAttribute("Name");
            else if (serializer.IsValueElement("Caption"))
                this.Caption = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Hidden"))
                this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if (serializer.IsElement("Style"))
                this.Style = new Style(serializer);
            else if (serializer.IsValueElement("Position"))
                this.Position = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DockToChartArea"))
                this.DockToChartArea = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DockOutsideChartArea"))
                this.DockOutsideChartArea = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("DockOffset"))
                this.DockOffset = ReportUtil.GetInt(serializer.ReadValueElementValue());
            else if (serializer.IsElement("ChartElementPosition"))
                this.ChartElementPosition = new ChartElementPosition(serializer);
            else if (serializer.IsValueElement("ToolTip"))
                this.ToolTip = serializer.ReadValueElementValue();
            else if (serializer.IsElement("ActionInfo"))
                this.ActionInfo = new ActionInfo(serializer);
            else if (serializer.IsValueElement("TextOrientation"))
                this.TextOrientation = ReportEnumConverter.GetTextOrientation(serializer.ReadValueElementValue());
        }

        /// <summary>
        /// Writes the ChartTitle properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            serializer.WriteAttributeString("Name", this.Name);
            if (!string.IsNullOrEmpty(this.Caption))
                serializer.WriteElementString("Caption", this.Caption);
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(this.Hidden));
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Position))
                serializer.WriteElementString("Position", this.Position);
            if (!string.IsNullOrEmpty(this.DockToChartArea))
                serializer.WriteElementString("DockToChartArea", this.DockToChartArea);
            if (!string.IsNullOrEmpty(this.DockOutsideChartArea))
                serializer.WriteElementString("DockOutsideChartArea", ReportUtil.GetBoolString(this.DockOutsideChartArea));
            if (this.DockOffset != 0)
                serializer.WriteElementString("DockOffset", ReportUtil.GetString(this.DockOffset));
            if (this.ChartElementPosition != null)
            {
                serializer.WriteStartElement("ChartElementPosition");
                this.ChartElementPosition.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            if (this.TextOrientation != TextOrientation.Auto)
                serializer.WriteElementString("TextOrientation", ReportUtil.GetString(this.TextOrientation));
        }

        #endregion
    }
}
