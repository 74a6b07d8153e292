using System;
using System.Collections.Generic;
#if !UWP
using System.Linq;
#endif
using System.Xml;
#if !Documentit
using System.Web.Script.Serialization;
#endif
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.ItemModel;
using CredentialRetrievalEnum = BoldReports.RDL.DOM.Server.CredentialRetrievalEnum;
using System.Web.UI;
#if !Documentit
using System.Web.Services;
#endif
#if BOLDLOGGER
using BoldReports.RDL.Logger;
#endif

#if Document
using BoldReports.DataSources.JSON;
using BoldReports.DataSources.XML;
using BoldReports.DataSources.Jabber;
using Data = BoldReports.RDL.Data;
#endif
#if JSReport
using BoldReports.RDL.DataVisualization.DataEngine;
#endif
#if PdfViewer
using BoldReports.Web.PdfReport;
using System.IO.Compression;
#endif

#if RDL
namespace BoldReports.ServerProcessor
{
    /// <summary>
    /// Represents a data source definition for a report data source.
    /// </summary>
    public class DataSourceDefinition
    {
        private string name;

        private string extensionField;

        private string connectStringField;

        private bool useOriginalConnectStringField;

        private bool originalConnectStringExpressionBasedField;

        private CredentialRetrievalEnum credentialRetrievalField;

        private bool windowsCredentialsField;

        private bool impersonateUserField;

        private bool impersonateUserFieldSpecified;

        private string promptField;

        private string userNameField;

        private string passwordField;

        private bool enabledField;

        private bool enabledFieldSpecified;

        private string guid;

        public string ConnectString
        {
            get
            {
                return this.connectStringField;
            }
            set
            {
                this.connectStringField = value;
            }
        }

