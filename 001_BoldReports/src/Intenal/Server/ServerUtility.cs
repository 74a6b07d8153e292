/*
 * Helpers shared by the SSRS report-server classes: item and credential types read from the
 * server's own names, the SOAP endpoint of each service version and the authority used to log on.
 */
using System;
using Syncfusion.Reports.EJ.Server;
using CredentialRetrievalEnum = BoldReports.RDL.DOM.Server.CredentialRetrievalEnum;

namespace BoldReports.Intenal.Server
{
    /// <summary>
    /// Provides conversions and addresses used when talking to a report server.
    /// </summary>
    internal static class ServerUtility
    {
        /// <summary>
        /// Gets the item type named by the report server (case is ignored).
        /// </summary>
        /// <param name="itemType">The type name, e.g. Report, Folder, DataSource or Dataset.</param>
        /// <returns>The item type; Unknown for a name the designer does not use.</returns>
        internal static ItemTypeEnum GetItemTypeEnum(string itemType)
        {
            ItemTypeEnum type;
            if (!string.IsNullOrEmpty(itemType) && Enum.TryParse(itemType, true, out type))
            {
                return type;
            }

            return ItemTypeEnum.Unknown;
        }

        /// <summary>
        /// Gets the credential retrieval mode named by the report server (case is ignored).
        /// </summary>
        /// <param name="credentialRetrieval">The mode name: Prompt, Store, Integrated or None.</param>
        /// <returns>The credential retrieval mode; None for an unknown name.</returns>
        internal static CredentialRetrievalEnum GetCredential(string credentialRetrieval)
        {
            CredentialRetrievalEnum credential;
            if (!string.IsNullOrEmpty(credentialRetrieval) && Enum.TryParse(credentialRetrieval, true, out credential))
            {
                return credential;
            }

            return CredentialRetrievalEnum.None;
        }

        /// <summary>
        /// Gets the SOAP endpoint of a report service version on the report server.
        /// </summary>
        /// <param name="reportServerUrl">The report server URL, or the URL of one of its .asmx endpoints.</param>
        /// <param name="version">The service version: 2005, 2006 (SharePoint integrated mode) or 2010.</param>
        /// <returns>The endpoint URL.</returns>
        internal static string GetServiceUrl(string reportServerUrl, string version)
        {
            if (string.IsNullOrEmpty(reportServerUrl))
            {
                return reportServerUrl;
            }

            string serverUrl = reportServerUrl.TrimEnd('/');
            if (serverUrl.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
            {
                serverUrl = serverUrl.Substring(0, serverUrl.LastIndexOf('/'));
            }

            if (version == "2006")
            {
                return serverUrl + "/_vti_bin/ReportServer/ReportService2006.asmx";
            }

            return serverUrl + "/ReportService" + version + ".asmx";
        }

        /// <summary>
        /// Gets the authority (host and port) of the report server, used when logging on with forms credentials.
        /// </summary>
        /// <param name="reportServerUrl">The report server URL.</param>
        /// <returns>The authority, or null when the URL is not absolute.</returns>
        internal static string GetAuthortiy(string reportServerUrl)
        {
            Uri uri;
            if (!string.IsNullOrEmpty(reportServerUrl) && Uri.TryCreate(reportServerUrl, UriKind.Absolute, out uri))
            {
                return uri.Authority;
            }

            return null;
        }
    }
}
