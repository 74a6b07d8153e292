using BoldReports.Shared.Serializer;
using Microsoft.AspNetCore.Html;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using BoldReports.Models;

namespace BoldReports
{
    /// <summary>
    /// The service class to apply [Using] in view markup
    /// </summary>
    public class ReportingControls
    {
        /// <summary>
        /// The metadata provider
        /// </summary>
        public static IMetadataProvider MetadataProvider;

        /// <summary>
        /// Handles the unobtrusive script registration
        /// </summary>
        private static Boolean _unobtrusive = Utils.IsUnObtrusive();

        /// <summary>
        /// Handles the unobtrusive script registration
        /// </summary>
        private static Boolean _unobtrusiveinscriptmanager = Utils.IsUnObtrusiveInScriptManager();

        ContextHelper context = new ContextHelper() { Items = new Dictionary<object, object>() };

        public ReportingControls() { }
        public ReportingControls(System.IO.TextWriter writer, HttpContext context)
        {
            Output = writer;
            SetContext(context);
        }

        /// <summary>
        /// Registers the json pair.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="jsonData">The json data.</param>
        /// <returns></returns>
        internal Dictionary<string, string> RegisterControl(string id, string jsonData)
        {
            var pair = GetJsonPair();
            if (pair.ContainsKey(id)) pair.Remove(id);
            pair.Add(id, jsonData);
            return pair;
        }

        /// <summary>
        /// Registers the locale.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="jsonDataForResource">The resource list.</param>
        internal void RegisterLocale(string id, List<string> jsonDataForResource)
        {
            var pair = GetJsonPair();
            if (jsonDataForResource != null)
            {
                foreach (var res in jsonDataForResource)
                {
                    string keyname = "ej" + res.Substring(res.IndexOf('.') + 1) + id;
                    pair.Add(keyname, res);
                }
            }
        }

