namespace BoldReports.Web
{
    /// <summary>
    /// The brand name, domain and links put into the messages shown to the user.
    /// </summary>
    public class CustomBranding
    {
        /// <summary>
        /// Gets or sets the brand name that replaces {customBrandName}.
        /// </summary>
        public string CustomBrandName { get; set; }

        /// <summary>
        /// Gets or sets the domain that replaces {customDomain}.
        /// </summary>
        public string CustomDomain { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the help links are removed from the messages.
        /// </summary>
        public bool HideHelpLink { get; set; }

        /// <summary>
        /// Gets or sets the links whose URL replaces {Name} in the messages.
        /// </summary>
        public CustomLink[] CustomLinks { get; set; }
    }

    /// <summary>
    /// A named link of the <see cref="CustomBranding"/>.
    /// </summary>
    public class CustomLink
    {
        /// <summary>
        /// Gets or sets the name written as {Name} in the messages.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        public string Url { get; set; }
    }
}
