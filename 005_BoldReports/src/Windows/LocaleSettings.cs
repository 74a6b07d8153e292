using System;
using BoldReports.RDL.DOM;
using System.Linq;

namespace BoldReports.Web
{
    /// <summary>
    /// Default locale settings.
    /// </summary>
    public class LocaleSettings : IReportDispose
    {
        /// <summary>
        /// Gets or sets the date format. The format provided here should be the C# DateTime culture format.
        /// <para>
        /// The supported formats are given here <see href="https://learn.microsoft.com/en-us/dotnet/api/system.globalization.datetimeformatinfo.getallinstancepropertysettings?view=netframework-4.6.2#System_Globalization_DateTimeFormatInfo_GetAllInstancePropertySettings"/> 
        /// </para>        
        /// </summary>
        public string DateFormat { get; set; }

        /// <summary>
        /// Gets or sets the time format.
        /// </summary>
        public string TimeFormat { get; set; }

        /// <summary>
        /// Gets or sets the time zone for DateTime.Now, DateTime.Today, .. expression support. In C#, the .NET framework retrieves the time zone from .NET framework. 
        /// <para>
        /// But in the client-side or cloud environment, currently we are not supporting DateTime.Now, DateTime.Today, based on local time. 
        /// So we need to set local time zone. The supported time zone is given here <see href="https://learn.microsoft.com/en-us/powershell/module/intune/set-intunetimezone?view=exchange-ps"/>
        /// </para>
        /// </summary>
        public string TimeZone { get; set; }

        /// <summary>
        /// Disposes all resources associated with the current instance of LocalSettings class.
        /// </summary>
        public void Dispose()
        {
            this.DateFormat = null;
            this.TimeFormat = null;
            this.TimeZone = null;
        }
    }
}