        /// <summary>
        /// Renders the registered scripts.
        /// </summary>
        /// <returns></returns>
        internal string RenderScriptElement(bool useTryCatch)
        {
            StringBuilder sb = new StringBuilder();
            var pair = GetJsonPair();
            if (!UnObtrusive)
            {
                sb.Append("<script type='text/javascript'>$(function($){");
                if (useTryCatch) sb.Append("try{");
                foreach (var item in pair)
                {
                    sb.Append(item.Value);
                }
                if (useTryCatch) sb.Append("}catch(e){ej.throwError(e);}");
                sb.Append("});</script>");
            }
            else
            {
                foreach (var item in pair)
                {
                    sb.Append(item.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets and Sets the clientside serializer
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        internal string DataManagerSerializer
        {
            get
            {
                var dmObj = Context.Items["boldDataManagerSerializer"];
                return dmObj != null ? dmObj.ToString() : null;
            }
            set
            {
                Context.Items["boldDataManagerSerializer"] = value;
            }
        }

        /// <summary>
        /// Gets and Sets the clientside serializer
        /// </summary>
        /// <value>
        /// The query.
        /// </value>
        internal string Query
        {
            get
            {
                var dmObj = Context.Items["boldQuerySerializer"];
                return dmObj != null ? dmObj.ToString() : null;
            }
            set
            {
                Context.Items["boldQuerySerializer"] = value;
            }
        }

        /// <summary>
        /// Gets the json pair holder
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, string> GetJsonPair()
        {
            return GetJsonPair(false);
        }

        /// <summary>
        /// Gets the json pair holder
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, string> GetJsonPair(bool reset)
        {
            Dictionary<string, string> pair = null;
            if (!reset) pair = Context.Items["ReportsJsonBuilder"] as Dictionary<string, string>;
            if (pair == null || reset)
            {
                pair = new Dictionary<string, string>();
                Context.Items["ReportsJsonBuilder"] = pair;
            }
            return pair;
        }

        /// <summary>
        /// Performs the create ready function and registers all the scripts for unobtrusives and render it
        /// </summary>
        /// <returns></returns>
        public HtmlString ScriptManager(bool useTryCatch)
        {
            string script = "";
            if (!UnObtrusive || (UnObtrusive && UnObtrusiveInScriptManager))
            {
                script = this.RenderScriptElement(useTryCatch);
                GetJsonPair(true);
            }
            return new HtmlString(script);
        }

        /// <summary>
        /// Performs the create ready function and registers all the scripts for unobtrusives and render it
        /// </summary>
        /// <returns></returns>
        public HtmlString ScriptManager()
        {
            return ScriptManager(false);
        }

        /// <summary>
        /// Gets and Sets the Response Output
        /// </summary>
        internal TextWriter Output { get; set; }

        /// <summary>
        /// Gets and Sets the Current Context
        /// </summary>
        public ContextHelper Context
        {
            get { return context; }
            set { context = value; }
        }

        internal void SetContext(HttpContext context)
        {
            if (context == null)
            {
                return;
            }
            this.context = new ContextHelper { Items = context.Items, Headers = context.Request.Headers };
        }

        /// <summary>
        /// Report Designer Extension
        /// </summary>
        /// <param name="id">Pass in the Id</param>
        /// <returns>Report Designer widget as HTML string</returns>
        public ReportDesignerPropertiesBuilder ReportDesigner(string id)
        {
            ReportDesignerProperties reportDesigner = new ReportDesignerProperties();
            ReportDesigner propModel = new ReportDesigner(id, reportDesigner);

            propModel.Output = Output;
            propModel.context = context;

            return new ReportDesignerPropertiesBuilder(propModel);
        }

        /// <summary>
        /// Report Designer Extension
        /// </summary>
        /// <param name="id">Pass in the Id</param>
        /// <param name="model">Pass the Model to bind the client-side properties</param>
        /// <returns>Report Designer widget as HTML string</returns>
        public ReportDesigner ReportDesigner(string id, ReportDesignerProperties model)
        {
            ReportDesigner propModel = new ReportDesigner(id, model);
            propModel.Output = Output;
            propModel.context = context;
            return propModel;
        }

        /// <summary>
        /// Report Viewer Extension
        /// </summary>
        /// <param name="id">Pass in the Id</param>
        /// <returns>Report Viewer widget as HTML string</returns>
        public ReportViewerPropertiesBuilder ReportViewer(string id)
        {
            ReportViewerProperties reportViewer = new ReportViewerProperties();
            ReportViewer propModel = new ReportViewer(id, reportViewer);

            propModel.Output = Output;
            propModel.context = context;

            return new ReportViewerPropertiesBuilder(propModel);
        }

        /// <summary>
        /// Report Viewer Extension
        /// </summary>
        /// <param name="id">Pass in the Id</param>
        /// <param name="model">Pass the Model to bind the client-side properties</param>
        /// <returns>Report Viewer widget as HTML string</returns>
        public ReportViewer ReportViewer(string id, ReportViewerProperties model)
        {
            ReportViewer propModel = new ReportViewer(id, model);
            propModel.Output = Output;
            propModel.context = context;
            return propModel;
        }

        /// <summary>
        /// DataManager extension
        /// </summary>
        /// <returns>DataManager TagHelper object</returns>
        public DataSourceBuilder DataManager(string id)
        {
            DataSource dataModel = new DataSource();
            DataControl propModel = new DataControl(id, dataModel);

            propModel.Output = Output;
            propModel.Context = Context;

            return new DataSourceBuilder(propModel);
        }

        /// <summary>
        /// DataManager extension
        /// </summary>
        /// <param name="id">Pass in the Id</param>
        /// <param name="model">Pass the Model to bind the client-side properties</param>
        /// <returns>DataManager TagHelper object</returns>
        public DataControl DataManager(string id, DataSource model)
        {
            DataControl propModel = new DataControl(id, model);
            propModel.Output = Output;
            propModel.Context = Context;
            return propModel;
        }

        #region Properties

        /// <summary>
        /// To set the Unobstrusive configuration globally per view.
        /// </summary>
        public static bool UnObtrusive
        {
            get
            {
                return _unobtrusive;
            }
        }

        /// <summary>
        /// To set the Unobstrusive configuration globally per view.
        /// </summary>
        public static bool UnObtrusiveInScriptManager
        {
            get
            {
                return _unobtrusiveinscriptmanager;
            }
        }

        #endregion
    }
}
