using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Web.Script.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Newtonsoft.Json;
using BoldReports.RDL.DOM;
using System.Net;
using BoldReports.RDL.Data;


namespace BoldReports.Utilities
{
    /// <summary>
    /// This internal class used for converting a report layout JSon object to RDL text. 
    /// </summary>
    [JsonObject]
    internal static class ReportUtil
    {

        /// <summary>
        /// This method convert report layout prepared as JSon object to equivalent Rdl text..
        /// </summary>
        /// <param name="jsonData">Report Layout as JSon Object</param>
        /// <returns>Returns the Rdl text as a stream</returns>
        public static Stream SerializeReport(string jsonData)
        {
            ReportDefinition reportobj = new JavaScriptSerializer(new RDLTypeResolver()).Deserialize<ReportDefinition>(jsonData);
            string xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2008/01/reportdefinition";
            if (reportobj.RDLType == RDLType.RDL2010)
                xmlns = "http://schemas.microsoft.com/sqlserver/reporting/2010/01/reportdefinition";
            XmlSerializer ser = new XmlSerializer(typeof(ReportDefinition), xmlns);
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            MemoryStream stream = new MemoryStream();
            try
            {
                ser.Serialize(stream, reportobj, ns);
                stream.Position = 0;
            }
            catch
            {
                stream.Dispose();
                throw;
            }
            return stream;
        }
    }

    [JsonObject]
    public class RDLTypeResolver : JavaScriptTypeResolver
    {
        static readonly string AssemblyName = typeof(ReportDefinition).Assembly.FullName;

        public override Type ResolveType(string id)
        {
            Type type = Type.GetType(id, ResolveAssembly, null, false);
            if (type == null)
            {
                throw new ArgumentException(string.Format("Unexpected type DataType:{0}", id));
            }

            string requestAssemblyName = type.Assembly.FullName;
            if (requestAssemblyName != AssemblyName)
            {
                throw new ArgumentException(string.Format("Unexpected type DataType:{0} Assembly Name:{1}", type.FullName, requestAssemblyName));
            }

            return type;
        }

        private static Assembly ResolveAssembly(AssemblyName name)
        {
            Assembly assembly = typeof(ReportDefinition).Assembly;
            return System.Reflection.AssemblyName.ReferenceMatchesDefinition(name, assembly.GetName()) ? assembly : null;
        }

        public override string ResolveTypeId(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            return type.FullName;

        }
    }

    [JsonObject]
    public class ParameterHelper
    {
        [JsonProperty]
        internal BoldReports.RDL.Data.ReportModel ReportModel { get; set; }

        [JsonProperty]
        internal bool HasUserId { get; set; }
        [JsonProperty]
        public Stream ReportStream { get; set; }
        [JsonProperty]
        public BoldReports.RDL.DOM.ReportDefinition ReportDefinition { get; set; }
        [JsonProperty]
        public string ReportPath { get; set; }





