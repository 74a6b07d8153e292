namespace BoldReports.Web.ReportDesigner.Internal.Util
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Represent the LocalizationInfo class.
    /// </summary>
    public class LocalizationInfo
    {
        public string culture { get; set; }

        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        public string Is24Hours { get; set; }
    }

    /// <summary>
    /// represent the LocalizationSettings class
    /// </summary>
    public class LocalizationSettings
    {
        public TimeZone DisplayTimeZone { get; set; }

        public CultureInfo DisplayCulture { get; set; }

        public DateFormatSettings DateSettings { get; set; }
        
        public string Culture { get; set; }

        public string Separator { get; set; }
    }

    /// <summary>
    /// represent the DateFormatSettings class
    /// </summary>
    public class DateFormatSettings
    {
        public string DateFormat { get; set; }

        public string TimeFormat { get; set; }

        public bool Is24Hours { get; set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
        public string[] Formats { get; set; }
    }

    /// <summary>
    ///  represent the LocaleHelper class.
    /// </summary>
    internal class LocaleHelper
    {
        /// <summary>
        /// Returns the proper culture information
        /// </summary>
        /// <param name="cultureSetting">The culture information passed to the specified method</param>
        /// <returns>A LocalizationSettings instance which specify the culture information.</returns>
        internal LocalizationSettings GetCulture(string cultureSetting)
        {
            if (!string.IsNullOrEmpty(cultureSetting))
            {
                var culture = JsonConverter.Deserialize<LocalizationInfo>(cultureSetting);
                var displayCulture = GetCultureInfo(culture.culture);
                return displayCulture;
            }

            return this.GetDefaultCulture();
        }

        /// <summary>
        /// Returns the proper culture information
        /// </summary>
        /// <param name="culture">The culture code specifing the culture information.</param>
        /// <returns>A LocalizationSettings instance which specify the culture information.</returns>
        internal LocalizationSettings GetCultureInfo(string culture)
        {
            if (!string.IsNullOrEmpty(culture))
            {
                var cultureInfo = new CultureInfo(culture);
                var dateformat = (cultureInfo).DateTimeFormat.ShortDatePattern;
                var timeformat = (cultureInfo).DateTimeFormat.LongTimePattern;
                var formats = (cultureInfo).DateTimeFormat.GetAllDateTimePatterns();

                return new LocalizationSettings()
                {
                    DateSettings = new DateFormatSettings()
                    {
                        DateFormat = dateformat,
                        TimeFormat = timeformat,
                        Is24Hours = timeformat.IndexOf('t') < 0,
                        Formats = formats
                    },
                    DisplayCulture = CultureInfo.GetCultureInfo(culture),
                    Culture = culture,
                    Separator = cultureInfo.TextInfo.ListSeparator
                };
            }
            else
            {
                return this.GetDefaultCulture();
            }
        }

        /// <summary>
        /// Returns the default culture information(en-US)
        /// </summary>
        /// <returns>A LocalizationSettings instance which specify the culture information(en-US).</returns>
        internal LocalizationSettings GetDefaultCulture()
        {
            return new LocalizationSettings()
            {
                DateSettings = new DateFormatSettings()
                {
                    DateFormat = "M/d/yyyy",
                    TimeFormat = "hh:mm tt",
                    Is24Hours = false
                },

                DisplayCulture = CultureInfo.GetCultureInfo("en-US"),
                Culture = "en-US",
                Separator = ","
            };
        }
    }

}
