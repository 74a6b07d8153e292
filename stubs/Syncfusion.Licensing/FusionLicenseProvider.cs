// Stand-in for the maker's licensing library (Syncfusion.Licensing): the switch that 001's
// Base/Utils/ReportUtil.GetLicenseValidation sets before it asks Bold.Licensing for the licence.
// Own code, written from that caller. The stand-in holds no key and registers none: the licence
// check itself is Bold.Licensing's, whose stand-in always refuses.
namespace Syncfusion.Licensing
{
    /// <summary>
    /// Licence state shared by the office and PDF libraries.
    /// </summary>
    public static class FusionLicenseProvider
    {
        /// <summary>
        /// Gets or sets whether the licence is validated as a Bold licence (set by the report engine before it validates).
        /// </summary>
        public static bool IsBoldLicenseValidation { get; set; }
    }
}
