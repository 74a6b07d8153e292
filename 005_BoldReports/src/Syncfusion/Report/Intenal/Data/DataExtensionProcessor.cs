/*
 * Resolves a data extension object from the configured Extensions list by provider name,
 * configures it with the connection, command text, parameters and data set, and then uses it to
 * fetch data, generate a query or test the connection. Two extension contracts are supported:
 * BoldReports.RDL.Data.IDataExtension takes flat properties, while
 * BoldReports.Windows.Data.IDataExtension receives Helper, ConnectionProperties, Command, DataSet
 * and DataSource objects. Every later method branches on which contract the stored object
 * implements. The resolved extension and the current data set are kept in fields that later calls
 * read, so SetDataExtension or GetDataExtension must run first, then UpdateDataExtension, then
 * GetData, TestConnection or GenerateQuery. Fields marked JsonProperty are serialized with
 * Newtonsoft.Json, while the logger is excluded.
 */
namespace Syncfusion.Report.Intenal.Data
{
    #region Namespaces

    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using BoldReports.RDL.Exceptions;
    using BoldReports.RDL.Internal;
    using BoldReports.Windows;

    #endregion

    /// <summary>
    /// Defines the <see cref="DataExtensionProcessor" />
    /// </summary>
    [JsonObject]
    internal class DataExtensionProcessor
    {
        /// <summary>
        /// Defines the dataExten
        /// </summary>
        [JsonProperty]
        private object dataExten = null;

        /// <summary>
        /// Defines the dataSet
        /// </summary>
        [JsonProperty]
        private BoldReports.RDL.DOM.DataSet dataSet;

        /// <summary>
        /// Gets or sets the Extensions
        /// </summary>
        [JsonProperty]
        public List<Extension> Extensions { get; set; }

        /// <summary>
        /// Gets or sets the ReportModel
        /// </summary>
        [JsonProperty]
        internal BoldReports.RDL.Data.ReportModel ReportModel { get; set; }     

        /// <summary>
        /// Gets or sets the ReportLogger
        /// </summary>
        [JsonIgnore]
        internal BoldReports.Windows.IReportLogger ReportLogger { get; set; }

        /// <summary>
        /// The SetDataExtension
        /// </summary>
        /// <param name="provider">The provider<see cref="string"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object SetDataExtension(string provider)
        {
            // Matching is case-insensitive and the first match wins. A provider of "oledb-md" also
            // matches an extension named "ssas" or "microsoft sql server analysis services", so
            // "OLEDB-MD" selects an extension named "SSAS".
            Extension ext = null;          
            foreach (Extension extension in this.Extensions)
            {
                if (extension.Name.ToLower() == provider.ToLower() ||
                    (provider.ToLower().Equals("oledb-md") && (extension.Name.ToLower() == "ssas" || extension.Name.ToLower() == "microsoft sql server analysis services")))
                {
                    ext = extension;
                    break;
                }
            }

            // When nothing matches, dataExten is left as it was (null on a new instance), and that
            // earlier value is returned.
            if (ext != null)
            {
                // The new object replaces any earlier extension, and every later configure, fetch
                // and test call acts on it.
                this.dataExten = ReportExtensionHelper.GetObject(ext);
            }

            return this.dataExten;
        }

        /// <summary>
        /// The GetDataExtension
        /// </summary>
        /// <param name="provider">The provider<see cref="string"/></param>
        /// <returns>The <see cref="object"/></returns>
        public object GetDataExtension(string provider)
        {
            // The getter delegates to the setter, so each call searches the list again and may
            // replace the stored extension.
            return this.SetDataExtension(provider);
        }

        /// <summary>
        /// The UpdateDataExtension
        /// </summary>
        /// <param name="connectionString">The connectionString<see cref="string"/></param>
        /// <param name="cmdTxt">The cmdTxt<see cref="string"/></param>
        /// <param name="parameters">The parameters<see cref="List{Parameter}"/></param>
        /// <param name="dataSource">The dataSource<see cref="BoldReports.RDL.DOM.DataSource"/></param>
        /// <param name="reportDataSets">The reportDataSets<see cref="BoldReports.RDL.DOM.DataSet"/></param>
        public void UpdateDataExtension(string connectionString, string cmdTxt, List<BoldReports.Windows.Data.Parameter> parameters, BoldReports.RDL.DOM.DataSource dataSource, BoldReports.RDL.DOM.DataSet reportDataSets)
        {
            // Passing a null helper also turns off impersonation, because both branches below
            // require a non-null helper before setting Impersonate.
            this.UpdateDataExtension(connectionString, cmdTxt, parameters, dataSource, reportDataSets, null);
        }

