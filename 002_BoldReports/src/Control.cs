using System.Collections.Generic;
using System.IO;
using BoldReports.Shared.Serializer;
using Microsoft.AspNetCore.Html;

namespace BoldReports
{
    /// <summary>
    /// Base of the controls rendered as an HTML container and the script that initialises their client-side widget.
    /// </summary>
    public abstract class Control
    {
        internal ContextHelper context;

        /// <summary>
        /// Gets or sets the id of the control's container.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets the html tag name of the container.
        /// </summary>
        public abstract string TagName { get; }

        /// <summary>
        /// Gets the name of the client-side widget.
        /// </summary>
        public abstract string PluginName { get; }

        /// <summary>
        /// Gets the model whose properties initialise the widget.
        /// </summary>
        protected abstract object Model { get; }

        /// <summary>
        /// Gets or sets the writer the control renders to.
        /// </summary>
        public TextWriter Output { get; set; }

        /// <summary>
        /// Gets or sets the context the control's script is registered in.
        /// </summary>
        public ContextHelper Context
        {
            get { return context; }
            set { context = value; }
        }

        /// <summary>
        /// Gets the client-side controls the widget depends on.
        /// </summary>
        /// <returns>List of string</returns>
        protected virtual List<string> GetDependentControl()
        {
            return new List<string>();
        }

        /// <summary>
        /// Create the html container for the control
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        /// <returns>HtmlString</returns>
        public abstract HtmlString CreateContainer(string controlId);

        /// <summary>
        /// Writes the html container of the control to the output.
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        public abstract void RenderControl(string controlId);

        /// <summary>
        /// Builds the container followed by the control's own script element; when the script manager renders
        /// the unobtrusive scripts, the script element is registered for it instead.
        /// </summary>
        /// <param name="controlId">Id for the container</param>
        /// <returns>HtmlString</returns>
        public virtual HtmlString CreateUnObtrusiveContainer(string controlId)
        {
            string script = "<script type='text/javascript'>" + BuildScriptContent(SerializeModel()) + "</script>";
            if (ReportingControls.UnObtrusiveInScriptManager)
            {
                GetJsonPair()[ID] = script;
                script = "";
            }
            return new HtmlString(CreateContainer(controlId).ToString() + script);
        }

        /// <summary>
        /// Builds the script that initialises the widget: $("#id").plugin({...});
        /// </summary>
        /// <param name="jsonContent">The serialized model.</param>
        /// <returns></returns>
        protected virtual string BuildScriptContent(string jsonContent)
        {
            return "$(\"#" + ID + "\")." + PluginName + "(" + jsonContent + ");";
        }

        /// <summary>
        /// Gets the scripts registered in the context, keyed by control.
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, string> GetJsonPair()
        {
            return new ReportingControls { Context = context }.GetJsonPair();
        }

        /// <summary>
        /// Writes the control to the output and registers its script for the script manager.
        /// </summary>
        public void Render()
        {
            if (ReportingControls.UnObtrusive)
            {
                Output.Write(CreateUnObtrusiveContainer(ID));
                return;
            }
            RegisterScript();
            RenderControl(ID);
        }

        /// <summary>
        /// Returns the control's html and registers its script for the script manager.
        /// </summary>
        /// <returns>HTML as string</returns>
        public string ToHtmlString()
        {
            if (ReportingControls.UnObtrusive)
                return CreateUnObtrusiveContainer(ID).ToString();
            RegisterScript();
            return CreateContainer(ID).ToString();
        }

        private void RegisterScript()
        {
            new ReportingControls { Context = context }.RegisterControl(ID, BuildScriptContent(SerializeModel()));
        }

        private string SerializeModel()
        {
            return new SerializeObject().SerializeToJson(Model, null, null);
        }
    }
}
