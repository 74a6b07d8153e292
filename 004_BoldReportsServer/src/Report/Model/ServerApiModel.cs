/*
 * Enumerations for the report server model: how server credentials are obtained, the kinds of
 * stored items with fixed numeric codes and readable descriptions, and an internal set of request
 * kinds named after HTTP verbs.
 */
using BoldReports.Web.ReportViewer;
#region Namespaces

using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

#endregion Namespaces

namespace BoldReports.Server.Report.Model
{
    /// <summary>
    /// Members take the implicit values 0 to 3 in declaration order, so Prompt is the default value
    /// and reordering members changes their numbers.
    /// </summary>
    public enum ServerCredentialRetrievalEnum { Prompt, Store, Integrated, None }

    /// <summary>
    /// Serialized payloads identify this enum by the data contract name and namespace and identify
    /// each member by its EnumMember name. Renaming either stops older payloads from matching. The
    /// numeric codes 1 to 7 are explicit, so reordering the members does not change them.
    /// </summary>
    [DataContract(Name = "Data5", Namespace = "http://schemas.datacontract.org/2004/07/Syncfusion.Server.Base.DataClasses")]
    public enum ItemType
    {
        [EnumMember, global::System.ComponentModel.Description("Category")]
        Category = 1,
        [EnumMember, global::System.ComponentModel.Description("Dashboard")]
        Dashboard = 2,
        [EnumMember, global::System.ComponentModel.Description("Report")]
        Report = 3,
        [EnumMember, global::System.ComponentModel.Description("Datasource")]
        Datasource = 4,
        [EnumMember, global::System.ComponentModel.Description("Dataset")]
        Dataset = 5,
        [EnumMember, global::System.ComponentModel.Description("File")]
        File = 6,
        [EnumMember, global::System.ComponentModel.Description("Schedule")]
        Schedule = 7
    }

    enum RequestTypes
    {
        Post,
        Get,
        Put
    }
}