        /// <summary>
        /// The UpdateDataExtension
        /// </summary>
        /// <param name="connectionString">The connectionString<see cref="string"/></param>
        /// <param name="cmdTxt">The cmdTxt<see cref="string"/></param>
        /// <param name="parameters">The parameters<see cref="List{Parameter}"/></param>
        /// <param name="dataSource">The dataSource<see cref="BoldReports.RDL.DOM.DataSource"/></param>
        /// <param name="reportDataSet">The reportDataSet<see cref="BoldReports.RDL.DOM.DataSet"/></param>
        /// <param name="helper">The helper<see cref="ExtensionHelper"/></param>
        public void UpdateDataExtension(string connectionString, string cmdTxt, List<BoldReports.Windows.Data.Parameter> parameters, BoldReports.RDL.DOM.DataSource dataSource, BoldReports.RDL.DOM.DataSet reportDataSet, ExtensionHelper helper)
        {
           
            // The RDL contract is checked first, so an object that implements both contracts is
            // always configured through this branch.
            if (this.dataExten is BoldReports.RDL.Data.IDataExtension)
            {
                BoldReports.RDL.Data.IDataExtension dataExt = this.dataExten as BoldReports.RDL.Data.IDataExtension;

                dataExt.ConnectionString = connectionString;
                // Parameters are flattened into a name-to-value dictionary. In this branch the
                // list must not be null, and two parameters with the same name make Dictionary.Add
                // throw.
                Dictionary<string, object> prms = new Dictionary<string, object>();
                foreach (BoldReports.Windows.Data.Parameter prm in parameters)
                {
                    BoldReports.Windows.Data.Parameter parameter = new BoldReports.Windows.Data.Parameter();
                    parameter.Name = prm.Name;
                    parameter.Value = prm.Value;
                    prms.Add(prm.Name, prm.Value);
                }

                dataExt.QueryParameters = prms;
                dataExt.CommandText = cmdTxt;
                // The provider and credentials are copied only when the data source has
                // ConnectionProperties. The user ID is used for impersonation only when
                // ImpersonateUser is set and a helper was supplied.
                if (dataSource.ConnectionProperties != null)
                {
                    if(dataSource.ImpersonateUser && helper != null)
                    {
                        dataExt.Impersonate = ReportModel.UserProfile.UserID;
                    }
                    dataExt.DataProvider = dataSource.ConnectionProperties.DataProvider;
                    dataExt.IntegratedSecurity = dataSource.ConnectionProperties.IntegratedSecurity;
                    dataExt.Username = dataSource.ConnectionProperties.UserName;
                    dataExt.Password = dataSource.ConnectionProperties.PassWord;
                }

                // Only this branch stores the data set here. The other branch leaves the field to
                // be filled from the extension's DataSet inside GetData.
                this.dataSet = reportDataSet;
                // The timeout is copied only when both a data set and its Query are present.
                if (reportDataSet != null && reportDataSet.Query != null)
                {
                    dataExt.ConnectionTimeout = reportDataSet.Query.Timeout;
                }
            }
            else
            {
                BoldReports.Windows.Data.IDataExtension dataExt = this.dataExten as BoldReports.Windows.Data.IDataExtension;
                // An object that implements neither contract is rejected with error RE0589, which
                // reports the data source name and provider. This line reads
                // dataSource.ConnectionProperties even here.
                if (dataExt == null)
                {
                    throw ReportUtil.UpdateException(this.ReportModel?.CommonProperties, "RE0589",dataSource.Name, dataSource.ConnectionProperties.DataProvider,null,null,null,new System.Diagnostics.StackTrace().ToString(), new System.ArgumentException("data processing extension cannot be null "),"UpdateDataExtension", "DataExtensionProcessor");
                }

                dataExt.Helper = helper;
                // Existing ConnectionProperties and Command objects are reused and are created
                // only when missing, so any value not overwritten below survives from earlier
                // calls.
                if (dataExt.ConnectionProperties == null)
                {
                    dataExt.ConnectionProperties = new BoldReports.Windows.Data.ConnectionProperties();
                }

                if (dataExt.Command == null)
                {
                    dataExt.Command = new BoldReports.Windows.Data.Command();
                }

                dataExt.DataSet = reportDataSet;
                dataExt.DataSource = dataSource;
                dataExt.ConnectionProperties.ConnectionString = connectionString;
                if (dataSource.ConnectionProperties != null)
                {
                    if(dataSource.ImpersonateUser && helper != null)
                    {
                        dataExt.ConnectionProperties.Impersonate = ReportModel.UserProfile.UserID;
                    }
                    dataExt.ConnectionProperties.IntegratedSecurity = dataSource.ConnectionProperties.IntegratedSecurity;
                    dataExt.ConnectionProperties.SecurityType = BoldReports.Windows.Data.DataExtensionEnumConvertor.GetSecurityType(dataSource.SecurityType.ToString());
                    dataExt.ConnectionProperties.UserName = dataSource.ConnectionProperties.UserName;
                    dataExt.ConnectionProperties.Password = dataSource.ConnectionProperties.PassWord;
                    dataExt.ConnectionProperties.DataProvider = dataSource.ConnectionProperties.DataProvider;
                    dataExt.ConnectionProperties.CustomProperties = dataSource.ConnectionProperties.CustomProperties;
                    dataExt.ConnectionProperties.EmbeddedData = dataSource.ConnectionProperties.EmbeddedData;
                    dataExt.ConnectionProperties.SSHConnectionSettings = dataSource.ConnectionProperties.SSHConnectionSettings;
                    dataExt.ConnectionProperties.SSLConnectionSettings = dataSource.ConnectionProperties.SSLConnectionSettings;
                }

                // A null list leaves the parameters from a previous configuration on the command.
                if (parameters != null)
                {
                    dataExt.Command.Parameters = parameters;
                }

                dataExt.Command.Text = cmdTxt;

                // When a data set is given, its Query is read without a null check, unlike the
                // other branch.
                if (reportDataSet != null)
                {
                    dataExt.Command.CommandType = BoldReports.Windows.Data.DataExtensionEnumConvertor.GetCommandType(reportDataSet.Query.CommandType.ToString());
                    dataExt.Command.Timeout = reportDataSet.Query.Timeout;
                }
            }
        }

