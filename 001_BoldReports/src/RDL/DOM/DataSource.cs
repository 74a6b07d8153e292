/*
 * A data source of a report: its name and either the connection properties of an embedded data
 * source or the path of a shared data source (.rds), with the report designer's security type,
 * identifier and impersonation setting. The reading constructor starts on the DataSource start
 * tag, which carries the Name attribute. IsShared is not read or written.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about a source of data for a report.
    /// </summary>
    public class DataSource
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DataSource class.
        /// </summary>
        public DataSource()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataSource class from the DataSource element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public DataSource(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataSource"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("Transaction"))
                        this.Transaction = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("ConnectionProperties"))
                        this.ConnectionProperties = new ConnectionProperties(serializer);
                    else if (serializer.IsValueElement("DataSourceReference"))
                        this.DataSourceReference = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("rd:SecurityType"))
                        this.SecurityType = ReportEnumConverter.GetSecurityType(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("rd:DataSourceID"))
                        this.DataSourceID = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("rd:ImpersonateUser"))
                        this.ImpersonateUser = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the data source.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether the datasets of the data source run in one transaction.
        /// </summary>
        public bool Transaction { get; set; }

        /// <summary>
        /// Gets or sets the connection properties of an embedded data source.
        /// </summary>
        public ConnectionProperties ConnectionProperties { get; set; }

        /// <summary>
        /// Gets or sets the path of a shared data source.
        /// </summary>
        public string DataSourceReference { get; set; }

        /// <summary>
        /// Gets or sets how credentials are passed to the data source (report designer setting).
        /// </summary>
        public SecurityType SecurityType { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the data source (report designer setting).
        /// </summary>
        public string DataSourceID { get; set; }

        /// <summary>
        /// Gets or sets whether the connection impersonates the user (report designer setting).
        /// </summary>
        public bool ImpersonateUser { get; set; }

        /// <summary>
        /// Gets or sets whether the data source stands for a shared data source.
        /// </summary>
        public bool IsShared { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataSource");
            serializer.WriteAttributeString("Name", this.Name);
            if (this.Transaction)
                serializer.WriteElementString("Transaction", ReportUtil.GetString(this.Transaction));
            if (this.ConnectionProperties != null)
                this.ConnectionProperties.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataSourceReference))
                serializer.WriteElementString("DataSourceReference", this.DataSourceReference);
            if (this.SecurityType != SecurityType.None)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "SecurityType", DesignerConstants.RdNamespace, ReportUtil.GetString(this.SecurityType));
            if (!string.IsNullOrEmpty(this.DataSourceID))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "DataSourceID", DesignerConstants.RdNamespace, this.DataSourceID);
            if (this.ImpersonateUser)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "ImpersonateUser", DesignerConstants.RdNamespace, ReportUtil.GetString(this.ImpersonateUser));
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this data source with a copy of its connection properties.
        /// </summary>
        public object Clone()
        {
            DataSource dataSource = (DataSource)this.MemberwiseClone();
            dataSource.ConnectionProperties = this.ConnectionProperties != null ? (ConnectionProperties)this.ConnectionProperties.Clone() : null;
            return dataSource;
        }

        #endregion
    }
}
