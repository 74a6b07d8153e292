/*
 * Element names of shared dataset (.rsd) and shared data source (.rds) documents. Names in the
 * report designer namespace carry the "rd:" prefix, the form the reader reports for them. The
 * WidthSensitvity constant keeps the spelling of the property it serves; its value is the
 * schema's WidthSensitivity.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Names of shared dataset and shared data source elements.
    /// </summary>
    internal static class ReportElementConstants
    {
        /// <summary>
        /// Constants run in order of their C# names, not of where the elements sit in a document,
        /// so a new name goes in at its alphabetical place; this is the first of four Sensitivity
        /// names, with CaseSensitivity, KanatypeSensitivity and WidthSensitvity spread apart by
        /// that order.
        /// </summary>
        internal const string AccentSensitivity = "AccentSensitivity";
        internal const string CaseSensitivity = "CaseSensitivity";
        internal const string Collation = "Collation";
        internal const string CommandText = "CommandText";
        internal const string CommandType = "CommandType";
        internal const string ConnectString = "ConnectString";
        internal const string CredentialRetrieval = "CredentialRetrieval";
        internal const string CustomProperties = "CustomProperties";
        internal const string DataSet = "DataSet";
        /// <summary>
        /// DataSetParameter and DataSetParameters differ only by a final s, so using one in place
        /// of the other still compiles but names a different element.
        /// </summary>
        internal const string DataSetParameter = "DataSetParameter";
        internal const string DataSetParameters = "DataSetParameters";
        internal const string DataSourceDefinition = "DataSourceDefinition";
        internal const string DataSourceReference = "DataSourceReference";
        internal const string DefaultValue = "DefaultValue";
        internal const string Enabled = "Enabled";
        /// <summary>
        /// Each Specified name is the name it pairs with plus the suffix Specified:
        /// EnabledSpecified with Enabled, ImpersonateUserSpecified with ImpersonateUser.
        /// </summary>
        internal const string EnabledSpecified = "EnabledSpecified";
        internal const string Extension = "Extension";
        internal const string Fields = "Fields";
        internal const string Filters = "Filters";
        internal const string Guid = "Guid";
        internal const string ImpersonateUser = "ImpersonateUser";
        internal const string ImpersonateUserSpecified = "ImpersonateUserSpecified";
        internal const string InterpretSubtotalsAsDetails = "InterpretSubtotalsAsDetails";
        internal const string KanatypeSensitivity = "KanatypeSensitivity";
        internal const string Name = "Name";
        internal const string Nullable = "Nullable";
        internal const string OmitFromQuery = "OmitFromQuery";
        internal const string OriginalConnectStringExpressionBased = "OriginalConnectStringExpressionBased";
        internal const string Password = "Password";
        internal const string Prompt = "Prompt";
        internal const string Query = "Query";
        /// <summary>
        /// Both this bare name and RdQueryDesignerState exist, and the two strings differ by the
        /// rd: prefix, so an ordinal comparison never finds one equal to the other.
        /// </summary>
        internal const string QueryDesignerState = "QueryDesignerState";
        /// <summary>
        /// Only the three Rd constants carry a prefix; every other value here is a bare local name.
        /// </summary>
        internal const string RdEmbeddedData = "rd:EmbeddedData";
        internal const string RdQueryDesignerState = "rd:QueryDesignerState";
        internal const string RdSSHConnectionSettings = "rd:SSHConnectionSettings";
        internal const string ReadOnly = "ReadOnly";
        internal const string ReportServerUrl = "ReportServerUrl";
        internal const string SharedDataSet = "SharedDataSet";
        internal const string Timeout = "Timeout";
        /// <summary>
        /// UseOriginalConnectString and OriginalConnectStringExpressionBased are separate names
        /// from ConnectString, each with its own constant.
        /// </summary>
        internal const string UseOriginalConnectString = "UseOriginalConnectString";
        internal const string UserName = "UserName";
        internal const string WidthSensitvity = "WidthSensitivity";
        internal const string WindowsCredentials = "WindowsCredentials";
    }
}
