/*
 * Stores SSH tunnel settings for a data source and converts them to and from rd-prefixed
 * designer-namespace XML. Host, Username and Password are kept encrypted in the document and plain
 * in memory. There are two paths: the ReportSerializer constructor with WriteElement, used by the
 * report reader and writer, and the IXmlSerializable members, used by XmlSerializer, which write
 * the same child elements. Both paths share one lazily created CryptoHelper per instance.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A class that contains all the SSH connection properties.
    /// </summary>
    public class SSHConnectionSettings: IXmlSerializable
    {
        /// <summary>
        /// Backing field for Cryptor, which stays null until the first encrypt or decrypt call.
        /// </summary>
        private CryptoHelper _cryptoHelper;

        /// <summary>
        /// Return or set the property of host value of the report DataSource
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Return or set the property of port value of the report DataSource
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Return or set the property of userName value of the report DataSource
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Return or set the property of password value of the report DataSource
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// The getter creates the helper once and reuses it for every later call on this instance.
        /// </summary>
        [XmlIgnore]
        private CryptoHelper Cryptor
        {
            get { return _cryptoHelper ?? (_cryptoHelper = new CryptoHelper()); }
        }

        public SSHConnectionSettings()
        {
        }

        public SSHConnectionSettings(ReportSerializer serializer)
        {
            // Element names carry the rd prefix here. The four values may appear in any order, and
            // the text values are decrypted as soon as they are read.
            while (!serializer.IsEndElement("rd:SSHConnectionSettings"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("rd:Host"))
                {
                    this.Host = this.Cryptor.DecryptData(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("rd:Username"))
                {
                    this.Username = this.Cryptor.DecryptData(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("rd:Password"))
                {
                    this.Password = this.Cryptor.DecryptData(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("rd:Port"))
                {
                    // Port is stored as read, without decryption, which matches how WriteElement
                    // writes it.
                    this.Port = ReportUtil.GetInt(serializer.ReadValueElementValue());
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {

            // Passing the prefix and the namespace URI together binds the rd prefix to the
            // designer namespace in the written document.
            serializer.WriteStartElement("rd", "SSHConnectionSettings", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

            if (!string.IsNullOrEmpty(this.Host))
            {
                serializer.WriteElementString("rd", "Host", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Host));
            }

            // A port of zero or less counts as unset and is omitted. For example, Port 22 is
            // written as its text form, while Port 0 produces no Port element.
            if (this.Port > 0)
            {
                serializer.WriteElementString("rd", "Port", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString((object)this.Port));
            }

            if (!string.IsNullOrEmpty(this.Username))
            {
                serializer.WriteElementString("rd", "Username", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Username));
            }

            if (!string.IsNullOrEmpty(this.Password))
            {
                serializer.WriteElementString("rd", "Password", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Password));
            }

            serializer.WriteEndElement();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            // An empty element leaves every property at its default, with Port at zero.
            if (!reader.IsEmptyElement)
            {
                reader.ReadStartElement();

                // Host, Port, Username and Password may each be omitted and may appear in any order.
                reader.MoveToContent();
                while (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "rd:Host")
                        this.Host = this.Cryptor.DecryptData(reader.ReadElementString());
                    else if (reader.Name == "rd:Port")
                        this.Port = int.Parse(reader.ReadElementString());
                    else if (reader.Name == "rd:Username")
                        this.Username = this.Cryptor.DecryptData(reader.ReadElementString());
                    else if (reader.Name == "rd:Password")
                        this.Password = this.Cryptor.DecryptData(reader.ReadElementString());
                    else
                        reader.Skip();
                    reader.MoveToContent();
                }

                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// XmlSerializer writes the enclosing element itself, so only the child elements are
        /// written here, with the same omission rules as WriteElement.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(this.Host))
            {
                writer.WriteElementString("rd", "Host", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Host));
            }

            if (this.Port > 0)
            {
                writer.WriteElementString("rd", "Port", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString((object)this.Port));
            }

            if (!string.IsNullOrEmpty(this.Username))
            {
                writer.WriteElementString("rd", "Username", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Username));
            }

            if (!string.IsNullOrEmpty(this.Password))
            {
                writer.WriteElementString("rd", "Password", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Cryptor.EncryptData(this.Password));
            }
        }


        public SSHConnectionSettings(SSHConnectionSettings SSHConnectionSettings)
        {
            // Copies the plain in-memory values. The copy creates its own CryptoHelper the next
            // time it encrypts or decrypts.
            this.Host = SSHConnectionSettings.Host;
            this.Port = SSHConnectionSettings.Port;
            this.Username = SSHConnectionSettings.Username;
            this.Password = SSHConnectionSettings.Password;
        }

        public bool ShouldSerializeHost()
        {
            return !string.IsNullOrEmpty(this.Host);
        }

        public bool ShouldSerializePort()
        {
            // Uses the same rule as WriteElement: only a positive port is serialized.
            return !(this.Port <= 0);
        }

        public bool ShouldSerializeUsername()
        {
            return !string.IsNullOrEmpty(this.Username);
        }

        public bool ShouldSerializePassword()
        {
            return !string.IsNullOrEmpty(this.Password);
        }
    }
}
