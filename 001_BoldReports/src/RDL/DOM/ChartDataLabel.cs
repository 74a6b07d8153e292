/*
 * The data label of a chart series, data point or empty point: its style, label text, visibility,
 * position, rotation, tooltip and actions, read from and written to a ChartDataLabel element.
 * Values the schema allows to be expressions are kept as text.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The label shown for a data point of a chart.
    /// </summary>
    public class ChartDataLabel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartDataLabel class.
        /// </summary>
        public ChartDataLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartDataLabel class from the ChartDataLabel element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartDataLabel(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartDataLabel"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
                else if (serializer.IsValueElement("Label"))
                    this.Label = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("UseValueAsLabel"))
                    this.UseValueAsLabel = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Visible"))
                    this.Visible = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Position"))
                    this.Position = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Rotation"))
                    this.Rotation = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ToolTip"))
                    this.ToolTip = serializer.ReadValueElementValue();
                else if (serializer.IsElement("ActionInfo"))
                    this.ActionInfo = new ActionInfo(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the style of the label.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the label text.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets whether the value of the point is shown as the label.
        /// </summary>
        public string UseValueAsLabel { get; set; }

        /// <summary>
        /// Gets or sets whether the label is shown.
        /// </summary>
        public string Visible { get; set; }

        /// <summary>
        /// Gets or sets where the label is placed around the point.
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// Gets or sets the rotation of the label.
        /// </summary>
        public string Rotation { get; set; }

        /// <summary>
        /// Gets or sets the tooltip of the label.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the actions of the label.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartDataLabel");
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Label))
                serializer.WriteElementString("Label", this.Label);
            if (!string.IsNullOrEmpty(this.UseValueAsLabel))
                serializer.WriteElementString("UseValueAsLabel", ReportUtil.GetBoolString(this.UseValueAsLabel));
            if (!string.IsNullOrEmpty(this.Visible))
                serializer.WriteElementString("Visible", ReportUtil.GetBoolString(this.Visible));
            if (!string.IsNullOrEmpty(this.Position))
                serializer.WriteElementString("Position", this.Position);
            if (!string.IsNullOrEmpty(this.Rotation))
                serializer.WriteElementString("Rotation", this.Rotation);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
