using Microsoft.AspNetCore.Mvc;
using System.Text;
using BoldReports.Shared.Serializer;
using Microsoft.AspNetCore.Html;

namespace BoldReports
{
    /// <summary>
    /// Represents the DataManager as JavaScript UI widget in ASP.NET Core
    /// </summary>
    public class DataControl : Control
    {
        /// <summary>
        /// Build the JavaScript Control Script.
        /// </summary>
        /// <param name="jsonContent"></param>
        /// <returns></returns>
        protected override string BuildScriptContent(string jsonContent)
        {
            StringBuilder outputContent = new StringBuilder();
            outputContent.Append("window." + ID + " = " + PluginName + "(");
            outputContent.Append(jsonContent);
            outputContent.Append(");");
            return outputContent.ToString();
        }

        /// <summary>
        /// Gets or sets the data source model.
        /// </summary>
        public DataSource DataModel { get; set; }

        /// <summary>
        /// Returns the html tag name of the container
        /// </summary>
        public override string TagName
        {
            get
            {
                return "div";
            }
        }

        /// <summary>
		/// Returns the clientside control name
		/// </summary>
        public override string PluginName
        {
            get
            {
                return "ej.DataManager";
            }
        }

        /// <summary>
        /// Gets the model designer properties.
        /// </summary>
        protected override object Model
        {
            get
            {
                return DataModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataControl"/> class.
        /// </summary>
        public DataControl() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataControl"/> class.
        /// </summary>
        /// <param name="id">The string.</param>
        public DataControl(string id)
        {
            ID = id;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataControl"/> class.
        /// </summary>
        /// <param name="id">The string.</param>
		/// <param name="propModel">The data model</param>
        public DataControl(string id, DataSource propModel)
        {
            ID = id;
            DataModel = propModel;
        }

        /// <summary>
        /// Create the html container for the control
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        /// <returns>HtmlString</returns>
        public override HtmlString CreateContainer(string controlId)
        {
            return new HtmlString(RenderElement(controlId));
        }

        /// <summary>
        /// Build the control as unobtrusive for rendering the reports control in an MVC application
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        /// <returns>HtmlString</returns>
        public override HtmlString CreateUnObtrusiveContainer(string controlId)
        {
            HtmlString Container = CreateContainer(controlId);
            string script = "";
            string onReady = this.BuildScriptContent(new SerializeObject().SerializeToJson(this.DataModel, null, null));
            script = string.Join("", "<script type='text/javascript'>", onReady, "</script>");
            if (ReportingControls.UnObtrusiveInScriptManager)
            {
                GetJsonPair().Add(ID, script);
                script = "";
            }
            string markup = string.Join("", Container.ToString(), script);
            return new HtmlString(markup);
        }

        /// <summary>
        /// Render the control
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        public override void RenderControl(string controlId)
        {
            Output.Write(this.RenderElement(controlId));
        }

        private string RenderElement(string controlId)
        {
            var builder = new StringBuilder();
            // Open Tag
            builder.Append("<").Append(this.TagName).Append(" id=\"").Append(controlId + "\"").Append(">" + "</")
                   .Append(this.TagName).Append(">");
            return builder.ToString();
        }
    }
}
