/*
 * Connects the report processor's ReportingServer contract to a remote report server: almost every
 * operation gets an authorization header from GetAuthorizationHeaderValue and a server address
 * from GetReportServerUrl, calls a ServerApiHelper endpoint, and turns the ApiHelperResponse into
 * the bool, stream, list or message the processor expects. A report is addressed either by a Guid
 * held in ReportPath, or by a category and name taken from the Catagory and ReportName properties
 * or split out of a "category/name" path. Reading a report also refreshes the current user's draft
 * copy, stamped with the published copy's modified time. AutoDraftReport stamps its draft with the
 * current UTC time, and CheckDraftReport and CompareDraftReport compare the two times to decide
 * whether the draft should be shown instead. Shared data sources and datasets are fetched by
 * reference and deserialized with ReportSerializer, and stored data-source passwords are decrypted
 * with the helper's token cryptography.
 */
using BoldReports.ServerProcessor;
using System;
using System.Collections.Generic;
using BoldReports.Server.Report.ApiHelper;
using System.IO;
using BoldReports.Server.Report.Model;
using BoldReports.Server.Report.BlobHelper;
using System.Xml.Serialization;
using System.Text;
using System.Xml;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using BoldReports.Server.Services.Draft;
using System.Reflection;
using BoldReports.Server.Services;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System.Web.Hosting;
using BoldReports.RDL.DOM.Server;
using BoldReports.Base.Logger;
using DataSourceDefinition = BoldReports.RDL.DOM.Server.DataSourceDefinition;

namespace BoldReports.Server.Report.Helper
{
    /// <summary>
    /// The class helps the Report Server Processors to perform service operation for getting and saving the report
    /// </summary>
    public sealed class SfReportServer: ReportingServer
    {   
        #region Constructor

        /// <summary>
        /// Initialize the instance for the <see cref="SfReportServer"/> class.
        /// </summary>
        public SfReportServer()
        {
            // Inherited flag from ReportingServer, set to true for every instance as it is built.
            this.IsInternalExtendedServer = true;       
        }
        #endregion


        /// <summary>
        /// Property helps to get or set the authorization header
        /// </summary>
        public string AuthorizationHeaderValue { get; set; }

        /// <summary>
        /// Folder path of the report. When both this and ReportName are non-empty,
        /// CheckDraftReport, CreateReport, GetReport and EditReport use them, with leading and
        /// trailing slashes trimmed, instead of splitting ReportPath.
        /// </summary>
        internal String Catagory { get; set; }

        /// <summary>
        /// Read as a Guid by CreateReport's draft branch and by EditReport. If it does not parse,
        /// CreateReport gets no response for a new draft, and EditReport falls back to the
        /// name-based edit.
        /// </summary>
        internal String CategoryId { get; set; }

        /// <summary>
        /// Sent with every create and edit call to mark the saved report public or not.
        /// </summary>
        internal bool IsPublicReport { get; set; }

        /// <summary>
        /// When true, CompareDraftReport skips the server lookup and uses DateTime.MinValue as the
        /// published time, so any stored draft wins. CreateReport also saves a report that does not
        /// exist yet by id-based edit instead of creating it.
        /// </summary>
        internal bool IsDraft { get; set; }

        /// <summary>
        /// Used only together with a non-empty Catagory. When set alone, it does not replace the
        /// name found in ReportPath.
        /// </summary>
        internal String ReportName { get; set; }

        /// <summary>
        /// Sent only by CreateReport. EditReport saves without a description.
        /// </summary>
        internal String Description { get; set; }

        /// <summary>
        /// Method used to get the authorization header value
        /// </summary>
        /// <returns></returns>
        internal string GetAuthorizationHeaderValue()
        {
            // In a report-server service request, the token comes from the current user through
            // ServerApiHelper and AuthorizationHeaderValue is ignored. A failed lookup returns
            // null rather than falling back to the stored header.
            if (ServiceUtil.IsReportServerServiceRequest())
            {
                ApiHelperResponse validatedUser = ServerApiHelper.GetAuthorizationTokenStringFromUser();

                if (validatedUser.IsSuccess)
                    return validatedUser.Result as string;
                else
                    return null;
            }

            // Outside service requests, the header assigned by the caller is returned unchanged,
            // or null if it was never set.
            return AuthorizationHeaderValue;
        }

        /// <summary>
        /// Method used to get the report server url
        /// </summary>
        /// <returns></returns>
        internal string GetReportServerUrl()
        {
            if (ServiceUtil.IsReportServerServiceRequest())
            {
                ServiceUtil.GetServerUriStringFromReportService();
            }

            // The final address always comes from ServiceUtil.GetReportServerURL, applied to the
            // inherited ReportServerUrl property.
            return ServiceUtil.GetReportServerURL(this.ReportServerUrl);
        }

