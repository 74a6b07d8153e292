using BoldReports.Models;
using BoldReports.Models.ReportViewer;
using System.Collections.Generic;

namespace BoldReports
{
    /// <summary>
    /// Represents the ReportDataSource class
    /// </summary>
    public class ReportDataSourceBuilder
    {
        private Models.ReportViewerProperties m_model;
        private ReportDataSource m_dataSource = new ReportDataSource();
        private List<ReportDataSource> DataSources;

        /// <summary>
        /// Extension method for Report DataSource method
        /// </summary>
        /// <param name="dataSource"></param>
        public ReportDataSourceBuilder(ReportDataSource dataSource)
        {
            m_dataSource = dataSource;
        }

        /// <summary>
        /// Extension method for Report DataSource method
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="reportViewer"></param> 
        public ReportDataSourceBuilder(ReportDataSource dataSource, ReportViewer reportViewer)
        {
            m_dataSource = dataSource;
            m_model = reportViewer.ReportViewerModel;
            DataSources = new List<ReportDataSource>();
            m_model.DataSources = new List<ReportDataSource>();
        }

        /// <summary>
        /// ReportDataSource add method to the DataSource list.
        /// </summary>
        public void Add()
        {
            m_model.DataSources.Add(m_dataSource);
            DataSources.Add(m_dataSource);
            m_dataSource = new ReportDataSource();
        }

        /// <summary>
        /// Specifies the name for the data source
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataSourceBuilder Name(string value)
        {
            m_dataSource.Name = value;
            return this;
        }

        /// <summary>
        /// Specifies the value for the data source
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataSourceBuilder Value(object value)
        {
            m_dataSource.Value = value;
            return this;
        }
    }

}