        public CredentialRetrievalEnum CredentialRetrieval
        {
            get
            {
                return this.credentialRetrievalField;
            }
            set
            {
                this.credentialRetrievalField = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EnabledSpecified
        {
            get
            {
                return this.enabledFieldSpecified;
            }
            set
            {
                this.enabledFieldSpecified = value;
            }
        }

        public string Extension
        {
            get
            {
                return this.extensionField;
            }
            set
            {
                this.extensionField = value;
            }
        }

        public bool ImpersonateUser
        {
            get
            {
                return this.impersonateUserField;
            }
            set
            {
                this.impersonateUserField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ImpersonateUserSpecified
        {
            get
            {
                return this.impersonateUserFieldSpecified;
            }
            set
            {
                this.impersonateUserFieldSpecified = value;
            }
        }

        public bool OriginalConnectStringExpressionBased
        {
            get
            {
                return this.originalConnectStringExpressionBasedField;
            }
            set
            {
                this.originalConnectStringExpressionBasedField = value;
            }
        }

        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        public string Prompt
        {
            get
            {
                return this.promptField;
            }
            set
            {
                this.promptField = value;
            }
        }

        public bool UseOriginalConnectString
        {
            get
            {
                return this.useOriginalConnectStringField;
            }
            set
            {
                this.useOriginalConnectStringField = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        public bool WindowsCredentials
        {
            get
            {
                return this.windowsCredentialsField;
            }
            set
            {
                this.windowsCredentialsField = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public string Guid
        {
            get
            {
                return guid;
            }
            
            set
            {
                guid = value;
            }
        }

        public CustomProperties CustomProperties
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Represents report catalog item.
    /// </summary>
    public class CatalogItem
    {
        /// <summary>
        /// Gets or sets the name of the catalog item.
        /// </summary>
        /// <value>The name of the catalog item.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the catalog item type.
        /// </summary>
        /// <value>The type of the item.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public ItemTypeEnum Type { get; set; }
        /// <summary>
        /// Gets or sets the catalog part type.
        /// </summary>
        /// <value>The type of the part of the item.</value>
        public string PartType { get; set; }
        /// <summary>
        /// Gets or sets the catalog item id.
        /// </summary>
        /// <value>The item id.</value>
        public string Id { get; set; }
        /// <summary>
        /// Gets or sets the catalog item description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
        /// <summary>
        /// Gets or sets the catalog item created by.
        /// </summary>
        /// <value>The created by.</value>
        public string CreatedBy { get; set; }
        /// <summary>
        /// Gets or sets the catalog item modified by.
        /// </summary>
        /// <value>The modified by.</value>
        public string LastModifiedBy { get; set; }
    }
}

#endif

#if ItemModels
namespace BoldReports.ItemModels
{
    [Newtonsoft.Json.JsonObject]
    public class ChartPointValue 
    {
        [Newtonsoft.Json.JsonProperty]
        public object X { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Y { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Size { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Low { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object High { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object End { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Start { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Mean { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Median { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string Label { get; set; }
        [Newtonsoft.Json.JsonProperty]
        internal object LabelValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string LegendHidden { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string LegendText { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public ReportActionInfoExpVal ActionInfo { get; set; }
        [Newtonsoft.Json.JsonProperty]
        internal ChartDataLabelExpVal ChartDataLabel { get; set; }
        [Newtonsoft.Json.JsonProperty]
        internal ItemStyleExpVal Style { get; set; }
        [Newtonsoft.Json.JsonProperty]
        internal ChartMarkerExpVal MarkerStyle { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string ToolTip { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string FormatedXLabel { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string FormatedYLabel { get; set; }

        internal object Clone()
        {
            ChartPointValue cloneObj = new ChartPointValue();
            cloneObj.X = this.X;
            cloneObj.Y = this.Y;
            cloneObj.Size = this.Size;
            cloneObj.Low = this.Low;
            cloneObj.High = this.High;
            cloneObj.End = this.End;
            cloneObj.Start = this.Start;
            cloneObj.Mean = this.Mean;
            cloneObj.Median = this.Median;
            cloneObj.Label = this.Label;
            cloneObj.LabelValue = this.LabelValue;
            cloneObj.LegendHidden = this.LegendHidden;
            cloneObj.LegendText = this.LegendText;
            cloneObj.ActionInfo = this.ActionInfo != null ? this.ActionInfo.Clone() as ReportActionInfoExpVal : null;
            cloneObj.ChartDataLabel = this.ChartDataLabel != null ? this.ChartDataLabel.Clone() as ChartDataLabelExpVal : null;
            cloneObj.Style = this.Style != null ? this.Style.Clone() as ItemStyleExpVal : null;
            cloneObj.ToolTip = this.ToolTip;
            cloneObj.FormatedXLabel = this.FormatedXLabel;
            cloneObj.FormatedYLabel = this.FormatedYLabel;
            cloneObj.MarkerStyle = this.MarkerStyle != null ? this.MarkerStyle.Clone() as ChartMarkerExpVal : null;
            return cloneObj;
        }
    }

    [Newtonsoft.Json.JsonObject]
    public class ReportActionInfoExpVal
    {
        [Newtonsoft.Json.JsonProperty]
        public string Hyperlink { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string BookmarkLink { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string ReportName { get; set; }
#if RDL
        [Newtonsoft.Json.JsonProperty]
        public RDL.Data.BookmarkInfo BookmarkInfo { get; set; }
#endif
        [Newtonsoft.Json.JsonProperty]
        public List<ReportParameterExpVal> Parameters { get; set; }

        public object Clone()
        {
            ReportActionInfoExpVal cloneObj = new ReportActionInfoExpVal();
            cloneObj.Hyperlink = this.Hyperlink;
            cloneObj.BookmarkLink = this.BookmarkLink;
            cloneObj.ReportName = this.ReportName;
#if RDL
            cloneObj.BookmarkInfo = this.BookmarkInfo;
#endif
            cloneObj.Parameters = this.Parameters != null ? this.Parameters.Select(item => item.Clone() as ReportParameterExpVal).ToList() : null; 
            return cloneObj;
        }
    }

    [Newtonsoft.Json.JsonObject]
    public class ReportParameterExpVal
    {
        [Newtonsoft.Json.JsonProperty]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public object Value { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public string Omit { get; set; }

        internal object Clone()
        {
            ReportParameterExpVal cloneObj = new ReportParameterExpVal();
            cloneObj.Name = this.Name;
            cloneObj.Value = this.Value;
            cloneObj.Omit = this.Omit;
            return cloneObj;
        }
    }

  
    [Newtonsoft.Json.JsonObject]
    public class ReportingMapDataBase
    {
        [Newtonsoft.Json.JsonProperty]
        public object Value { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object DataValue { get; set; }
    }

    internal class DistributionResult
    { 
        [Newtonsoft.Json.JsonProperty]
        public object Value { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object MatchValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public ReportDistributionRange Range { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public List<ReportingMapData> Datas { get; set; }
    }

    [Newtonsoft.Json.JsonObject]
    internal class ReportDistributionRange
    {
        [Newtonsoft.Json.JsonProperty]
        public object Start { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object End { get; set; }
    }

    [Newtonsoft.Json.JsonObject]
    public class ReportingMapData : ReportingMapDataBase
    {
        [Newtonsoft.Json.JsonProperty]
        public object ColorValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object DisplayLabel { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object BubbleValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object BubbleMarkerValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object BubbleDisplayLabel { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object BubbleColorValue { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string BubbleToolTipPath { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Latitude { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public object Longitude { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public string ToolTipPath { get; set; }
        [Newtonsoft.Json.JsonProperty]
        public ReportActionInfoExpVal ShapeActionInfo { get; set; }
    }
}
#endif

#if ODBC
namespace BoldReports.DataExtensions.Odbc
{
    /// <summary>
    /// Represents the exposed methods for the ODBC driver communication.
    /// </summary>
    public class OdbcDriver : IDriver
    {
        /// <summary>
        /// Gets or sets the API Level value from the odbcinst.ini file.
        /// </summary>
        /// <value>The API Level. </value>
        public string ApiLevel { get; set; }
        /// <summary>
        /// Gets or sets the connection strings from the odbcinst.ini file.
        /// </summary>
        /// <value>The connection strings. </value>
        public string ConnectFunctions { get; set; }
        /// <summary>
        /// Gets or sets the file extentions for the odbcinst.ini file.
        /// </summary>
        /// <value>The file extentions. </value>
        public string FileExtension { get; set; }
        /// <summary>
        /// Gets or sets the name for the driver.
        /// </summary>
        /// <value>The driver name. </value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the IsDsn that signifies whether the driver is DSN or not.
        /// </summary>
        /// <value>The IsDsn. </value>
        public bool IsDsn { get; set; }
    }


    /// <summary>
    /// Represents the exposed methods for the ODBC data source.
    /// </summary>
    public class OdbcDsn : IDriver
    {
        /// <summary>
        /// Gets or sets the ODBC data source category.
        /// </summary>
        /// <value>The ODBC data source category. </value>
        public string DsnCategory { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source driver.
        /// </summary>
        /// <value>The ODBC data source driver. </value>
        public string DsnDriver { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source driver name.
        /// </summary>
        /// <value>The ODBC data source driver name. </value>
        public string DsnDriverName { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source file path.
        /// </summary>
        /// <value>The ODBC data source file path. </value>
        public string DsnFilePath { get; set; }
        /// <summary>
        /// Gets or sets the file extentions for the ODBC data source.
        /// </summary>
        /// <value>The file extentions. </value>
        public string FileExtension { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source server name.
        /// </summary>
        /// <value>The ODBC data source server name. </value>
        public string DsnServerName { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source database name.
        /// </summary>
        /// <value>The ODBC data source database name. </value>
        public string DsnDatabase { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source user name.
        /// </summary>
        /// <value>The ODBC data source user name. </value>
        public string DsnUserName { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source UID.
        /// </summary>
        /// <value>The ODBC data source UID. </value>
        public string DsnUid { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source password.
        /// </summary>
        /// <value>The ODBC data source password. </value>
        public string DsnPwd { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source port.
        /// </summary>
        /// <value>The ODBC data source port. </value>
        public string DsnPort { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source SSL mode.
        /// </summary>
        /// <value>The ODBC data source SSL mode. </value>
        public string DnsSslMode { get; set; }
        /// <summary>
        /// Gets or sets the value whether the ODBC data source is integrated.
        /// </summary>
        /// <value>The ODBC data source integrated. </value>
        public bool IsIntegrated { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source description.
        /// </summary>
        /// <value>The ODBC data source description. </value>
        public string DsnDescription { get; set; }
        /// <summary>
        /// Gets or sets the ODBC data source name.
        /// </summary>
        /// <value>The data source name. </value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the IsDsn that signifies whether the driver is DSN or not.
        /// </summary>
        /// <value>The IsDsn. </value>
        public bool IsDsn { get; set; }
    }
}
#endif