        /// <summary>
        /// Get the list of item form the Boldreport service based upon the folder Name and item type
        /// </summary>
        /// <param name="folderName">To which folder item lies</param>
        /// <param name="type">Type of the item whether report,dataset,datasource,folder item</param>
        /// <returns>List of items</returns>
        public override List<CatalogItem> GetItems(string folderName, ItemTypeEnum type)
        {
            // On any failure this list is returned empty, so callers never receive null.
            List<CatalogItem> items = new List<CatalogItem>();

            // Translates the processor's item type into the API's type. Category is the default,
            // so Folder and any other unlisted type query categories.
            Model.ItemType itemType = Model.ItemType.Category;

            if (type == ItemTypeEnum.Dataset)
            {
                itemType = Model.ItemType.Dataset;
            }

            else if (type == ItemTypeEnum.Datasource)
            {
                itemType = Model.ItemType.Datasource;
            }
            else if (type == ItemTypeEnum.Report && (string.IsNullOrEmpty(folderName) || folderName.Trim() == "/"))
            {
                // At the root only categories exist, so a report listing for null, empty or "/"
                // queries categories instead of reports.
                itemType = Model.ItemType.Category;
            }
            else if (type == ItemTypeEnum.Report)
            {
                itemType = Model.ItemType.Report;
            }

            // One API call per listing. The folder name goes through untrimmed even though the
            // checks above trim it.
            ApiHelperResponse apiResponse = ServerApiHelper.GetItems(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), itemType, folderName);

            if (apiResponse.IsSuccess && apiResponse.Result != null)
            {
                // Results are kept when folderName is null or empty. Otherwise they are dropped
                // for Folder requests below the root and for Report requests at the root. For
                // example, GetItems("/Sales", Folder) and GetItems("/", Report) both query the
                // server but return an empty list.
                if (string.IsNullOrEmpty(folderName) || (!(folderName.Trim() != "/" && type == ItemTypeEnum.Folder) && !(folderName.Trim() == "/" && type == ItemTypeEnum.Report)))
                {
                    // The API result is cast to a list of ApiItemDetail before its entries are
                    // mapped one by one into CatalogItem objects.
                    IEnumerable<Model.ApiItemDetail> result = apiResponse.Result as List<Model.ApiItemDetail>;

                    if (result.Any())
                    {
                        foreach (Model.ApiItemDetail apiItemDetails in result)
                        {
                            CatalogItem catalogItem = new CatalogItem();
                            // Name and Id are always copied. Description, CreatedBy and
                            // LastModifiedBy are set only when the API supplied them.
                            catalogItem.Name = apiItemDetails.Name.ToString();
                            catalogItem.Id = apiItemDetails.Id.ToString();

                            if (apiItemDetails.Description != null)
                            {
                                catalogItem.Description = apiItemDetails.Description.ToString();
                            }
                            if (apiItemDetails.CreatedByDisplayName != null && apiItemDetails.CreatedDate != null)
                            {
                                // Combines author and time into one text. A display name "Admin"
                                // with a created date gives "Admin on " followed by the date's
                                // ToString form, which depends on the current culture.
                                catalogItem.CreatedBy = apiItemDetails.CreatedByDisplayName.ToString() + " on " + apiItemDetails.CreatedDate.ToString();
                            }
                            if (apiItemDetails.ModifiedByFullName != null && apiItemDetails.ModifiedDate != null)
                            {
                                catalogItem.LastModifiedBy = apiItemDetails.ModifiedByFullName.ToString() + " on " + apiItemDetails.ModifiedDate.ToString();
                            }
                            // Maps the API type back to the processor's enum. An API type outside
                            // these four leaves Type at its default value.
                            if (apiItemDetails.ItemType == Model.ItemType.Report)
                            {
                                catalogItem.Type = ItemTypeEnum.Report;
                            }
                            else if (apiItemDetails.ItemType == Model.ItemType.Datasource)
                            {
                                catalogItem.Type = ItemTypeEnum.Datasource;
                            }
                            else if (apiItemDetails.ItemType == Model.ItemType.Category)
                            {
                                catalogItem.Type = ItemTypeEnum.Folder;
                            }
                            else if (apiItemDetails.ItemType == Model.ItemType.Dataset)
                            {
                                catalogItem.Type = ItemTypeEnum.Dataset;
                            }

                            items.Add(catalogItem);
                        }
                    }
                }
            }
            return items;
        }

