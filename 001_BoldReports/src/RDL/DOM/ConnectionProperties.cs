/*
 * The connection of an embedded data source: the data provider (extension) name, the connection
 * string, integrated security and the prompt text, and, in the report designer namespace, the
 * stored credentials, embedded data, SSH tunnel settings and custom properties of the data
 * extension.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains the information needed to connect to a data source.
    /// </summary>
    public class ConnectionProperties
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ConnectionProperties class.
        /// </summary>
        public ConnectionProperties()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConnectionProperties class from the ConnectionProperties
        /// element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ConnectionProperties(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ConnectionProperties"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("DataProvider"))
                    this.DataProvider = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("ConnectString"))
                    this.ConnectString = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("IntegratedSecurity"))
                    this.IntegratedSecurity = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("Prompt"))
                    this.Prompt = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:EmbedCredentials"))
                    this.EmbedCredentials = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("rd:UserName"))
                    this.UserName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:Password"))
                    this.PassWord = serializer.ReadValueElementValue();
                else if (serializer.IsElement(ReportElementConstants.RdEmbeddedData))
                    this.EmbeddedData = new EmbeddedData(serializer);
                else if (serializer.IsElement(ReportElementConstants.RdSSHConnectionSettings))
                    this.SSHConnectionSettings = new SSHConnectionSettings(serializer);
                else if (serializer.IsElement("rd:CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer, true);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the data provider (data extension).
        /// </summary>
        public string DataProvider { get; set; }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        public string ConnectString { get; set; }

        /// <summary>
        /// Gets or sets whether the connection uses integrated security.
        /// </summary>
        public bool IntegratedSecurity { get; set; }

        /// <summary>
        /// Gets or sets the text that asks the user for credentials.
        /// </summary>
        public string Prompt { get; set; }

        /// <summary>
        /// Gets or sets whether the user name and password are stored with the report.
        /// </summary>
        public bool EmbedCredentials { get; set; }

        /// <summary>
        /// Gets or sets the stored user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets the stored password.
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// Gets or sets the data embedded in the report for file-based data extensions.
        /// </summary>
        public EmbeddedData EmbeddedData { get; set; }

        /// <summary>
        /// Gets or sets the SSH tunnel the connection goes through.
        /// </summary>
        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the data extension.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ConnectionProperties");
            serializer.WriteElementString("DataProvider", this.DataProvider ?? string.Empty);
            serializer.WriteElementString("ConnectString", this.ConnectString ?? string.Empty);
            if (this.IntegratedSecurity)
                serializer.WriteElementString("IntegratedSecurity", ReportUtil.GetString(this.IntegratedSecurity));
            if (!string.IsNullOrEmpty(this.Prompt))
                serializer.WriteElementString("Prompt", this.Prompt);
            if (this.EmbedCredentials)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "EmbedCredentials", DesignerConstants.RdNamespace, ReportUtil.GetString(this.EmbedCredentials));
            if (!string.IsNullOrEmpty(this.UserName))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "UserName", DesignerConstants.RdNamespace, this.UserName);
            if (!string.IsNullOrEmpty(this.PassWord))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "Password", DesignerConstants.RdNamespace, this.PassWord);
            if (this.EmbeddedData != null)
                this.EmbeddedData.WriteElement(serializer);
            if (this.SSHConnectionSettings != null && !string.IsNullOrEmpty(this.SSHConnectionSettings.Host))
                this.SSHConnectionSettings.WriteElement(serializer);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteRDElement(serializer, true);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a member-by-member copy of these connection properties.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
