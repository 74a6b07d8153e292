/*
 * Defines a pluggable source of localized text, links and error details, and builds error records
 * for report processing failures. A built-in table maps internal error names to a code, a message
 * template and a detail template. GetErrorInformation copies one entry and rewrites the code's
 * prefix with ErrorCodeKey. When a concrete provider has been assigned to the static Provider
 * property, that provider can override the message and detail by code before the caller's
 * arguments fill the placeholders. Only GetText and GetDetail are consulted here, and the static
 * provider and table are shared by every caller in the process.
 */
using System;
using System.Collections.Generic;

namespace BoldReports.Web
{
    /// <summary>
    /// Represents the abstract class used to maintain resource provider
    /// </summary>
    public abstract partial class ResourceProvider
    {
        /// <summary>
        /// Returns the text that is associated with key value
        /// </summary>
        /// <param name="key">The unique key to get the value</param>
        /// <returns>A text</returns>
        public abstract string GetText(string key);
        /// <summary>
        /// Returns the link that is associated with key value
        /// </summary>
        /// <param name="key">The unique key to get the value</param>
        /// <returns>A url</returns>
        public abstract string GetLink(string key);
        /// <summary>
        /// Returns the detail for an error code
        /// </summary>
        /// <param name="errorCode">The unique key to get the value</param>
        /// <returns>A detail string</returns>
        public abstract string GetDetail(string errorCode);
        /// <summary>
        /// Prefix substituted for the "RE" in each table code, so RE0002 becomes rs0002; provider
        /// implementations are queried with codes in this rewritten form. Because the field is
        /// static and writable, changing it affects every later call.
        /// </summary>
        internal static string ErrorCodeKey = "rs";

        /// <summary>
        /// Gets or sets the ResourceProvider used to get value for a key
        /// </summary>
        public static ResourceProvider Provider
        {
            get
            {
                return provider;
            }
            // Assigning null makes GetErrorInformation use only the built-in templates; assigning
            // a provider changes the output of all subsequent calls in the process.
            set
            {
                provider = value;
            }
        }
        /// <summary>
        /// Backing store for Provider; it stays null until a caller assigns a provider.
        /// </summary>
        private static ResourceProvider provider;

