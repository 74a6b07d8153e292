using System.Globalization;

namespace BoldReports.WPF.Resources
{
    /// <summary>
    /// Looks up the localized strings of the WPF resources (Properties/Resources.resx).
    /// </summary>
    internal static class SR
    {
        /// <summary>
        /// Gets the string of the given name in the given culture.
        /// </summary>
        /// <param name="culture">Culture of the string; the neutral strings stand for a culture without its own</param>
        /// <param name="name">Name of the string</param>
        /// <returns>The localized string, or null when the resources have no string of that name</returns>
        internal static string GetString(CultureInfo culture, string name)
        {
            return Properties.Resources.ResourceManager.GetString(name, culture);
        }
    }
}