        /// <summary>
        /// Returns true when the current user's draft of the current report is newer than the
        /// published copy. It returns false when there is no report id in context, and on any
        /// exception, whose message goes to exception.
        /// </summary>
        public override bool CheckDraftReport(out string exception)
        {
            try
            {
                exception = string.Empty;

                string reportId = DraftHelper.GetReportId();

                // Without a report id in the draft context there is nothing to compare, so the
                // published report is used.
                if (string.IsNullOrEmpty(reportId))
                {
                    return false;
                }

                // "-1" is the user id used whenever token validation fails, so drafts of
                // unvalidated sessions share that key.
                string userId = "-1";
                string reportName = null;
                string category = null;
                // The validated user's id is the key under which DraftHelper stores and finds
                // drafts.
                ApiHelperResponse apiResponse = ServerApiHelper.GetValidatedUser(this.GetAuthorizationHeaderValue());
                if (apiResponse.IsSuccess)
                {
                    ValidatedUser validatedUser = apiResponse.Result as ValidatedUser;
                    userId = validatedUser.UserId;
                }

                // Chooses category and name the same way GetReport does, so the draft checked here
                // matches the one GetReport refreshed.
                if (!string.IsNullOrEmpty(this.Catagory) && !string.IsNullOrEmpty(this.ReportName))
                {
                    category = this.Catagory.TrimStart('/').TrimEnd('/').Trim();
                    reportName = this.ReportName;
                }
                else
                {
                    string fileName = this.ReportPath.TrimStart('/').TrimEnd('/').Trim();
                    // Splits at the first slash: "/Sales/Q1/" trims to "Sales/Q1", giving category
                    // "Sales" and name "Q1", while "A/B/C" gives category "A" and name "B/C". A
                    // path with no slash makes Substring(0, -1) throw, which the catch turns into
                    // false.
                    reportName = fileName.Substring(fileName.IndexOf("/") + 1).Trim();
                    category = fileName.Substring(0, fileName.IndexOf("/")).Trim();
                }
                // Returns true only when the draft is strictly newer than the published copy.
                return this.CompareDraftReport(userId, reportId, reportName, category);//check to the published test report
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// method to compare whether the draft copy or the published copy is latest and return true to continue the process
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="reportId"></param>
        /// <param name="reportName"></param>
        /// <param name="category"></param>
        /// <returns></returns>
        public bool CompareDraftReport(string userId, string reportId, string reportName, string category)
        {
            // Passed as null so DraftHelper resolves the draft store itself.
            AzureBlobResponse azureBlobResponse = null;

            // A report still flagged as a draft has no published copy to compare with, so
            // DateTime.MinValue lets any stored draft time win.
            DateTime publishedTime = !this.IsDraft ? this.GetServerTime(reportId) : DateTime.MinValue;

            // With no report id, both sides can be MinValue, and the comparison below then returns
            // false.
            DateTime draftTime = !string.IsNullOrEmpty(reportId) ? DraftHelper.GetDraftTime(azureBlobResponse, userId, reportId, reportName) : DateTime.MinValue;

            // The draft must be strictly later. A draft at 10:05 against a published copy at 10:00
            // gives true, while equal times give false.
            return DateTime.Compare(draftTime, publishedTime) > 0;
        }

        /// <summary>
        /// method to get the last modified time of the published report from the server
        /// </summary>
        /// <param name="reportId"></param>
        /// <returns></returns>
        public DateTime GetServerTime(string reportId)
        {
            // Guid.Parse throws FormatException for a non-Guid id. Callers in this class catch it:
            // CheckDraftReport returns false, and updateDraftReport logs it.
            ApiHelperResponse apiResponse = ServerApiHelper.GetItem(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), Guid.Parse(reportId));
            if (apiResponse.IsSuccess && apiResponse.Result != null)
            {
                ApiItemDetail itemDetail = apiResponse.Result as ApiItemDetail;
                // A failed call, an empty result or a result of another type all yield
                // DateTime.MinValue, which any draft time beats in CompareDraftReport.
                return itemDetail == null ? DateTime.MinValue : itemDetail.ItemModifiedDate;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Method to update the draft of the new create report and update it inside the temp folder
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="reportdata"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        public override bool AutoDraftReport(string reportName, byte[] reportdata, out string exception)
        {
            try
            {
                exception = string.Empty;

                // Falls back to the shared "-1" key when the token cannot be validated.
                string userId = "-1";
                string reportId = DraftHelper.GetReportId();
                ApiHelperResponse apiResponse = ServerApiHelper.GetValidatedUser(this.GetAuthorizationHeaderValue());
                if (apiResponse.IsSuccess)
                {
                    ValidatedUser validatedUser = apiResponse.Result as ValidatedUser;
                    userId = validatedUser.UserId;
                }
                // Stamped with the current UTC time, so a later CompareDraftReport normally finds
                // this autosaved draft newer than the published copy.
                DraftHelper.WriteDraftReport(null, userId, reportId, reportName, DateTime.UtcNow, reportdata);

                // Any exception, from validation or from writing, returns false with its message
                // in exception.
                return true;
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Stores freshly fetched report content as the user's draft, stamped with the published
        /// copy's modified time so CompareDraftReport sees it as not newer until an autosave
        /// overwrites it. A null reportId falls back to DraftHelper.GetReportId. Failures are
        /// logged and swallowed, so GetReport still returns the content.
        /// </summary>
        public void updateDraftReport(string reportId, string categoryName, string reportName, byte[] reportData)
        {
            try
            {
                string userId = "-1";
                reportId = reportId ?? DraftHelper.GetReportId();

                // The published time is read before anything is written. A reportId that is not a
                // Guid throws here, and no draft is stored.
                var publishedTime = this.GetServerTime(reportId);

                ApiHelperResponse apiResponse = ServerApiHelper.GetValidatedUser(this.GetAuthorizationHeaderValue());
                if (apiResponse.IsSuccess)
                {
                    ValidatedUser validatedUser = apiResponse.Result as ValidatedUser;
                    userId = validatedUser.UserId;
                }

                // The draft keeps the published timestamp rather than the current time; that is
                // what keeps an unedited refresh from counting as newer.
                DraftHelper.WriteDraftReport(null, userId, reportId, reportName, publishedTime, reportData);
            }
            catch(Exception ex)
            {
                LogExtension.LogError("Failed to update the report to the Draft", ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
        }

        /// <summary>
        /// Method to get the report from the temp folder created by the service and sent it to the server processor which will in pass to the viewer class
        /// </summary>
        /// <param name="reportName"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        public override Stream GetDraftReport(string reportName, out string exception)
        {
            try
            {
                exception = string.Empty;
                string userId = "-1";

                // The draft is looked up by the same report id and user key that AutoDraftReport
                // and updateDraftReport write with.
                string reportId = DraftHelper.GetReportId();

                ApiHelperResponse apiResponse = ServerApiHelper.GetValidatedUser(this.GetAuthorizationHeaderValue());
                if (apiResponse.IsSuccess)
                {
                    ValidatedUser validatedUser = apiResponse.Result as ValidatedUser;
                    userId = validatedUser.UserId;
                }
                // Returns whatever stream DraftHelper produces for this user, report id and name.
                return DraftHelper.ReadDraftReport(null, userId, reportId, reportName);
            }
            catch (Exception ex)
            {
                // On failure the message is passed out and null is returned in place of a stream.
                exception = ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Create the report in the report server or update it when it already exists
        /// </summary>
        /// <param name="reportName">Name of the report</param>
        /// <param name="folderName">Folder name</param>
        /// <param name="reportdata">Content of the report</param>
        /// <param name="exception">Error to be displayed to the user</param>
        /// <returns>Return the report</returns>
        public override bool CreateReport(string reportName, string folderName, byte[] reportdata, out string exception)
        {
            // Keeps the caller's original report name. The id-based draft edit below sends this
            // value even after reportName has been replaced.
            string fileName = reportName;
            exception = null;
            string category = null;

            // Cleared first so Version reflects only the response of this save.
            this.Version = null;

            bool status;
            ApiHelperResponse apiResponse;

            // Category and name come from the Catagory and ReportName properties when both are
            // set.
            if (!string.IsNullOrEmpty(this.Catagory) && !string.IsNullOrEmpty(this.ReportName))
            {
                category = this.Catagory.TrimStart('/').TrimEnd('/').Trim();
                reportName = this.ReportName;
            }
            else if (string.IsNullOrEmpty(this.ReportName) && string.IsNullOrEmpty(folderName) && string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(reportName) && reportName.Trim().TrimStart('/').TrimEnd('/').Contains("/"))
            {
                string fileName1 = reportName.TrimStart('/').TrimEnd('/').Trim();
                category = fileName1.Substring(0, fileName1.LastIndexOf("/"));
                reportName = fileName1.Substring(fileName1.LastIndexOf("/") + 1);
            }
            else
            {
                if (folderName != null)
                {
                    category = folderName.TrimStart('/').TrimEnd('/').Trim();
                }

                // The remaining case needs a folder. A missing or all-slash folder name stops the
                // save with a message to the user.
                if (string.IsNullOrEmpty(category))
                {
                    exception = "Please select any category";
                    return false;
                }
            }

            // Existence by name and category decides between editing the stored report and saving
            // it as a new one.
            status = ServerApiHelper.IsItemExist(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category);
            apiResponse = null;
            if (status)
            {
                apiResponse = ServerApiHelper.EditReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category, reportdata, this.GetDataSourceMappingInfo(), this.GetDataSetMappingInfo(), this.IsPublicReport, this.Description);
            }
            else
            {
                if (this.IsDraft)
                {
                    Guid reportId, categoryId;
                    string newReportId = DraftHelper.GetReportId();

                    // Both the draft's report id and CategoryId must parse as Guids. Otherwise
                    // apiResponse stays null and the method reports "Failed to update the report."
                    if (Guid.TryParse(newReportId, out reportId) && Guid.TryParse(CategoryId, out categoryId))
                    {
                        apiResponse = ServerApiHelper.EditReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), categoryId, reportId, reportdata, fileName, category, this.GetDataSourceMappingInfo(), this.GetDataSetMappingInfo(), this.IsPublicReport, this.Description);
                    }
                }
                else
                {
                    // Plain creation for a name that does not exist and is not a draft.
                    apiResponse = ServerApiHelper.CreateReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category, reportdata, this.GetDataSourceMappingInfo(), this.GetDataSetMappingInfo(), this.IsPublicReport, this.Description);
                }               
            }

            if (apiResponse == null)
            {
                exception = "Failed to update the report.";
                return false;
            }

            if (!apiResponse.IsSuccess)
            {
                // Failures are turned into a user-facing message. The return value still comes
                // from IsSuccess below.
                exception = GetResponseStatus(apiResponse);
            }
            else
            {
                // The API result can be of different types, so each cast is tried. An
                // ApiItemResponse supplies the published item id.
                if ((apiResponse.Result as ApiItemResponse) is ApiItemResponse)
                {
                    ApiItemResponse item = apiResponse.Result as ApiItemResponse;

                    if (item != null)
                    {
                        this.PublishId = item.PublishedItemId.ToString();
                    }
                }

                // An ApiResponse supplies the saved version number, which GetReport passes on to
                // fetch that version.
                if ((apiResponse.Result as ApiResponse) is ApiResponse)
                {
                    ApiResponse item = apiResponse.Result as ApiResponse;
                    if (item != null)
                    {
                        this.Version = item.Version.ToString();
                    }
                }

                // The favorite flag is only ever set to true here. The result of this call is not
                // checked, so a failure there does not change the returned status.
                if (this.IsFavoriteReport)
                {
                    var v = ServerApiHelper.EditFavoriteItem(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category, this.IsFavoriteReport);
                }
            }
            // True only when the create or edit call itself succeeded.
            return apiResponse.IsSuccess;
        }

        /// <summary>
        /// The method helps to return appropriate error message to the user based upon the status code from the API helper
        /// </summary>
        /// <param name="apiResponse">contains status code and message from the API helper</param>
        /// <returns></returns>
        private string GetResponseStatus(ApiHelperResponse apiResponse)
        {
            // Starts from the API's own message, which survives for codes not listed below.
            string message = apiResponse.Message;
            
            switch (apiResponse.StatusCode)
            {
                case "409":                  
                    message = "Item name already exists.";
                    break;

                case "401":
                    message = "Access denied";
                    break;

                case "404":
                    message = "Item detail not found.";
                    break;

                case "417":
                    message = "Failed to update the report.";
                    break;

                // Appends the advice directly after the API message, with no separator added.
                case "2080":
                    message = apiResponse.Message + "Please enable the mark report as public option in ReportServer's settings to save report.";
                    break;

                default:
                    // Unlisted codes whose message mentions access denial get a clearer permission
                    // message.
                    if(apiResponse.Message.Contains("Access denied"))
                    {
                        message = "Access Denied, you don't have permission to add report to ReportServer.";                        
                    }
                    break;
            }

            return message;
        }

        /// <summary>
        /// Get the Report from the ReportService in the other web service with the help of ReportPath which has category name and report name
        /// </summary>
        /// <returns>return the report</returns>
        public override Stream GetReport()
        {
            ApiHelperResponse apiResponse;

            Guid reportId;
            bool lockAcquired, lockNotFound;
            bool isReportViewService = false;

            string reportName = null;
            string category = null;
            // A ReportPath that parses as a Guid is treated as a report id. The report is fetched
            // directly by id and Version, and the draft is later refreshed under that id.
            if (Guid.TryParse(this.ReportPath, out reportId))
            {
                isReportViewService = true;
                apiResponse = ServerApiHelper.GetReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportId, this.Version, out lockAcquired, out lockNotFound);
            }
            else
            {
                if (!string.IsNullOrEmpty(this.Catagory) && !string.IsNullOrEmpty(this.ReportName))
                {
                    category = this.Catagory.TrimStart('/').TrimEnd('/').Trim();
                    reportName = this.ReportName;
                }
                else
                {
                    // Path splitting matches CheckDraftReport: it splits at the first slash, so
                    // "/Sales/Q1" is category "Sales" and name "Q1".
                    string fileName = this.ReportPath.TrimStart('/').TrimEnd('/').Trim();
                    reportName = fileName.Substring(fileName.IndexOf("/") + 1).Trim();
                    category = fileName.Substring(0, fileName.IndexOf("/")).Trim();                   
                }
                // Name-based fetch of the report bytes, also bound to the current Version.
                apiResponse = ServerApiHelper.GetReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category, this.Version, out lockAcquired, out lockNotFound);
            }

            if (apiResponse.IsSuccess)
            {
                byte[] reportData = apiResponse.Result as byte[];
                this.IsPublicReport = this.IsPublicReport;
                this.IsFavoriteReport = this.IsFavoriteReport; 
                // The id route passes its own id for the draft. The path route passes null, so
                // updateDraftReport falls back to the id from the draft context.
                if (isReportViewService)
                {
                    updateDraftReport(reportId.ToString(), category, reportName, reportData);
                }
                else
                {
                    updateDraftReport(null, category, reportName, reportData);
                }

                // The draft update has run first, and any failure there is logged without blocking
                // this return.
                return new MemoryStream(reportData);
            }
            // A failed fetch returns null without passing on any message.
            return null;
        }

        /// <summary>
        /// Method helps to get the culture format for the current user who view report in report viewer
        /// </summary>
        /// <returns></returns>
        public string GetCulture()
        {
            // Asks the server settings endpoint for the culture with a GET request that has no
            // body.
            ApiHelperResponse apiResponse = ServerApiHelper.InvokeServerApiRequest(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), "system-settings/culture/get", null, RequestTypes.Get);
            var culture = apiResponse.Result.ToString();

            // The result arrives as a JSON string, so the quotes are stripped: "\"en-US\"" becomes
            // en-US.
            return culture.Replace("\"", "");
        }

        /// <summary>
        /// Save the report after the edit operation
        /// </summary>
        /// <param name="reportdata">Content of the report</param>
        /// <returns></returns>
        public override bool EditReport(byte[] reportdata)
        {
            ApiHelperResponse apiResponse;
            Guid reportId, categoryId;

            // When ReportPath and CategoryId are both Guids, the report is saved by id with empty
            // name and category strings. Otherwise it is saved by category and name.
            if (Guid.TryParse(this.ReportPath, out reportId) && Guid.TryParse(CategoryId, out categoryId))
            {
                apiResponse = ServerApiHelper.EditReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), categoryId, reportId, reportdata, string.Empty, string.Empty, this.GetDataSourceMappingInfo(), this.GetDataSetMappingInfo(), this.IsPublicReport);
            }
            else
            {
                string reportName = null;
                string category = null;

                if (!string.IsNullOrEmpty(this.Catagory) && !string.IsNullOrEmpty(this.ReportName))
                {
                    category = this.Catagory.TrimStart('/').TrimEnd('/').Trim();
                    reportName = this.ReportName;
                }
                else
                {
                    // Same first-slash split as GetReport, so a report opened by path is saved
                    // back to the same place.
                    string fileName = this.ReportPath.TrimStart('/').TrimEnd('/').Trim();
                    reportName = fileName.Substring(fileName.IndexOf("/") + 1).Trim();
                    category = fileName.Substring(0, fileName.IndexOf("/")).Trim();
                }
                apiResponse = ServerApiHelper.EditReport(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), reportName, category, reportdata, this.GetDataSourceMappingInfo(), this.GetDataSetMappingInfo(), this.IsPublicReport);
            }

