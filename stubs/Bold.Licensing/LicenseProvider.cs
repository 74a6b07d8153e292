// Stand-in for the maker's Bold.Licensing library: only the members that 001 (Base/Utils/ReportUtil.cs)
// and 004 (Services/WebApiApplication.cs, Services/BoldReports.Report.ServiceUtil.cs) call.
// It refuses every licence: no key is ever accepted, so the callers keep showing their licence message.
namespace Bold.Licensing
{
    /// <summary>
    /// Platforms a licence is asked for.
    /// </summary>
    public enum BoldPlatform
    {
        DotNet,
        Blazor
    }

    /// <summary>
    /// Holds the licence key an application registers at start.
    /// </summary>
    public static class BoldLicenseProvider
    {
        /// <summary>
        /// Gets the key passed to <see cref="RegisterLicense"/>, or null when none was.
        /// </summary>
        internal static string RegisteredKey { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the registered key belongs to a licensed (ES) user; never true here.
        /// </summary>
        public static bool IsESUser
        {
            get { return false; }
        }

        /// <summary>
        /// Registers the application's licence key.
        /// </summary>
        /// <param name="licenseKey">Text of the licence file; may be empty.</param>
        public static void RegisterLicense(string licenseKey)
        {
            RegisteredKey = licenseKey;
        }
    }

    /// <summary>
    /// Tells the callers the state of the licence.
    /// </summary>
    public static class LicenseProvider
    {
        /// <summary>
        /// Gets the licence message for a platform: empty means licensed. Every key is refused, so a message always comes back,
        /// in the words the callers match (001 Base/Utils/ReportUtil.GetDesignerLicenseMsg): no key "not registered", a key "invalid".
        /// </summary>
        /// <param name="platform">Platform the licence is asked for.</param>
        /// <param name="customBrandSettings">Brand settings of the caller; not used by the refusal.</param>
        /// <returns>The licence message.</returns>
        public static string GetLicenseType(BoldPlatform platform, object customBrandSettings = null)
        {
            if (string.IsNullOrWhiteSpace(BoldLicenseProvider.RegisteredKey))
                return "The license key is not registered for " + platform + ". Register a valid license key to remove this message.";
            return "The registered license key is invalid for " + platform + ". Register a valid license key to remove this message.";
        }
    }
}
