/*
 * Prefixes used when the object model writes namespace declarations and report designer ("rd")
 * elements.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Prefixes of the report designer namespace and of namespace declarations.
    /// </summary>
    internal static class DesignerConstants
    {
        /// <summary>
        /// Prefix of the report designer namespace http://schemas.microsoft.com/SQLServer/reporting/reportdesigner.
        /// </summary>
        internal const string RdPrefix = "rd";

        /// <summary>
        /// Prefix under which namespace declarations are written as attributes.
        /// </summary>
        internal const string XmlNamespacePrefix = "xmlns";

        /// <summary>
        /// The report designer namespace.
        /// </summary>
        internal const string RdNamespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner";
    }
}
