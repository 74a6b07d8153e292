/*
 * Builds a per-request settings model for a report designer endpoint, passes requests to an
 * internal helper for processing, and serves stored report images as HTTP responses.
 * GetDesignerModel is the shared step used by ProcessDesigner and GetImage. It fills
 * DesignHelperSettings from the controller's own settings when the controller implements
 * IReportHelperSettings, and otherwise from the static ReportingServer and ReportServer
 * properties. GetImage then overrides the token with the request key, reads the item through
 * ReportUtil, and returns SVG bytes as they are and other images re-encoded as PNG.
 */
namespace BoldReports.Web.ReportDesigner
{
    using global::System;
    using System.IO;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Web;
    using System.Net.Http;
    using System.Net;
    using System.Net.Http.Headers;
    using BoldReports.Web.ReportDesigner.Internal;
    using BoldReports.Web.ReportDesigner.Internal.Util;
    using System.Drawing.Imaging;
    using System.Drawing;
    using static BoldReports.Base.Utils.ReportUtil;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Provides API to facilitate a rendering of Report Designer from an external application.
    /// </summary>
    public static class ReportDesignerHelper
    {
        #region Public Methods

        /// <summary>
        /// Gets or sets the current report server that supports creating <see cref="BoldReports.ServerProcessor.ReportingServer"/>.
        /// </summary>
        /// 
        public static BoldReports.ServerProcessor.ReportingServer ReportingServer { get; set; }

        /// <summary>
        /// Gets or sets the current report server that supports creating <see cref="Syncfusion.Reports.EJ.Server.ReportServer"/>.
        /// </summary>
        internal static Syncfusion.Reports.EJ.Server.ReportServer ReportServer { get; set; }

        internal static BoldLicense License { get; set; }

        /// <summary>
        /// Handles the processing of Report Designer model(viewmodel) and exceptions.
        /// </summary>
        /// <param name="jsonArray">A parameter dictionary from the Report Designer.</param>
        /// <param name="designer">A Report Designer end-point controller.</param>
        /// <param name="httpPostedFile">Uploaded file in HttpPostedFile format.</param>
        /// <returns>The processed data from the Report Designer server like image upload.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1305:FieldNamesMustNotUseHungarianNotation", Justification = "Reviewed.")]
        public static object ProcessDesigner(Dictionary<string, object> jsonArray, IReportDesignerController designer, HttpPostedFile httpPostedFile = null)
        {
            // All three inputs are set on the helper before ProcessDesigner is called, because
            // that call takes only the settings model as its argument.
            ReportDesignerInternalHelper designerPageHelper = new ReportDesignerInternalHelper();
            designerPageHelper.DesignerApiController = designer;
            designerPageHelper.JsonArray = jsonArray;
            designerPageHelper.HttpPostedFileInstance = httpPostedFile;
            object data = designerPageHelper.ProcessDesigner(GetDesignerModel(designer));
            // If ProcessDesigner throws, this line is not reached and the exception propagates to
            // the caller.
            designerPageHelper.Dispose();
            return data;
        }

        /// <summary>
        /// Gets a data model a Report Designer.
        /// </summary>
        /// <param name="designerInstance">An api controller instance.</param>
        /// <returns>A data model of Report Designer.</returns>
        internal static DesignHelperSettings GetDesignerModel(IReportDesignerController designerInstance)
        {
            DesignHelperSettings designerModel = new DesignHelperSettings();
            designerModel.Designer = designerInstance;

            // Controller-supplied settings take precedence. When the controller implements the
            // interface, the static ReportingServer and ReportServer are not consulted at all,
            // even if the controller leaves its own servers null.
            if (designerInstance is IReportHelperSettings)
            {
                // A fresh ReportHelperSettings is handed to the controller to fill, and only the
                // five properties copied below carry over into the model.
                ReportHelperSettings helperSettings = new ReportHelperSettings();
                (designerInstance as IReportHelperSettings).InitializeSettings(helperSettings);
                designerModel.ReportingServer = helperSettings.ReportingServer;
                designerModel.ReportServer = helperSettings.ReportServer;
                designerModel.DesignerToken = helperSettings.DesignerToken;
                designerModel.ApplicationData = helperSettings.ApplicationData;
                designerModel.FirewallSettings = helperSettings.FirewallSettings;
            }
            else
            {
                // Without the interface only the two servers are set, so DesignerToken,
                // ApplicationData and FirewallSettings stay null.
                designerModel.ReportingServer = ReportingServer;
                designerModel.ReportServer = ReportServer;
            }

            return designerModel;
        }

        /// <summary>
        /// Gets the encoded code to refer a common report.
        /// </summary>
        /// <returns>A encoded code diaplaying the usage of report.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:Use properties where appropriate")]
        public static string GetEncodedCode()
        {
            // This uses the same create, use and dispose sequence as ProcessDesigner, but no
            // controller, request data or file is assigned to the helper.
            ReportDesignerInternalHelper helper = new ReportDesignerInternalHelper();
            string encodedCode = helper.GetEncodedCode();
            helper.Dispose();
            return encodedCode;
        }

