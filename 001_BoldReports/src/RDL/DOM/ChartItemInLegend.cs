/*
 * Holds how one chart item shows in the legend: its text, tooltip, action and visibility, read
 * from and written back to a ChartItemInLegend element. Text values are kept as found. Hidden goes
 * through ReportUtil.GetBoolString on both read and write. Each part is written only when set, so
 * an item with nothing set writes an empty element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  ChartItemInLegend defines how a chart item appears in the legend.
    /// </summary>
    public class ChartItemInLegend
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartItemInLegend class.
        /// </summary>
        public ChartItemInLegend()
        {; }

        /// <summary>
        /// Initializes a new instance of the ChartItemInLegend class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartItemInLegend(ReportSerializer serializer)
        {
            // Loops node by node until the closing ChartItemInLegend tag. Recognised children
            // overwrite the matching property, and any other child is passed over by the Read at
            // the bottom.
            while (!serializer.IsEndElement("ChartItemInLegend"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("LegendText"))
                    {
                        LegendText = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("ToolTip"))
                    {
                        ToolTip = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("ActionInfo"))
                    {
                        // A new ActionInfo is built from the nested element, replacing any earlier
                        // one.
                        ActionInfo = new ActionInfo(serializer);
                    }
                    else if (serializer.IsValueElement("Hidden"))
                    {
                        // Hidden is stored in the form ReportUtil.GetBoolString returns, not as
                        // the raw text from the file.
                        Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                }
                serializer.Read();
            }
        }

        #endregion

        #region Write ChartItemInLegend Element

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartItemInLegend");//Start ChartItemInLegend element.
            // Null and empty strings are treated alike and left out, so an empty LegendText read
            // from the file is dropped on the next write.
            if (!string.IsNullOrEmpty(LegendText))
            {
                serializer.WriteElementString("LegendText", LegendText);
            }
            if (!string.IsNullOrEmpty(ToolTip))
            {
                serializer.WriteElementString("ToolTip", ToolTip);
            }
            if (ActionInfo != null)
            {
                ActionInfo.WriteElement(serializer);
            }
            if (!string.IsNullOrEmpty(Hidden))
            {
                // GetBoolString runs again on the already converted value before it is written.
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(Hidden));
            }           
            serializer.WriteEndElement(); //End ChartItemInLegend element.
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets or sets the LegendText of the ChartItemInLegend.
        /// </summary>
        public string LegendText { get; set; }

        /// <summary>
        /// Gets or sets the ToolTip of the ChartItemInLegend.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the ActionInfo of the ChartItemInLegend.
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the Hidden of the ChartItemInLegend.
        /// </summary>
        public string Hidden { get; set; }

        #endregion
    }
}