        /// <summary>
        /// Keyed by the internal error name that is passed as the first argument to
        /// GetErrorInformation. Message and Detail are composite format templates: {0} to {4}
        /// receive the caller's second through sixth arguments. For example, the RE0002 detail uses
        /// {3} and therefore reads the fifth argument. Codes are grouped by hundreds (00xx, 01xx,
        /// 02xx, 03xx). GetErrorInformation reads these entries but does not modify them.
        /// </summary>
        internal static Dictionary<string, ErrorInformation> ProcessingErrors = new Dictionary<string, ErrorInformation>
        {
            {"RSInvalidRequest", new ErrorInformation {Code="RE0001", Message="Invalid request", Detail="An invalid request or an unmatched parameter has been identified."} },
            {"RSReportNotFoundError", new ErrorInformation {Code="RE0002", Message ="Report \"{0}\" not found at the location \"{1}\"", Detail="Failed to find the specified report at the specified location on the {3}." } },
            {"RSFatalInternalError", new ErrorInformation {Code="RE0003", Message="Internal error occurred while rendering the document." , Detail= "An internal error occurred in the report viewer, contact your administrator for more information." } },
            {"RSProcessingAborted", new ErrorInformation {Code="RE0004", Message="Processing aborted while rendering the document." , Detail= "An error occurred when rendering the document, contact your administrator for more information." } },
            {"RSFileNotFound", new ErrorInformation {Code="RE0005", Message="The underlying report file \"{0}\" for viewing the report not found. Either file was moved or upgraded.", Detail= "Failed to find the requested file at the specified location." } },
            {"RSFailedLogin", new ErrorInformation {Code="RE0006", Message="Failed to login into Data source \"{0}\". The error message obtained is \"{1}\".", Detail= "An error occurred while connecting into the data source." } },
            {"RSErrorLocatingReport", new ErrorInformation {Code="RE0007", Message="An error occurred while locating the report" , Detail= "Unable to locate the report file from the current location." } },
            {"RSDataSourceNotFound", new ErrorInformation {Code="RE0008", Message="Failed to locate the data source \"{0}\".", Detail= "Unable to locate the data source file from the current location."} },
            {"RSDataSourceConnectionError", new ErrorInformation {Code="RE0009", Message=" Data source \"{0}\" has an invalid connection \"{1}\" to access the underlying report.", Detail= "An error occurred while connecting into the data source."} },
            {"RSPropertyValueConversionError", new ErrorInformation {Code="RE0010", Message="Class \"{0}\" on \"{1}\" has an invalid value \"{2}\" for the property \"{3}\", specified in the report.", Detail= "An invalid value specified to convert the property value."}},
            {"RSPropertyComponentNotFound", new ErrorInformation {Code="RE0011", Message="Cannot find the component \"{0}\" of class \"{1}\", specified in the report.", Detail= "Cannot find the specified component."}},
            {"RSInvalidParameterType", new ErrorInformation {Code="RE0012", Message="Report parameter \"{0}\" has an unsupported type.", Detail= "Report parameters has an unsupported type."}},
            {"RSInvalidParameterValues", new ErrorInformation {Code="RE0013", Message="The supplied values for the report parameters are not valid.", Detail= "The supplied values for the report parameters are not valid."}},
            {"RSInvalidEmbeddedReportType", new ErrorInformation {Code="RE0014", Message="The Embedded report type of \"{0}\" report is not supported.", Detail= "The Embedded report type is not supported.."}},
            {"RSTableNotFound", new ErrorInformation {Code="RE0015", Message="Cannot find the Table \"{0}\" of sub dataset \"{1}\", specified in the report.", Detail= "Cannot find the specified table."}},
            {"RSDataModelNameRequired", new ErrorInformation {Code="RE0016", Message="The Data Model must be to specified to view the report.", Detail= "The data Source must be to specified to view the report."}},
            {"RSDatasourceRequiredSubmodel", new ErrorInformation {Code="RE0017", Message="The report contains subdatasets but no submodel name is specified.", Detail= "The report contains subdatasets but no submodel name is specified."}},
            {"RSDrillTableNotFound", new ErrorInformation {Code="RE0018", Message="Cannot find the Table \"{0}\" that is specified to drill in to main report.", Detail= "Table to drill in is not found."}},
            {"RSNoRendereablePages", new ErrorInformation {Code="RE0019", Message="The selected pages are not in the range of existing page count.", Detail= "The given page number is not in range of existance of pages in the report."}},
            {"RSSecurityAccessDenied", new ErrorInformation {Code="RE0020", Message="Access denied for the document.", Detail= "Invalid document or wrong password has been specified."}},
            {"RSErrorPerformingOperation", new ErrorInformation {Code="RE0021", Message="An error occurred while performing the operation. \"{0}\".", Detail= "Error occurs while handling report variables or page settings or restoring the report."}},
            {"RSErrorClearingPage", new ErrorInformation {Code="RE0022", Message="The first page is active. Cannot clear the active page, when number of pages to view is one. Please navigate to the next page and clear this page.", Detail="The property value of this document is invalid and may have to be changed appropriately."}},
            {"RSMultipleReportServerNotSupported", new ErrorInformation {Code="RE0023", Message="Multiple report servers are not supported.", Detail="Multiple report servers are not supported."}},

            {"RSErrorExportingReport", new ErrorInformation {Code="RE0102", Message="An error occurred while exporting the report.", Detail="The error occurred due to invalid values or invalid properties for the export."}},
            {"RSAdHocExportNotSupported", new ErrorInformation {Code="RE0103", Message="Exporting '{0}' format  is not supported for adhoc reports undergoing execution.", Detail="The error occurred due to invalid values or invalid properties for the export."}},
            {"RSPowerPointPreviewError", new ErrorInformation {Code="RE0104", Message="An error occurred while retrieving the Powerpoint file.", Detail="The error occurred due to invalid values or invalid properties for the export."}},
            {"RSExportToolbarItemFailed", new ErrorInformation {Code="RE0105", Message="Export functionality is disabled in the report toolbar.", Detail="The Export functionality cannot be performed. Because it is disabled in the report viewer toolbar. to solve this issue enable the export in toolbar."}},


            {"RSErrorExportingPage", new ErrorInformation {Code="RE0201", Message="Internal error occurred while generating the document.", Detail= "An internal error occurred in the report viewer, contact your administrator for more information."}},
            {"RSProcessingExceeded", new ErrorInformation {Code="RE0202", Message="The report processing time exceeded the maximum processing time allowed.", Detail= "Rendering the document took more time than to render a document."}},
            {"RSExportingExceeded", new ErrorInformation {Code="RE0203", Message="Export time allowed is exceeded, while exporting the document.", Detail= "Exporting the document took more time than to export a document."}},
            {"RSDocMapNotFound", new ErrorInformation {Code="RE0204", Message="A bookmark navigation ID was not found.", Detail= "The Bookmark identity was not found."}},
            {"RSBookmarkIdNotFound", new ErrorInformation {Code="RE0205", Message="Bookmark navigation ID not found.", Detail= "The Bookmark identity was not found."}},
            {"RSImageIdNotFound", new ErrorInformation {Code="RE0206", Message="Streaming ID is not found.", Detail= "The streaming identity was not found while retreiving the stream."}},
            {"RSActionNotSupported", new ErrorInformation {Code="RE0207", Message="The Export to HTML and RPL actions are not supported in BIDS.", Detail= "Visual Studio is not supported for exporting to HTML or RPL actions. Therfore it throws the error."}},
            {"RSSpecialCharLinkNotSupported", new ErrorInformation {Code="RE0208", Message="Non English characters are not supported for the Export actions.", Detail= "Exporting the document from ESRI Report to any other supported reporting types are not performed,because the document contains not supported characters."}},

            {"RSAsyncExportNotSupported", new ErrorInformation {Code="RE0301", Message="The asynchronous operation is not supported for page wise rendering. Remove ‘Off’ in the ShowPageNumbers flag.", Detail= "When performing the asynchronous operation for PDF, the rectangle width is larger than the page width."}},
            {"RSAsyncRenderingBlocked", new ErrorInformation {Code="RE0302", Message="The asynchronous operation is not supported for page wise rendering. Set the ShowPageNumbers flag (PageNumberFractionType.On).", Detail= "When performing the asynchronous operation for PDF, the rectangle width is larger than the page width."}},
            {"RSPrintSetupNotCompleted", new ErrorInformation {Code="RE0303", Message="The print operation is not supported for page wise rendering with 'AsyncProcessing' equal to 'true' mode", Detail= "The report contains pages that cannot be printed together in a row, because the table associated with header contains localized functions."}},
            {"RSExportTypesNotConfigured", new ErrorInformation {Code="RE0304", Message="No rendering extensions are configured for exporting the report documents.", Detail= "Exporting the document to any formats are not performed based on the configuration."}},
            {"RSIncrementalStateBlocked", new ErrorInformation {Code="RE0305", Message="The multithread feature is disabled by user configuration.", Detail= "Exporting the document to any formats are not performed based on the configuration."}},
        };

