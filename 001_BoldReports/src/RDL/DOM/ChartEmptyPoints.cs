/*
 * Holds a chart's empty-point settings: a Style, a ChartMarker, a ChartDataLabel, AxisLabel and
 * ToolTip strings, an ActionInfo and CustomProperties. Each child object is built by its own
 * reading constructor when its element appears. The write path emits each part only when it is
 * set, in a fixed order.
 */
namespace BoldReports.RDL.DOM
{
    public class ChartEmptyPoints
    {
        public ChartEmptyPoints()
        {
        }
        public ChartEmptyPoints(ReportSerializer serializer)
        {            
            // CustomProperties starts empty so that it is never null after reading, even when the
            // markup has no CustomProperties element. The parameterless constructor leaves it
            // null.
            this.CustomProperties = new CustomProperties();
            while (!serializer.IsEndElement("ChartEmptyPoints"))
            {
                // Each nested constructor reads its own element before the Read below moves on.
                // Ignorable or unknown nodes are skipped, and repeated elements overwrite earlier
                // ones.
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("Style"))
                    {
                        Style = new Style(serializer);
                    }
                    else if (serializer.IsElement("ChartMarker"))
                    {
                        ChartMarker = new ChartMarker(serializer);
                    }
                    else if (serializer.IsElement("ChartDataLabel"))
                    {
                        ChartDataLabel = new ChartDataLabel(serializer);
                    }
                    else if (serializer.IsValueElement("AxisLabel"))
                    {
                        AxisLabel = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("ToolTip"))
                    {
                        ToolTip = serializer.ReadValueElementValue();
                    }                    
                    else if (serializer.IsElement("ActionInfo"))
                    {
                        ActionInfo = new ActionInfo(serializer);
                    }
                    else if (serializer.IsElement("CustomProperties"))
                    {
                        CustomProperties = new CustomProperties(serializer, false);
                    }
                }
                serializer.Read();
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            // Output order is Style, marker, data label, axis label, tooltip, action and custom
            // properties, whatever the input order. Null objects, empty strings and an empty
            // CustomProperties list produce no element.
            serializer.WriteStartElement("ChartEmptyPoints");
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            if(this.ChartMarker != null)
                this.ChartMarker.WriteElement(serializer);
            if(this.ChartDataLabel != null)
                this.ChartDataLabel.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.AxisLabel))
                serializer.WriteElementString("AxisLabel", this.AxisLabel);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString("ToolTip", this.ToolTip);            
            if (this.ActionInfo != null )
                this.ActionInfo.WriteElement(serializer);
            if(this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        public Style Style
        {
            get;
            set;
        }
        public ChartMarker ChartMarker
        {
            get;
            set;
        }
        public ChartDataLabel ChartDataLabel
        {
            get;
            set;
        }
        public string AxisLabel
        {
            get;
            set;
        }
        public string ToolTip
        {
            get;
            set;
        }
        public ActionInfo ActionInfo
        {
            get;
            set;
        }
        public CustomProperties CustomProperties
        {
            get;
            set;
        }
        /// <summary>
        /// Matches the CustomProperties test in WriteElement. ResetCustomProperties below restores
        /// an empty list rather than null, which is the same state the reading constructor starts
        /// from.
        /// </summary>
        public bool ShouldSerializeCustomProperties()
        {
            return this.CustomProperties != null && this.CustomProperties.Count > 0;
        }
        public void ResetCustomProperties()
        {
            this.CustomProperties = new CustomProperties();
        }
    }
}
