using BoldReports.Models.ReportDesigner;
using System.Collections.Generic;

namespace BoldReports
{
    /// <summary>
    /// Represents the ReportDataExtension class
    /// </summary>
    public class ReportDataExtensionBuilder
    {
        private Models.ReportDesignerProperties m_model;
        private ReportDataExtensionsModule m_ReportDataExtensions = new ReportDataExtensionsModule();
        private List<ReportDataExtensionsModule> ReportDataExtensions;

        /// <summary>
        /// Extension method for Report Data Extension method
        /// </summary>
        /// <param name="dataExtensions"></param>
        public ReportDataExtensionBuilder(ReportDataExtensionsModule dataExtensions)
        {
            m_ReportDataExtensions = dataExtensions;
        }

        /// <summary>
        /// Extension method for Report Data Extension method
        /// </summary>
        /// <param name="dataExtensions"></param>
        /// <param name="reportDesigner"></param> 
        public ReportDataExtensionBuilder(ReportDataExtensionsModule dataExtensions, ReportDesigner reportDesigner)
        {
            m_ReportDataExtensions = dataExtensions;
            m_model = reportDesigner.ReportDesignerModel;
            ReportDataExtensions = new List<ReportDataExtensionsModule>();
            m_model.ReportDataExtensions = ReportDataExtensions;
        }
        
        /// <summary>
        /// ReportDataExtension add method to the Report Data Extension list.
        /// </summary>
        public void Add()
        {
            ReportDataExtensions.Add(m_ReportDataExtensions);
            m_ReportDataExtensions = new ReportDataExtensionsModule();
        }

        /// <summary>
        /// Specifies the name for the report data extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataExtensionBuilder Name(string value)
        {
            m_ReportDataExtensions.Name = value;
            return this;
        }

        /// <summary>
        /// Specifies the class for the report data extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataExtensionBuilder ClassName(string value)
        {
            m_ReportDataExtensions.ClassName = value;
            return this;
        }

        /// <summary>
        /// Specifies the image class 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataExtensionBuilder ImageClass(string value)
        {
            m_ReportDataExtensions.ImageClass = value;
            return this;
        }

        /// <summary>
        /// Specifies the display name of the report data extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportDataExtensionBuilder DisplayName(string value)
        {
            m_ReportDataExtensions.DisplayName = value;
            return this;
        }
    }

}
