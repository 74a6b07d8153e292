// Namespaces that the usings of the service files name and that hold no type the files use.
namespace BoldReports.Base.Configuration { }
namespace BoldReports.Server.DataClasses { }
namespace BoldReports.Server.Extension { }
namespace BoldReports.Server.Models { }
namespace BoldReports.Server.Security { }
namespace BoldReports.Server.Report.Security { }
namespace BoldReports.Server.Report.SwaggerModel.Managerapi { }
namespace BoldReports.Server.Report.SwaggerModel.Managerapi.Models { }
