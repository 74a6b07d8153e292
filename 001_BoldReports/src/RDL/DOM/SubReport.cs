/*
 * A subreport report item: the name of the report it shows, the parameters passed to it, the
 * message shown when it has no rows and its pagination options. The reading constructor takes the
 * subreport children itself and hands every other node to ReportItem's UpdateBaseProperty.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A report item that shows another report.
    /// </summary>
    public class SubReport : ReportItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SubReport class.
        /// </summary>
        public SubReport()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SubReport class from the Subreport element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public SubReport(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Subreport"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("ReportName"))
                        this.ReportName = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("Parameters"))
                        this.Parameters = new Parameters(serializer);
                    else if (serializer.IsValueElement("NoRowsMessage"))
                        this.NoRowsMessage = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("MergeTransactions"))
                        this.MergeTransactions = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("KeepTogether"))
                        this.KeepTogether = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("OmitBorderOnPageBreak"))
                        this.OmitBorderOnPageBreak = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name or path of the report shown.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the parameters passed to the report.
        /// </summary>
        public Parameters Parameters { get; set; }

        /// <summary>
        /// Gets or sets the message shown when the report has no rows.
        /// </summary>
        public string NoRowsMessage { get; set; }

        /// <summary>
        /// Gets or sets whether the subreport uses the transactions of the parent report.
        /// </summary>
        public bool MergeTransactions { get; set; }

        /// <summary>
        /// Gets or sets whether the subreport is kept on one page where possible.
        /// </summary>
        public bool KeepTogether { get; set; }

        /// <summary>
        /// Gets or sets whether the border is left out where the subreport breaks across pages.
        /// </summary>
        public bool OmitBorderOnPageBreak { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Subreport");
            WriteBaseElement(serializer);
            serializer.WriteElementString("ReportName", this.ReportName ?? string.Empty);
            if (this.Parameters != null && this.Parameters.Count > 0)
                this.Parameters.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.NoRowsMessage))
                serializer.WriteElementString("NoRowsMessage", this.NoRowsMessage);
            if (this.MergeTransactions)
                serializer.WriteElementString("MergeTransactions", ReportUtil.GetString(this.MergeTransactions));
            if (this.KeepTogether)
                serializer.WriteElementString("KeepTogether", ReportUtil.GetString(this.KeepTogether));
            if (this.OmitBorderOnPageBreak)
                serializer.WriteElementString("OmitBorderOnPageBreak", ReportUtil.GetString(this.OmitBorderOnPageBreak));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