        /// <summary>
        /// The GenerateQuery
        /// </summary>
        /// <param name="queryBuilderModel">The queryBuilderModel<see cref="BoldReports.Windows.Data.QueryBuilderModel"/></param>
        /// <returns>The <see cref="string"/></returns>
        public virtual string GenerateQuery(BoldReports.Windows.Data.QueryBuilderModel queryBuilderModel)
        {
            // Null is returned when the stored object is not the Windows contract, which includes
            // the case where no extension was resolved.
            BoldReports.Windows.Data.IDataExtension dataExt = this.dataExten as BoldReports.Windows.Data.IDataExtension;
            if (dataExt != null)
            {
                return dataExt.GenerateQuery(queryBuilderModel);
            }

            return null;
        }

        /// <summary>
        /// The GetData
        /// </summary>
        /// <param name="error">The error<see cref="string"/></param>
        /// <returns>The <see cref="object"/></returns>
        public virtual object GetData(out string error, long batchStartRowNumber = 0, long maxRowsPerBatch = 0, string ondemandQuery = null)
        {
            object data = null;
            error = string.Empty;
            List<BoldReports.RDL.Data.ReportData> reportData = null;
            // The error output starts as an empty string and is set to the exception message only
            // when a fetch fails.
            BoldReports.RDL.Internal.ReportUtil.UpdateMethodType("Syncfusion.Report.Intenal.Data.DataExtensionProcessor", "GetData");

            if (this.dataExten is BoldReports.RDL.Data.IDataExtension)
            {
                BoldReports.RDL.Data.IDataExtension dataExt = this.dataExten as BoldReports.RDL.Data.IDataExtension;
                try
                {
                    data = dataExt.GetData();
                    string dataprovider = dataExt.DataProvider?.ToLower();
                    // Analysis-services providers, identified by the same three names used in
                    // SetDataExtension, have their raw result reshaped by
                    // DataHelper.UpdateSSASData against the stored data set.
                    if (dataprovider == "ssas" || dataprovider == "microsoft sql server analysis services" || dataprovider == "oledb-md")
                    {
                        DataHelper.UpdateSSASData(data, this.dataSet);
                    }
                }
                catch(Exception exp)
                {
                    error = exp.Message;
                    throw ReportUtil.UpdateException(this.ReportModel?.CommonProperties, "RE0045", null, dataExt.DataProvider, null, null, exp.Message, null, exp, null, null);
                }
            }
            else
            {
                BoldReports.Windows.Data.IDataExtension dataExt = this.dataExten as BoldReports.Windows.Data.IDataExtension;
                // A non-null on-demand query permanently replaces the command text. A null value
                // keeps the text set by UpdateDataExtension.
                dataExt.Command.Text = ondemandQuery ?? dataExt.Command.Text;
                try
                {
                    bool isCSVDataFetch = ReportModel.IsExport == true && ReportModel.CommonProperties.ReportWriter?.ExportFormat.ToLower() == "csv";
                    // A batched fetch runs only when the processing engine is Default (or no
                    // performance setting exists), an on-demand query is given, and the report is
                    // either not exporting or is exporting to CSV. For example, a PDF export with
                    // an on-demand query still takes the full GetData path.
                    if ((ReportModel.PerformanceSetting?.ProcessingEngine ?? BoldReports.RDL.Data.ProcessingEngine.Default) == BoldReports.RDL.Data.ProcessingEngine.Default && (isCSVDataFetch || !ReportModel.IsExport) && ondemandQuery != null)
                    {
                        data = dataExt.GetDataOnDemand(out error, batchStartRowNumber, maxRowsPerBatch) as object;
                    }
                    else
                    {
                        data = dataExt.GetData(out error) as object;
                    }
                    // If UpdateDataExtension did not store a data set, the extension's own DataSet
                    // is adopted so that the SSAS reshaping and fetch-limit bookkeeping have one
                    // to use.
                    if (this.dataSet == null && dataExt.DataSet != null)
                    {
                        this.dataSet = dataExt.DataSet;
                    }

                    if (dataExt.ConnectionProperties != null && dataExt.ConnectionProperties.DataProvider != null)
                    {
                        string dataProvider = dataExt.ConnectionProperties.DataProvider.ToLower();
                        if (dataProvider == "ssas" || dataProvider == "microsoft sql server analysis services" || dataProvider == "oledb-md")
                        {
                            DataHelper.UpdateSSASData(data, this.dataSet);
                        }
                    }
                }
                catch(Exception exp)
                {
                    error = exp.Message;
                    // Failures are rethrown as RE0045 with the data set and data source names, so
                    // the error output is mainly useful when the fetch returns normally.
                    throw ReportUtil.UpdateException(this.ReportModel?.CommonProperties, "RE0045", null, dataExt != null ? dataExt.DataSet.Name : null,dataExt != null ? dataExt.DataSource.Name : null,null,exp.Message,null,exp,null,null);
                }
            }

            if (data != null)
            {
                // The raw result is converted to a list of ReportData. A positive FetchLimit then
                // records, per data set name, whether the result was larger than the limit, and
                // trims the list down to that limit.
                reportData = DataHelper.GetTableData(data, this.ReportModel);
                if(this.ReportModel.PerformanceSetting != null && this.ReportModel.PerformanceSetting.FetchLimit > 0 && reportData != null)
                {
                    // Example: with FetchLimit 1000 and 1500 rows, true is recorded and
                    // RemoveRange(1000, 500) keeps the first 1000 rows. With 800 rows, false is
                    // recorded and nothing is removed. The stored data set must not be null at
                    // this point.
                    bool isLarger = reportData.Count > this.ReportModel.PerformanceSetting.FetchLimit ? true : false;
                    if (this.ReportModel.LargerDataSetDetails == null)
                        this.ReportModel.LargerDataSetDetails = new Dictionary<string, bool>();
                    // An existing entry is overwritten, so the flag always reflects the most
                    // recent fetch for that data set name.
                    if (!this.ReportModel.LargerDataSetDetails.ContainsKey(this.dataSet.Name))
                    {
                        this.ReportModel.LargerDataSetDetails.Add(this.dataSet.Name, isLarger);
                    }
                    else
                    { 
                        this.ReportModel.LargerDataSetDetails[this.dataSet.Name] = isLarger;
                    }
                    if (isLarger && reportData.Count > this.ReportModel.PerformanceSetting.FetchLimit)
                    {
                        reportData.RemoveRange(this.ReportModel.PerformanceSetting.FetchLimit, reportData.Count - this.ReportModel.PerformanceSetting.FetchLimit);
                    }
                }
            }

            // When conversion yields null but raw data exists, the raw object is returned
            // unchanged. Otherwise the caller gets the list, or null if nothing was fetched.
            return reportData == null && data != null ? data : reportData as object;
        }

        /// <summary>
        /// The TestConnection
        /// </summary>
        /// <param name="error">The error<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public virtual bool TestConnection(out string error)
        {
            bool status;
            // In the RDL branch, exceptions are logged as RE0585 and reported as false with an
            // empty error. In the Windows branch, the call is delegated directly and its
            // exceptions are not caught here.
            if (this.dataExten is BoldReports.RDL.Data.IDataExtension)
            {
                error = string.Empty;
                BoldReports.RDL.Data.IDataExtension dataExt = this.dataExten as BoldReports.RDL.Data.IDataExtension;
                try
                {
                    status = dataExt.ValidateConnection(dataExt.ConnectionString);
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(this.ReportModel?.CommonProperties, "RE0585", "", ex, "TestConnection", "DataExtensionProcessor");
                    status = false;
                }
            }
            else
            {
                BoldReports.Windows.Data.IDataExtension dataExt = this.dataExten as BoldReports.Windows.Data.IDataExtension;
                return dataExt.TestConnection(out error);
            }

            return status;
        }
    }
}