        /// <summary>
        /// Gets or sets report server URL instance.
        /// </summary>
#if CODE_ANALYSIS
        [SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
#endif
        [JsonProperty]
        public string ReportServerUrl { get; set; }


        [JsonProperty]
        private ICredentials reportServerCredential = CredentialCache.DefaultCredentials;
        [JsonProperty]
        public ICredentials ReportServerCredential
        {
            get { return this.reportServerCredential; }
            set { this.reportServerCredential = value; }
        }

        /// <summary>
        ///  Getst or sets report server forms credential instance.
        /// </summary>
        [JsonProperty]
        public BoldReports.Web.ReportServerFormsCredential ReportServerFormsCredential { get; set; }

        /// <summary>
        /// Gets or sets EnableVirtualEvaluation option
        /// </summary>
        [JsonProperty]
        public bool EnableVirtualEvaluation { get; set; }

        /// <summary>
        /// Indicates whether the report can be splitted into pages or not
        /// </summary>
        [JsonProperty]
        public bool DisablePageSplitting { get; set; }

        /// <summary>
        /// Gets or sets user profile information for personalization
        /// </summary>
        [JsonProperty]
        public BoldReports.Web.UserProfile UserProfile { get; set; }




        [JsonProperty]
        public BoldReports.ServerProcessor.ReportingServer ReportServer { get; set; }





        /// <summary>
        /// This event will be raised once report parameters are loaded to collection.
        /// </summary>
        public event BoldReports.Web.ReportLoadedEventHandler ReportLoaded;

        /// <summary>
        /// Process report parameters. It will be used to update report parameter values.
        /// Value and Label should be provided in Web API Json Parameters
        /// </summary>
        public void SetParameters(IEnumerable<BoldReports.Web.ReportParameter> reportParameters)
        {
            if (this.ReportModel != null)
                this.ReportModel.SetParameters(reportParameters);
        }

        /// <summary>
        /// This method updates the given parameter and returns the parameters whose values were updated.
        /// </summary>
        public Web.ReportParameterInfoCollection SetParameter(BoldReports.Web.ReportParameterInfo reportParameterInfo)
        {

            if (this.ReportModel != null)
            {
                List<string> keysList = new List<string>();
                if (reportParameterInfo != null && this.ReportModel.ParameterModel != null &&
                this.ReportModel.ParameterModel.ParametersExpVal != null)
                {
                    var param = (from modelParameter in this.ReportModel.ParameterModel.ParametersExpVal
                                 where modelParameter.Name.Equals(reportParameterInfo.Name)
                                 select modelParameter).FirstOrDefault();
                    if (param != null)
                    {
                        param.AllowBlank = reportParameterInfo.AllowBlank;
                        param.Nullable = reportParameterInfo.Nullable;
                        param.Prompt = reportParameterInfo.Prompt;
                        keysList = this.ReportModel.ParameterModel.UpdateParameterValues(param, reportParameterInfo.Values, reportParameterInfo.Labels);
                    }
                }
                var reportParameters = new BoldReports.Web.ReportParameterInfoCollection();
                if (keysList != null && keysList.Count > 0)
                {
                    var parameters = this.ReportModel.GetParameters();
                    if (parameters != null)
                    {
                        foreach (BoldReports.Web.ReportParameterInfo paramInfo in parameters)
                        {
                            if (keysList.Contains(paramInfo.Name))
                            {
                                //Add only updated parameter value informations
                                reportParameters.Add(paramInfo);
                            }
                        }
                    }
                    //Update relationship and DataSources collection to reportParameters
                    if (reportParameters != null && reportParameters.Count > 0 && this.ReportModel.ProcessedData != null
                        && this.ReportModel.ProcessedData.DataSourceObjects != null)
                    {
                        Dictionary<string, IEnumerable> DataSets = this.ReportModel.ProcessedData.DataSourceObjects;
                        foreach (BoldReports.Web.ReportParameterInfo paramInfo in reportParameters)
                        {
                            if (paramInfo != null && paramInfo.RelationInfo != null)
                            {
                                paramInfo.DataSources = new Dictionary<string, IEnumerable>();
                                foreach (string item in paramInfo.RelationInfo.DependentDatasets)
                                {
                                    if (DataSets.ContainsKey(item))
                                    {
                                        paramInfo.DataSources.Add(item, DataSets[item]);
                                    }
                                }
                            }
                        }
                    }
                }
                return reportParameters;
            }
            return null;
        }

        /// <summary>
        /// This method will returns parameters used in the report if any.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:Use properties where appropriate")]
        public Web.ReportParameterInfoCollection GetParameters()
        {
            if (this.ReportModel == null)
            {
                return null;
            }
            return this.ReportModel.GetParameters();
        }



        /// <summary>
        /// This method will update data source credentails
        /// </summary>
        public void SetDataSourceCredentials(IEnumerable<Web.DataSourceCredentials> dataSourceCredentials)
        {
            if (this.ReportModel != null && !this.ReportModel.IsRDLC && this.ReportModel.HasReport)
                this.ReportModel.SetDataSourceCredentials(dataSourceCredentials);
        }

        /// <summary>
        /// This method will returns data sources used in the report if any.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:Use properties where appropriate")]
        public BoldReports.Web.ReportDataSourceInfoCollection GetDataSources()
        {
            if (this.ReportModel != null && !this.ReportModel.IsRDLC && this.ReportModel.HasReport)
                return this.ReportModel.GetDataSources();
            return null;
        }

        /// <summary>
        /// This method will return record counts for each dataset based on accessible dataset names 
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:Use properties where appropriate")]
        public List<BoldReports.Web.DataSetInfo> GetDataSetRecordsCount()
        {
            if (this.ReportModel != null)
            {
                return this.ReportModel.GetDataSetRecordsCount();
            }
            return null;
        }

        [JsonProperty]
        bool isReportLoaded;
        public void LoadReport()
        {
            try
            {
                if (!this.isReportLoaded)
                {
                    if (this.ReportModel == null)
                    {
                        this.ReportModel = new ReportModel();
                        this.ReportModel.ReportLoaded += new BoldReports.Web.ReportLoadedEventHandler(ReportModel_ReportLoaded);
                    }
                    this.ReportModel.ReportServerUrl = this.ReportServerUrl;
                    this.ReportModel.ReportingServer = this.ReportServer;
                    this.ReportModel.ReportServerCredential = this.ReportServerCredential;
                    this.ReportModel.ReportServerFormsCredential = this.ReportServerFormsCredential;
                    this.ReportModel.EnableVirtualEvaluation = this.EnableVirtualEvaluation;
                    this.ReportModel.DisablePageSplitting = this.DisablePageSplitting;
                    this.ReportModel.UserProfile = this.UserProfile;
                   
                   
                    if (this.ReportStream != null)
                    {
                        this.ReportModel.LoadReport(this.ReportStream);
                    }
                    else if (this.ReportDefinition != null)
                    {
                        this.ReportModel.LoadReport(this.ReportDefinition);
                    }
                    else
                    {
                        this.ReportModel.ReportPath = this.ReportPath;
                        this.ReportModel.ProcessReport();
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        public void Dispose()
        {
            if (this.ReportModel != null)
            {
                this.ReportModel.ReportLoaded -= ReportModel_ReportLoaded;
                this.ReportModel.Dispose();
                this.ReportModel = null;
            }
            this.ReportServerUrl = null;
            this.reportServerCredential = null;
            this.ReportServer = null;
            this.ReportServerFormsCredential = null;
            this.ReportPath = null;
            this.ReportStream = null;
            this.ReportDefinition = null;
            this.isReportLoaded = false;
        }
        private void ReportModel_ReportLoaded(object sender, EventArgs e)
        {
            if (this.ReportModel != null && this.ReportModel.HasReport)
            {
                this.HasUserId = ReportModel.ExpressionEngine.HasUserId;

            }
            BoldReports.Web.ReportLoadedEventHandler handler = this.ReportLoaded;
            if (handler != null)
                handler(this, e);
        }
    }
}
