namespace BoldReports.Web
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the method that supplies the data of a subreport of a local (RDLC) report.
    /// </summary>
    /// <param name="sender">The report model of the main report.</param>
    /// <param name="e">The subreport and the data sources to fill.</param>
    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    /// <summary>
    /// Provides the subreport being processed, its parameter values and the data sources the handler fills.
    /// </summary>
    public class SubreportProcessingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the report name the subreport item refers to.
        /// </summary>
        public string ReportPath { get; internal set; }

        /// <summary>
        /// Gets the parameters of the subreport, with the values the subreport item passes to it.
        /// </summary>
        public ReportParameterInfoCollection Parameters { get; internal set; }

        /// <summary>
        /// Gets the names of the datasets of the subreport.
        /// </summary>
        public IList<string> DataSourceNames { get; internal set; }

        /// <summary>
        /// Gets the data sources of the subreport; the handler adds the data of each dataset here.
        /// </summary>
        public ReportDataSourceCollection DataSources { get; internal set; }
    }
}