            // Failures are only logged, with the mapped message. The caller just sees false.
            if (!apiResponse.IsSuccess)
            {
                string exceptionMessage = GetResponseStatus(apiResponse);
                LogExtension.LogError("Failed to Save Report data", new Exception(exceptionMessage), System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }

            return apiResponse.IsSuccess;
        }

        /// <summary>
        /// create item such as shared data source or shared dataset from the web service
        /// </summary>
        /// <param name="itemType">type of the report item</param>
        /// <param name="itemName">name of the report item</param>
        /// <param name="folderName">folder name of the report item</param>
        /// <param name="Overwrite">overwrite option</param>
        /// <param name="itemData">actual content of the report item</param>
        /// <param name="exception">error object</param>
        /// <returns></returns>
        public override bool CreateItem(ItemTypeEnum itemType, string itemName, string folderName, bool Overwrite, byte[] itemData, out string exception)
        {
            NetworkCredential credentials = this.ReportServerCredential as NetworkCredential;

            ApiHelperResponse apiResponse = null;


            // Overwrite chooses between updating an existing item and creating a new one. Only the
            // item name, its content and the data-source mapping are sent.
            if (Overwrite)
            {
                apiResponse = ServerApiHelper.EditDataSet(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), itemName, itemData, this.GetDataSourceMappingInfo(), null);
            }
            else
            {
                apiResponse = ServerApiHelper.CreateDataSet(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), itemName, itemData, this.GetDataSourceMappingInfo(), null);
            }

            if (apiResponse.IsSuccess)
            {
                exception = null;
            }
            else
            {
                // The raw API message is shown unless it mentions access denial, which gets a
                // permission message instead.
                exception = apiResponse.Message;

                if (apiResponse.Message.Contains("Access denied"))
                {
                    exception = "Access Denied, you don't have permission to add shared dataset to ReportServer.";
                }
            }

            return apiResponse.IsSuccess;
        }

        /// <summary>
        /// helps to get the datasource mapping information which is required to pass the datasource mapping to the service
        /// </summary>
        /// <returns></returns>
        private List<DataSourceMappingInfo> GetDataSourceMappingInfo()
        {
            // Returns null rather than an empty list when no mapping was assigned. Entries with
            // empty values are skipped.
            List<DataSourceMappingInfo> dataSourceMappingInfos = null;
            if (this.DataSourceMappingInfo != null)
            {
                dataSourceMappingInfos = new List<DataSourceMappingInfo>();
                foreach (KeyValuePair<string, string> kvPair in this.DataSourceMappingInfo)
                {
                        if (!string.IsNullOrEmpty(kvPair.Value))
                        {
                            // Each value is a path whose file name either is an id or is a name.
                            // "/Shared/Northwind.rds" maps by name "Northwind", while a file named
                            // by a Guid maps by DataSourceId.
                            string dataSourceName = Path.GetFileNameWithoutExtension(kvPair.Value);
                            Guid datasetId;
                            if (Guid.TryParse(dataSourceName, out datasetId))
                            {
                                dataSourceMappingInfos.Add(new DataSourceMappingInfo() { Name = kvPair.Key, DataSourceId = datasetId.ToString() });
                            }
                            else
                            {
                                dataSourceMappingInfos.Add(new DataSourceMappingInfo() { Name = kvPair.Key, DataSourceName = dataSourceName });
                            }

                        }

                }
            }

            return dataSourceMappingInfos;
        }

        /// <summary>
        /// helps to get the dataset mapping information which is required to pass the dataset mapping to the service
        /// </summary>
        /// <returns></returns>
        private List<DatasetMappingInfo> GetDataSetMappingInfo()
        {
            // Same rules as the data-source mapping: null when nothing is assigned, and empty
            // values skipped.
            List<DatasetMappingInfo> datasetMappingInfos = null;

            if (this.DataSetMappingInfo != null)
            {
                datasetMappingInfos = new List<DatasetMappingInfo>();

                foreach (KeyValuePair<string, string> kvPair in this.DataSetMappingInfo)
                {
                        if (!string.IsNullOrEmpty(kvPair.Value))
                        {
                            // A file name that parses as a Guid is sent as DataSetId; anything
                            // else is sent as DataSetName.
                            string datasetName = Path.GetFileNameWithoutExtension(kvPair.Value);
                            Guid datasetId;
                            if (Guid.TryParse(datasetName, out datasetId))
                            {
                                datasetMappingInfos.Add(new DatasetMappingInfo() { Name = kvPair.Key, DataSetId = datasetId.ToString() });
                            }
                            else
                            {
                                datasetMappingInfos.Add(new DatasetMappingInfo() { Name = kvPair.Key, DataSetName = datasetName });
                            }
                        }

                }
            }

            return datasetMappingInfos;
        }


        /// <summary>
        /// helps to return the file content of the item such as data source definitions
        /// </summary>
        /// <param name="itemName">name of the item to which item whose definition will be returned</param>
        /// <returns></returns>
        public override byte[] GetItemDefinition(string itemName)
        {
            // Fetches the raw file content of the named item. It returns null on failure or when
            // the result is not a byte array.
            ApiHelperResponse apiResponse = ServerApiHelper.GetFileContent(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), itemName);

            if (apiResponse.IsSuccess)
            {
                return apiResponse.Result as byte[];
            }
            
            return null;
        }

        #region Shared Datasource

        /// <summary>
        /// Fetches the referenced shared data sources with ServerApiHelper.AddXToken switched on
        /// for that one call and off again right after. Each returned file is deserialized into a
        /// DataSourceDefinition, and a non-empty stored password is decrypted with the helper's
        /// token cryptography. Returns null when the call fails or yields no result.
        /// </summary>
        internal override List<DataSourceDefinition> GetSharedDataSourceDefinitions(List<string> dataSource)
        {
            List<DataSourceDefinition> dataSourceDefinition = null;

            ServerApiHelper.AddXToken = true;

            ApiHelperResponse apiResponse = ServerApiHelper.GetSharedDataSources(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), dataSource);

            ServerApiHelper.AddXToken = false;

            if (apiResponse.IsSuccess)
            {

                ReportSerializer serializer = new ReportSerializer(); 

                if (apiResponse.Result != null)
                {
                    ReportSerializer dataSourceReportSerializer = new ReportSerializer();
                    dataSourceDefinition = new List<DataSourceDefinition>();

                    foreach (ItemResponse apiItemResponse in apiResponse.Result as List<ItemResponse>)
                    {
                        DataSourceDefinition sourceDefinition = dataSourceReportSerializer.GetSharedDataSourceDefinition(new MemoryStream(apiItemResponse.FileContent));

                        //To Decrypt Onprem data source connectionstring password
                        if (!string.IsNullOrEmpty(sourceDefinition.Password))
                            sourceDefinition.Password = ServerApiHelper.TokenCryptography.Decrypt(sourceDefinition.Password);

                        dataSourceDefinition.Add(sourceDefinition);
                    }
                }
            }
            return dataSourceDefinition;
        }
        #endregion


        #region SharedDataset

        /// <summary>
        /// Fetches the referenced shared datasets in one call and deserializes each returned file
        /// with ReportSerializer, keeping the API's order. Returns null when the call fails or
        /// yields no result.
        /// </summary>
        internal override List<SharedDataSet> GetSharedDataSetDefinitions(List<string> references)
        {
            List<SharedDataSet> sharedDataSets = null;

            ApiHelperResponse apiResponse = ServerApiHelper.GetSharedDataSets(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), references);

            if (apiResponse.IsSuccess)
            {
                
                ReportSerializer serializer = new ReportSerializer();
                
                if (apiResponse.Result != null)
                {
                    ReportSerializer dataSetReportSerializer = new ReportSerializer();
                    sharedDataSets = new List<SharedDataSet>();
                   
                    foreach (ItemResponse apiItemResponse in apiResponse.Result as List<ItemResponse>)
                    {
                        SharedDataSet sharedDataSet = dataSetReportSerializer.GetSharedDataSet(new MemoryStream(apiItemResponse.FileContent));
                        sharedDataSets.Add(sharedDataSet);
                    }
                }
            }
            return sharedDataSets;
        }

        #endregion

        /// <summary>
        /// Returns a Tuple of success and already-exists: (false, true) when the name is taken, and
        /// (true, false) after creation. A failed create or an exception returns null, with the
        /// message in exception.
        /// </summary>
        public override object CreateCategory(string categoryName, string description, out string exception)
        {
            exception = null;
            try
            {
                bool categoryExists = ServerApiHelper.IsCategoryExist(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), categoryName);
                if (categoryExists)
                {
                    return new Tuple<bool, bool>(false, true);
                }

                ApiHelperResponse categoryResponse = ServerApiHelper.CreateCategory(this.GetAuthorizationHeaderValue(), this.GetReportServerUrl(), categoryName, description);
                if (categoryResponse.IsSuccess)
                {
                    return new Tuple<bool, bool>(categoryResponse.IsSuccess, false);
                }
                else
                {
                    exception = GetResponseStatus(categoryResponse);
                    LogExtension.LogError("Failed to create category", new Exception(exception), System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                    return null;
                }
            }
            catch (Exception ex)
            {
                exception = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Non-empty input is encrypted with the helper's token cryptography. Null or empty input,
        /// or an encryption error, returns the input unchanged, and the error is logged.
        /// </summary>
        public override string EncryptString(string inputString, ItemTypeEnum itemType)
        {
            try
            {
                if (!string.IsNullOrEmpty(inputString))
                    return ServerApiHelper.TokenCryptography.DoEncryption(inputString);
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to encrypt data", ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return inputString;
        }

        /// <summary>
        /// Mirror of EncryptString: non-empty input is decrypted, and on failure the original text
        /// comes back after logging.
        /// </summary>
        public override string DecryptString(string inputString, ItemTypeEnum itemType)
        {
            try
            {
                if (!string.IsNullOrEmpty(inputString))
                    return ServerApiHelper.TokenCryptography.Decrypt(inputString);
            }
            catch (Exception ex)
            {
                LogExtension.LogError("Failed to decrypt data", ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return inputString;
        }

        #region Deserialize Logic

        /// <summary>
        /// Reads XML from the stream's current position and deserializes it into T with
        /// XmlSerializer.
        /// </summary>
        private T DeseralizeObj<T>(Stream str)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

            XmlReader reader = XmlReader.Create(str);
            return (T)xmlSerializer.Deserialize(reader);
        }

        /// <summary>
        /// Encodes the JSON text as UTF-8 and reads it into T with DataContractJsonSerializer.
        /// </summary>
        private T Deserialize<T>(string json)
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {

                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(T));
                return (T)ser.ReadObject(stream);
            }
        }
        /// <summary>
        /// convert byte array to stream
        /// </summary>
        /// <param name="_fileContent">content of the designed report</param>
        /// <returns>returns stream with the report content</returns>
        private Stream GetFileToStream(byte[] _fileContent)
        {
            // Copies the bytes into a new growable stream.
            MemoryStream _mStream = new MemoryStream();
            _mStream.Write(_fileContent, 0, _fileContent.Length);
            // Rewinds to the start. After Write the position sits at the end, and a reader would
            // otherwise get no content.
            _mStream.Seek(0, SeekOrigin.Begin);

            return _mStream;
        }

        #endregion
    }
}
