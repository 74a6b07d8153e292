using BoldReports.Models.ReportDesigner;
using System.Collections.Generic;

namespace BoldReports
{
    /// <summary>
    /// Represents the ReportItemExtension class
    /// </summary>
    public class ReportItemExtensionBuilder
    {
        private Models.ReportDesignerProperties m_model;
        private ReportItemExtensionsModule m_ReportItemExtensions = new ReportItemExtensionsModule();
        private List<ReportItemExtensionsModule> ReportItemExtensions;

        /// <summary>
        /// Extension method for Report Report Item Extension method
        /// </summary>
        /// <param name="reportItemExtensions"></param>
        public ReportItemExtensionBuilder(ReportItemExtensionsModule reportItemExtensions)
        {
            m_ReportItemExtensions = reportItemExtensions;
        }

        /// <summary>
        /// Extension method for Report Item Extension method
        /// </summary>
        /// <param name="reportItemExtensions"></param>
        /// <param name="reportDesigner"></param> 
        public ReportItemExtensionBuilder(ReportItemExtensionsModule reportItemExtensions, ReportDesigner reportDesigner)
        {
            m_ReportItemExtensions = reportItemExtensions;
            m_model = reportDesigner.ReportDesignerModel;
            ReportItemExtensions = new List<ReportItemExtensionsModule>();
            m_model.ReportItemExtensions = ReportItemExtensions;
        }

        /// <summary>
        /// ReportItemExtension add method to the Report Item Extension list.
        /// </summary>
        public void Add()
        {
            ReportItemExtensions.Add(m_ReportItemExtensions);
            m_ReportItemExtensions = new ReportItemExtensionsModule();
        }

        /// <summary>
        /// Specifies the name for the report item extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportItemExtensionBuilder Name(string value)
        {
            m_ReportItemExtensions.Name = value;
            return this;
        }

        /// <summary>
        /// Specifies the class for the report item extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportItemExtensionBuilder ClassName(string value)
        {
            m_ReportItemExtensions.ClassName = value;
            return this;
        }

        /// <summary>
        /// Specifies the image class 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportItemExtensionBuilder ImageClass(string value)
        {
            m_ReportItemExtensions.ImageClass = value;
            return this;
        }

        /// <summary>
        /// Specifies the display name of the report item extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportItemExtensionBuilder DisplayName(string value)
        {
            m_ReportItemExtensions.DisplayName = value;
            return this;
        }

        /// <summary>
        /// Specifies the category of the report item extension
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportItemExtensionBuilder Category(string value)
        {
            m_ReportItemExtensions.Category = value;
            return this;
        }
    }

}