        /// <summary>
        /// Builds a formatted error for the name in args[0]. The array must hold at least six
        /// elements, because args[1] through args[5] are always read; fewer throws
        /// IndexOutOfRangeException. An unknown name throws KeyNotFoundException from the table
        /// lookup. Unused slots may be null, which String.Format renders as empty text.
        /// </summary>
        internal static ErrorInformation GetErrorInformation(params String[] args)
        {
            // A fresh instance is filled instead of returning the table entry, so the formatting
            // below never overwrites the shared templates.
            ErrorInformation errorInformation = new ErrorInformation();
            // The same key is looked up once for each of the three fields; all three values come
            // from the single entry for args[0].
            errorInformation.Code = ProcessingErrors[args[0]].Code;
            errorInformation.Message = ProcessingErrors[args[0]].Message;
            errorInformation.Detail = ProcessingErrors[args[0]].Detail;
            // With the default key, RE0006 becomes rs0006; this rewritten code is what the
            // provider receives and what the caller gets back.
            errorInformation.Code = errorInformation.Code.Replace("RE", ResourceProvider.ErrorCodeKey);

            // Provider branch: the provider's strings take priority, with the built-in templates
            // as fallback.
            if (Provider != null) 
            {
                // The provider is asked by code rather than by error name, so its overrides must
                // be keyed like rs0006, not RSFailedLogin.
                String message = Provider.GetText(errorInformation.Code);
                String detail = Provider.GetDetail(errorInformation.Code);
                // A null or empty result from the provider falls back to the built-in template, so
                // a provider may override only some codes, or only one of the two strings for a
                // code.
                if (String.IsNullOrEmpty(message))
                {
                    message = errorInformation.Message;
                }
                if (String.IsNullOrEmpty(detail))
                {
                    detail = errorInformation.Detail;
                }
                // Provider text is formatted with the same argument positions as the built-in
                // templates, so an override must use {0} to {4} in the same sense. An unmatched
                // brace or an index above 4 makes String.Format throw FormatException. Example:
                // RSFailedLogin with args[1]="Sales" and args[2]="timeout" yields: Failed to login
                // into Data source "Sales". The error message obtained is "timeout".
                message = String.Format(message, args[1], args[2], args[3], args[4], args[5]);
                detail = String.Format(detail, args[1], args[2], args[3], args[4], args[5]);
                // Results are written back only after both strings are formatted, so a
                // FormatException leaves no partly updated object to be returned.
                errorInformation.Message = message;
                errorInformation.Detail = detail;
            }
            else if (errorInformation!=null)
            {
                // Without a provider, the built-in templates are filled directly from args[1]
                // through args[5]. Templates with fewer placeholders simply ignore the extra
                // arguments; for example, RSInvalidRequest contains none and passes through
                // unchanged.
                errorInformation.Message= String.Format(errorInformation.Message, args[1], args[2], args[3], args[4], args[5]);
                errorInformation.Detail= String.Format(errorInformation.Detail, args[1], args[2], args[3], args[4], args[5]);
            }
            // The returned object carries the code after prefix substitution together with the
            // fully formatted message and detail.
            return errorInformation;
        }
    }
}
