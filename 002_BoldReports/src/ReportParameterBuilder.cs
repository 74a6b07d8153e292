using BoldReports.Models;
using BoldReports.Models.ReportViewer;
using System.Collections.Generic;
using System;

namespace BoldReports
{
    /// <summary>
    /// Represents the ReportParameter class
    /// </summary>
    public class ReportParameterBuilder
    {
        private Models.ReportViewerProperties m_model;
        private ReportParameter m_Parameters = new ReportParameter();
        private List<ReportParameter> Parameters;

        /// <summary>
        /// Extension method for Report Parameter method
        /// </summary>
        /// <param name="parameters"></param>
        public ReportParameterBuilder(ReportParameter parameters)
        {
            m_Parameters = parameters;
        }

        /// <summary>
        /// Extension method for Report Parameter method
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="reportViewer"></param> 
        public ReportParameterBuilder(ReportParameter parameters, ReportViewer reportViewer)
        {
            m_Parameters = parameters;
            m_model = reportViewer.ReportViewerModel;
            Parameters = new List<ReportParameter>();
            m_model.Parameters = new List<ReportParameter>();
        }

        /// <summary>
        /// ReportParameter add method to the Parameter list.
        /// </summary>
        public void Add()
        {
            m_model.Parameters.Add(m_Parameters);
            Parameters.Add(m_Parameters);
            m_Parameters = new ReportParameter();
        }
        /// <summary>
        /// Specifies the name for the ReportParameter untion
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportParameterBuilder Name(string value)
        {
            m_Parameters.Name = value;
            return this;
        }

        /// <summary>
        /// Specifies parameter is nullable
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportParameterBuilder Nullable(bool value)
        {
            m_Parameters.Nullable = value;
            return this;
        }

        /// <summary>
        /// Specifies the promt for the ReportParameter untion
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportParameterBuilder Prompt(string value)
        {
            m_Parameters.Prompt = value;
            return this;
        }

        /// <summary>
        /// Specifies the value for the ReportParameter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportParameterBuilder Values(List<string> value)
        {
            m_Parameters.Values = value;
            return this;
        }

        /// <summary>
        /// Specifies the label for the ReportParameter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ReportParameterBuilder Labels(List<string> value)
        {
            m_Parameters.Labels = value;
            return this;
        }
    }
}
