using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Information about this assembly is defined by the following attributes. 

[assembly: AssemblyTitle("BoldReports.Web")]
[assembly: AssemblyCompany("Example Vendor")]
[assembly: AssemblyProduct("Report Suite")]
[assembly: AssemblyCopyright("Copyright © Example Vendor 2017")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// This sets the default COM visibility of types in the assembly to invisible.
// If you need to expose a type to COM, use [ComVisible(true)] on that type.

[assembly: ComVisible(false)]

// The report service (004), the WPF build (005) and the tests use internal members.
[assembly: InternalsVisibleTo("BoldReportsServer")]
[assembly: InternalsVisibleTo("BoldReports.WPF")]
[assembly: InternalsVisibleTo("BoldReports.Web.Tests")]

// The assembly version has following format :
//
// Major Version
// Minor Version 
// Build Number
// Revision
[assembly: AssemblyVersion("6.2460.44.0")]
[assembly: AssemblyFileVersion("6.2460.44.0")]
