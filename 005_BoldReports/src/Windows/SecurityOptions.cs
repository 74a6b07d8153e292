using System.Collections.Generic;
using System.Xml.Serialization;

namespace BoldReports.Windows
{
    /// <summary>
    /// Defines the security configuration.
    /// </summary>
    public sealed class SecurityOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecurityOptions"/> class.
        /// </summary>
        public SecurityOptions()
        {
            this.ShowDetailedLog = true;
            this.ContentSanitizedPrefixes = new List<string>() { "=", "+", "-", "@" };
            this.ContentSanitization = ContentSanitization.Processing | ContentSanitization.Export;
        }

        /// <summary>
        /// Gets or sets a value indicating whether detailed error logs are shown in the console.
        /// </summary>
        /// <value>The show detailed log.</value>
        [XmlAttribute]
        public bool ShowDetailedLog { get; set; }

        /// <summary>
        /// Gets or sets the list of prefixes considered unsafe for data values in reports.
        /// </summary>
        /// <value>The content sanitized prefixes.</value>
        [XmlArray("ContentSanitizedPrefixes")]
        [XmlArrayItem("Prefix")]
        public List<string> ContentSanitizedPrefixes { get; set; }

        /// <summary>
        /// Gets or sets the content sanitization policy.
        /// </summary>
        /// <value>The content sanitization.</value>
        [XmlAttribute]
        public ContentSanitization ContentSanitization { get; set; }

        /// <summary>
        /// Gets or sets the hyperlink policy.
        /// </summary>
        /// <value>The hyperlink policy.</value>
        [XmlElement("HyperlinkPolicy")]
        public HyperlinkPolicy HyperlinkPolicy { get; set; }

        /// <summary>
        /// Gets or sets the code execution policy.
        /// </summary>
        /// <value>The code execution policy.</value>
        [XmlElement("CodeExecutionPolicy")]
        public CodeExecutionPolicy CodeExecutionPolicy { get; set; }
    }

    /// <summary>
    /// Defines the hyperlink policy.
    /// </summary>
    public sealed class HyperlinkPolicy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HyperlinkPolicy"/> class.
        /// </summary>
        public HyperlinkPolicy()
        {
            this.AllowedSchemes = new List<string>() { "http", "https", "mailto" };
            this.BlockedSchemes = new List<string>() { "javascript", "vbscript", "data", "file", "filesystem", "about", "ms-shell", "shell", "powershell", "wsh" };
        }

        /// <summary>
        /// Gets or sets the hyperlink mode.
        /// </summary>
        /// <value>The hyperlink mode.</value>
        [XmlAttribute]
        public HyperlinkMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the allowed schemes.
        /// </summary>
        /// <value>The allowed schemes.</value>
        [XmlArray("AllowedSchemes")]
        [XmlArrayItem("AllowedScheme")]
        public List<string> AllowedSchemes { get; set; }

        /// <summary>
        /// Gets or sets the blocked schemes.
        /// </summary>
        /// <value>The blocked schemes.</value>
        [XmlArray("BlockedSchemes")]
        [XmlArrayItem("BlockedScheme")]
        public List<string> BlockedSchemes { get; set; }
    }

    /// <summary>
    /// Defines the custom code execution policy.
    /// </summary>
    public sealed class CodeExecutionPolicy
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeExecutionPolicy"/> class.
        /// </summary>
        public CodeExecutionPolicy()
        {
            this.AllowCustomCode = true;
            this.AllowCustomAssembly = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether RDL custom code execution is allowed.
        /// </summary>
        /// <value><c>true</c> if custom code execution is allowed; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        public bool AllowCustomCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether custom assembly execution is allowed.
        /// </summary>
        /// <value><c>true</c> if custom assembly execution is allowed; otherwise, <c>false</c>.</value>
        [XmlAttribute]
        public bool AllowCustomAssembly { get; set; }

        /// <summary>
        /// Gets or sets the allowed assemblies.
        /// </summary>
        /// <value>The allowed assemblies.</value>
        [XmlArray("AllowedAssemblies")]
        [XmlArrayItem("AllowedAssembly")]
        public List<string> AllowedAssemblies { get; set; }

        /// <summary>
        /// Gets or sets the blocked namespaces.
        /// </summary>
        /// <value>The blocked namespaces.</value>
        [XmlArray("BlockedNamespaces")]
        [XmlArrayItem("BlockedNamespace")]
        public List<string> BlockedNamespaces { get; set; }
    }
}
