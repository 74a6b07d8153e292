using System;
using System.Collections.Generic;
using System.Text;
using BoldReports;
using Microsoft.AspNetCore.Html;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using BoldReports.Models.ReportViewer;
using BoldReports.Models;


namespace BoldReports
{
    /// <summary>
    /// Implements the report viewer tag helper.
    /// </summary>
    [Serializable]
    public class ReportViewer : Control
    {
        private ReportViewerProperties reportmodel;
        /// <summary>
        /// Gets or sets a value that indicates whether Report Viewer properties.
        /// </summary>
        public ReportViewerProperties ReportViewerModel
        {
            get { return reportmodel; }
            set
            {
                reportmodel = value;
            }
        }


        /// <summary>
        /// Gets a value indicating the TagName of the control
        /// </summary>
        /// <value>Represents the TagName of the Control.</value>
        public override string TagName
        {
            get
            {
                return "div";
            }
        }
        /// <summary>
        /// Gets a value indicating the PluginName of the control
        /// </summary>
        /// <value>Represents the PluginName of the Control.</value>
        public override string PluginName
        {
            get
            {
                return "boldReportViewer";
            }
        }
        /// <inheritdoc/>
        protected override object Model => ReportViewerModel;
        /// <inheritdoc/>
        protected override List<string> GetDependentControl()
        {
            var controlList = base.GetDependentControl();
            var reportViewerSpecificControlList = new List<string>
            {
                "DatePicker",
                "Dialog",
                "DropDownList",
                "Map",
                "Chart",
                "NumericTextbox",
                "PercentageTextbox",
                "CurrencyTextbox"
            };
            controlList.AddRange(reportViewerSpecificControlList);
            return controlList;
        }

        /// <summary>
        /// Report viewer is an ASP.NET Core HTML server side component for rendering  reports of different formats such as .rdl, .rdlc, etc.
        /// </summary>            
        public ReportViewer() { }

        /// <summary>
        /// Report viewer is an ASP.NET Core HTML server side component for rendering  reports of different formats such as .rdl, .rdlc, etc.
        /// </summary> 
        /// <param name="id">Id of the ReportViewer component.</param>       
        public ReportViewer(string id)
        {
            this.ID = id;
        }

        public ReportViewer(string id, ReportViewerProperties viewerModel)
        {
            this.ID = id;
            this.reportmodel = viewerModel;
        }

        /// <inheritdoc/>
        public override HtmlString CreateContainer(string controlId)
        {
            return new HtmlString(RenderElement(controlId));
        }

        /// <inheritdoc/>
        public override void RenderControl(string controlId)
        {
            this.Output.Write(RenderElement(controlId));
        }

        private string RenderElement(string controlId)
        {
            var builder = new StringBuilder();
            builder.Append("<").Append(TagName).Append(" id=\"").Append(controlId + "\"").Append("></")
                .Append(TagName).Append(">");
            return builder.ToString();
        }
    }
}