        public static bool LogError(IReportLogger logger, string message, Exception exception, MethodBase methodType, ErrorType errorType)
        {
            // Returns false without logging when no logger is supplied, so callers can tell
            // whether logging was attempted. Otherwise it delegates to ReportUtil.LogError and
            // returns true.
            if (logger == null)
                return false;
            ReportUtil.LogError(logger, message, exception, methodType, errorType);
            return true;
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <param name="key">A token key.</param>
        /// <param name="image">A report item image.</param>
        /// <param name="controller">A Report Designer end-point controller.</param>
        /// <returns>The image file path.</returns>
        public static object GetImage(string key, string image, IReportDesignerController controller)
        {
            // The same response object is returned on every path: 415 for a rejected file type,
            // 200 with content on success, and 404 when reading or decoding fails.
            HttpResponseMessage response = new HttpResponseMessage();
            DesignHelperSettings designerModel = ReportDesignerHelper.GetDesignerModel(controller);
            try{
                // The caller's key replaces any token from the controller settings.
                // DesignerSettings only loads from the cache when this token is non-empty.
                designerModel.DesignerToken = key;
                string error = string.Empty;
                // The type check runs before any read and returns 415 directly, so a rejected file
                // type is not logged.
                if (!ReportUtil.HasValidFileType(image, "image"))
                {
                    response.StatusCode = HttpStatusCode.UnsupportedMediaType;
                    return response;
                }

                // The using statement covers the whole if/else, so the stream is disposed after
                // either branch. A null stream becomes an exception carrying GetItemData's error
                // text, or a default message when that text is empty.
                using (Stream stream = ReportUtil.GetItemData(designerModel, image, out error))
                if (stream != null)
                {
                    // The extension is taken without its leading dot, so "logo.SVG" gives "SVG",
                    // which the lowercase comparison below still matches.
                    string extension = Path.GetExtension(image) != null ? Path.GetExtension(image).Substring(1) : null;
                    MemoryStream ms = new MemoryStream();
                    if (extension != null && extension.ToLower() == "svg")
                    {
                        // System.Drawing cannot decode SVG, so its bytes are copied unchanged and
                        // labelled image/svg+xml.
                        stream.CopyTo(ms);
                        response.Content = new ByteArrayContent(ms.ToArray());
                        response.Content.Headers.ContentType = new MediaTypeHeaderValue("image/svg+xml");
                    }
                    else
                    {
                        // Other formats are decoded, redrawn into a new Bitmap and saved as PNG,
                        // so this branch always sends PNG bytes and sets no Content-Type header.
                        using (System.Drawing.Image source = System.Drawing.Image.FromStream(stream))
                        using (System.Drawing.Image png = new Bitmap(source))
                            png.Save(ms, ImageFormat.Png);
                        response.Content = new ByteArrayContent(ms.ToArray());
                    }
                    response.StatusCode = System.Net.HttpStatusCode.OK;
                    ms.Close();
                    ms.Dispose();
                }
                else
                    throw new Exception(string.IsNullOrEmpty(error) ? "File not found from the specified path" : error);            
            }
            catch (Exception ex)
            {
                // Any failure to find, read or decode the image is answered with 404. The Logger
                // is null unless the controller itself implements IReportLogger.
                ReportUtil.LogError(designerModel.Logger, "Failed to get image", ex, System.Reflection.MethodBase.GetCurrentMethod(), ErrorType.Error);
                response.StatusCode = HttpStatusCode.NotFound;
            }
            return response;
        }       
        #endregion
    }
    #region Class

    public class ItemInfo
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
        public byte[] Data { get; set; }
        public HttpPostedFile PostedFile { get; set; }
    }
    public class ResourceInfo
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
    
    /// <summary>
    /// Return the essential details.
    /// </summary>
    internal class DesignHelperSettings
    {
        /// <summary>
        /// Backing field kept for the lifetime of this settings object. It stays null until a load
        /// from the cache returns a value or a valid assignment is made.
        /// </summary>
        private DesignerSettings designerSettings;
        #region Properties

        internal IReportDesignerController Designer { get; set; }

        internal BoldReports.ServerProcessor.ReportingServer ReportingServer { get; set; }

        internal Syncfusion.Reports.EJ.Server.ReportServer ReportServer { get; set; }

        internal Dictionary<string, FirewallSettings> FirewallSettings { get; set; }

        internal string DesignerToken { get; set; }

        internal IReportLogger Logger { 
            get{
                // The logger is derived from Designer on each access rather than stored, so it
                // reflects the current controller.
                if (Designer!=null&&Designer is IReportLogger)
                    return Designer as IReportLogger;
                return null;
            }        
        }
        internal object ApplicationData { get; set; }
        #endregion

        internal DesignerSettings DesignerSettings
        {
            get
            {
                // The cache is read at most once per instance while it returns a value, and only
                // when a token exists. Without a token, the getter returns the field unchanged. If
                // the cache returns null, the next access tries again.
                if (designerSettings == null && !string.IsNullOrEmpty(DesignerToken) && DesignerToken.Length > 0)
                {
                    designerSettings = new Web.ReportDesigner.Internal.CacheSettingHelper(this).GetData<DesignerSettings>();
                }
                return designerSettings;
            }
            set
            {
                // The setter writes to the cache before updating the field. Null values, an equal
                // object and a missing token are all ignored, so without a token an assignment
                // leaves the property unchanged.
                if (value != null && !object.Equals(designerSettings, value) && !string.IsNullOrEmpty(DesignerToken) && DesignerToken.Length > 0)
                {
                    new Web.ReportDesigner.Internal.CacheSettingHelper(this).SetData<DesignerSettings>(value);
                    designerSettings = value;
                }
            }
        }
    }
    #endregion
}
