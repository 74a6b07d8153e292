// Stand-in for an SSRS report server's SOAP endpoints: ReportService2005.asmx and ReportService2010.asmx
// (native mode) and _vti_bin/ReportServer/ReportService2006.asmx (SharePoint mode), answering the calls
// of 001's Intenal/Server wrappers (stubs/Microsoft.SqlServer.ReportingServices) from its own folder of
// files: a folder is a folder, name.rdl a report, name.rds a shared data source (a DataSourceDefinition
// document), name.rsd a shared dataset, name.link a linked report (the path of its report). Native item
// paths name them without extension (/Sales/Orders); SharePoint item paths are URLs whose path names the
// file (http://host/Sales/Orders.rdl). An HttpListener on 127.0.0.1; own code, written from those calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace ReportingServicesSoap
{
    /// <summary>
    /// A report server answering SOAP calls over HTTP from a folder of report files.
    /// </summary>
    public sealed class SoapReportServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private static readonly Dictionary<string, XNamespace> Namespaces = new Dictionary<string, XNamespace>
        {
            { "2005", "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices" },
            { "2006", "http://schemas.microsoft.com/sqlserver/2006/03/15/reporting/reportingservices" },
            { "2010", "http://schemas.microsoft.com/sqlserver/reporting/2010/03/01/ReportServer" }
        };

        private static readonly Dictionary<string, string> Extensions = new Dictionary<string, string>
        {
            { ".rdl", "Report" }, { ".rds", "DataSource" }, { ".rsd", "DataSet" }
        };

        private readonly HttpListener listener = new HttpListener();

        private readonly HashSet<string> sessions = new HashSet<string>();

        /// <summary>
        /// Creates a server over a folder.
        /// </summary>
        /// <param name="folder">The folder of the items.</param>
        /// <param name="port">The port on 127.0.0.1.</param>
        /// <param name="versions">The endpoint versions answered (2005, 2006, 2010); others answer 404.</param>
        public SoapReportServer(string folder, int port, params string[] versions)
        {
            this.Folder = Path.GetFullPath(folder);
            this.Versions = versions;
            this.Url = "http://127.0.0.1:" + port + "/";
            this.listener.Prefixes.Add(this.Url);
        }

        /// <summary>
        /// Gets the folder of the items.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// Gets the base URL of the server.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Gets the endpoint versions answered.
        /// </summary>
        public string[] Versions { get; }

        /// <summary>
        /// Gets or sets the user name that LogonUser accepts.
        /// </summary>
        public string UserName { get; set; } = "admin";

        /// <summary>
        /// Gets or sets the password that LogonUser accepts.
        /// </summary>
        public string Password { get; set; } = "admin";

        /// <summary>
        /// Gets or sets a value indicating whether calls other than LogonUser need the cookie of a session that is logged on (forms authentication).
        /// </summary>
        public bool FormsAuthentication { get; set; }

        /// <summary>
        /// Runs the server: mono ReportingServicesSoap.exe folder port [versions...].
        /// </summary>
        public static void Main(string[] args)
        {
            string[] versions = args.Length > 2 ? args.Skip(2).ToArray() : Namespaces.Keys.ToArray();
            using (SoapReportServer server = new SoapReportServer(args[0], int.Parse(args[1]), versions))
            {
                server.Start();
                Console.WriteLine("SSRS SOAP stand-in on " + server.Url + " (" + string.Join(", ", versions) + ")");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Starts answering requests.
        /// </summary>
        public void Start()
        {
            this.listener.Start();
            new Thread(() =>
            {
                while (this.listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = this.listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    catch (ObjectDisposedException)
                    {
                        return;
                    }

                    ThreadPool.QueueUserWorkItem(state => this.Answer(context));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void Dispose()
        {
            this.listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string version = Namespaces.Keys.FirstOrDefault(key => path.EndsWith("/ReportService" + key + ".asmx", StringComparison.OrdinalIgnoreCase));
            if (version == null || !this.Versions.Contains(version) || context.Request.HttpMethod != "POST")
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            XNamespace ns = Namespaces[version];
            XElement response;
            int status = 200;
            try
            {
                XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                if (call.Name.Namespace != ns)
                {
                    throw new InvalidOperationException("The message is not in the namespace of ReportService" + version + ".");
                }

                response = new XElement(ns + (call.Name.LocalName + "Response"), this.Call(version, ns, call, context));
            }
            catch (Exception ex)
            {
                status = 500;
                // The fault holds only faultcode and faultstring. SSRS also sends a detail element
                // with its error code, such as rsItemNotFound.
                response = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", ex.Message));
            }

            byte[] body = Encoding.UTF8.GetBytes(new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", response))).ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private object Call(string version, XNamespace ns, XElement call, HttpListenerContext context)
        {
            Func<string, string> arg = name => (string)call.Element(ns + name);
            string item = (string)call.Elements().FirstOrDefault();
            Cookie logon = context.Request.Cookies["sqlAuthCookie"];
            lock (this.sessions)
            {
                if (this.FormsAuthentication && call.Name.LocalName != "LogonUser" && (logon == null || !this.sessions.Contains(logon.Value)))
                {
                    throw new UnauthorizedAccessException("The user is not logged on.");
                }
            }

            switch (call.Name.LocalName)
            {
                case "LogonUser":
                    // Only userName and password are compared; the authority argument that SSRS's
                    // LogonUser also takes is not read.
                    if (arg("userName") != this.UserName || arg("password") != this.Password)
                    {
                        throw new UnauthorizedAccessException("Logon failed for the user '" + arg("userName") + "'.");
                    }

                    string session = Guid.NewGuid().ToString("N");
                    lock (this.sessions)
                    {
                        this.sessions.Add(session);
                    }

                    context.Response.AppendHeader("Set-Cookie", "sqlAuthCookie=" + session + "; path=/");
                    return null;
                case "Logoff":
                    lock (this.sessions)
                    {
                        return logon != null && this.sessions.Remove(logon.Value) ? null : throw new InvalidOperationException("No user is logged on.");
                    }

                case "ListChildren":
                    string folder = this.GetFile(item, null);
                    if (!Directory.Exists(folder))
                    {
                        throw new FileNotFoundException("The folder '" + item + "' cannot be found.");
                    }

                    bool recursive = (bool?)call.Element(ns + "Recursive") ?? false;
                    IEnumerable<string> entries = Directory.EnumerateFileSystemEntries(folder, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    // Only folders and .rdl, .rds and .rsd files are listed, so a linked report
                    // kept as a .link file never appears here. SSRS, by contrast, also returns
                    // linked reports from ListChildren, with the type LinkedReport.
                    return new XElement(ns + "CatalogItems", entries.Where(entry => Directory.Exists(entry) || Extensions.ContainsKey(Path.GetExtension(entry).ToLowerInvariant())).OrderBy(entry => entry).Select(entry =>
                    {
                        string type = Directory.Exists(entry) ? "Folder" : Extensions[Path.GetExtension(entry).ToLowerInvariant()];
                        string name = version == "2006" || type == "Folder" ? Path.GetFileName(entry) : Path.GetFileNameWithoutExtension(entry);
                        string itemPath = entry.Substring(this.Folder.Length).Replace('\\', '/');
                        itemPath = version == "2006" || type == "Folder" ? itemPath : itemPath.Substring(0, itemPath.Length - Path.GetExtension(entry).Length);
                        return new XElement(ns + "CatalogItem",
                            new XElement(ns + "Name", name),
                            new XElement(ns + "Path", version == "2006" ? new Uri(new Uri(this.Url), itemPath.TrimStart('/')).ToString() : itemPath),
                            new XElement(ns + (version == "2010" ? "TypeName" : "Type"), version != "2010" && type == "DataSet" ? "Unknown" : type));
                    }));
                case "GetReportDefinition":
                case "GetItemDefinition":
                    return new XElement(ns + "Definition", Convert.ToBase64String(File.ReadAllBytes(this.GetExistingFile(item))));
                case "SetReportDefinition":
                case "SetItemDefinition":
                    // The bytes are written without being parsed or checked, and the response
                    // carries no warnings. SSRS validates a report definition on this call, faults
                    // on one that does not parse, and returns its warnings.
                    File.WriteAllBytes(this.GetExistingFile(item), Convert.FromBase64String(arg("Definition")));
                    return null;
                case "CreateReport":
                case "CreateCatalogItem":
                    string itemType = arg("ItemType") ?? "Report";
                    string extension = Extensions.First(pair => pair.Value.Equals(itemType, StringComparison.OrdinalIgnoreCase)).Key;
                    string parent = arg("Parent");
                    string file = this.GetFile(parent.TrimEnd('/') + "/" + (arg("Name") ?? arg("Report")), null) + extension;
                    if (!Directory.Exists(Path.GetDirectoryName(file)))
                    {
                        throw new FileNotFoundException("The folder '" + parent + "' cannot be found.");
                    }

                    if (File.Exists(file) && !(bool)call.Element(ns + "Overwrite"))
                    {
                        throw new IOException("The item '" + (arg("Name") ?? arg("Report")) + "' already exists.");
                    }

                    // As with SetItemDefinition, the definition is stored unchecked and the
                    // response is empty. SSRS validates the definition and returns warnings, and
                    // for CreateCatalogItem it also returns the new catalog item.
                    File.WriteAllBytes(file, Convert.FromBase64String(arg("Definition")));
                    return null;
                case "GetItemDataSources":
                    // Each embedded source gives only its provider and connect string. The
                    // credential settings that SSRS also fills in a DataSourceDefinition are left
                    // out.
                    return new XElement(ns + "DataSources", this.GetReport(item).Descendants().Where(element => element.Name.LocalName == "DataSource").Select(source => new XElement(ns + "DataSource",
                        new XElement(ns + "Name", (string)source.Attribute("Name")),
                        Child(source, "DataSourceReference") != null
                            ? new XElement(ns + "DataSourceReference", new XElement(ns + "Reference", this.GetReference(item, Child(source, "DataSourceReference").Value)))
                            : new XElement(ns + "DataSourceDefinition",
                                new XElement(ns + "Extension", (string)Child(Child(source, "ConnectionProperties"), "DataProvider")),
                                new XElement(ns + "ConnectString", (string)Child(Child(source, "ConnectionProperties"), "ConnectString"))))));
                case "GetDataSourceContents":
                    // Every child of the stored definition is copied back, Password included. SSRS
                    // never returns the stored password from GetDataSourceContents.
                    return new XElement(ns + "Definition", XDocument.Load(this.GetExistingFile(item)).Root.Elements().Select(element => new XElement(ns + element.Name.LocalName, element.Value)));
                case "GetItemReferences":
                    string referenceType = arg("ReferenceItemType");
                    IEnumerable<XElement> references = this.GetReport(item).Descendants().Where(element => element.Name.LocalName == (referenceType == "DataSet" ? "SharedDataSetReference" : "DataSourceReference"));
                    return new XElement(ns + "ItemReferences", references.Select(reference => new XElement(ns + "ItemReferenceData",
                        new XElement(ns + "Name", (string)(referenceType == "DataSet" ? reference.Parent.Parent : reference.Parent).Attribute("Name")),
                        new XElement(ns + "Reference", this.GetReference(item, reference.Value)),
                        new XElement(ns + "ReferenceType", referenceType))));
                case "GetReportParameters":
                case "GetItemParameters":
                    // Parameters are read from the report's own XML only, and the ForRendering,
                    // Values and credential arguments are ignored. Query-based defaults and valid
                    // values are therefore never evaluated, as SSRS evaluates them when
                    // ForRendering is true; only static lists appear.
                    return new XElement(ns + "Parameters", this.GetReport(item).Descendants().Where(element => element.Name.LocalName == "ReportParameter").Select(parameter => new XElement(ns + (version == "2010" ? "ItemParameter" : "ReportParameter"),
                        new XElement(ns + "Name", (string)parameter.Attribute("Name")),
                        new XElement(ns + (version == "2010" ? "ParameterTypeName" : "Type"), (string)Child(parameter, "DataType")),
                        new XElement(ns + "Nullable", (string)Child(parameter, "Nullable") ?? "false"),
                        new XElement(ns + "AllowBlank", (string)Child(parameter, "AllowBlank") ?? "false"),
                        new XElement(ns + "MultiValue", (string)Child(parameter, "MultiValue") ?? "false"),
                        new XElement(ns + "Prompt", (string)Child(parameter, "Prompt")),
                        new XElement(ns + "DefaultValues", Values(Child(Child(parameter, "DefaultValue"), "Values"), "Value").Select(value => new XElement(ns + "Value", value.Value))),
                        new XElement(ns + "ValidValues", Values(Child(Child(parameter, "ValidValues"), "ParameterValues"), "ParameterValue").Select(value => new XElement(ns + "ValidValue",
                            new XElement(ns + "Label", (string)Child(value, "Label") ?? (string)Child(value, "Value")),
                            new XElement(ns + "Value", (string)Child(value, "Value"))))))));
                case "GetReportLink":
                case "GetItemLink":
                    string link = this.GetFile(item, null) + ".link";
                    if (File.Exists(link))
                    {
                        return new XElement(ns + "Link", File.ReadAllText(link).Trim());
                    }

                    this.GetReport(item);
                    throw new InvalidOperationException("The report '" + item + "' is not a linked report.");
                default:
                    throw new NotSupportedException("The operation " + call.Name.LocalName + " is not answered.");
            }
        }

        private static XElement Child(XElement element, string name)
        {
            return element == null ? null : element.Elements().FirstOrDefault(child => child.Name.LocalName == name);
        }

        private static IEnumerable<XElement> Values(XElement element, string name)
        {
            return element == null ? Enumerable.Empty<XElement>() : element.Elements().Where(child => child.Name.LocalName == name);
        }

        private XElement GetReport(string item)
        {
            string link = this.GetFile(item, null) + ".link";
            return XDocument.Load(this.GetExistingFile(File.Exists(link) ? File.ReadAllText(link).Trim() : item)).Root;
        }

        /// <summary>
        /// Resolves a reference of a report against the report's folder.
        /// </summary>
        private string GetReference(string report, string reference)
        {
            if (reference.StartsWith("/") || reference.StartsWith("http"))
            {
                return reference;
            }

            Uri folder = new Uri(new Uri("http://host"), report.StartsWith("http") ? new Uri(report).AbsolutePath : report);
            return report.StartsWith("http") ? new Uri(new Uri(report), reference).ToString() : Uri.UnescapeDataString(new Uri(folder, reference).AbsolutePath);
        }

        /// <summary>
        /// Gets the file of an item path, with the extension of the first item of that name when none is given.
        /// </summary>
        private string GetFile(string item, string[] extensions)
        {
            string relative = Uri.UnescapeDataString(item.StartsWith("http") ? new Uri(item).AbsolutePath : item).Trim('/');
            string file = Path.GetFullPath(Path.Combine(this.Folder, relative));
            if (!file.StartsWith(this.Folder))
            {
                throw new UnauthorizedAccessException("The path '" + item + "' is outside the catalog.");
            }

            return extensions == null ? file : extensions.Select(extension => file + extension).FirstOrDefault(File.Exists) ?? file;
        }

        private string GetExistingFile(string item)
        {
            string file = this.GetFile(item, Extensions.Keys.ToArray());
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The item '" + item + "' cannot be found.");
            }

            return file;
        }
    }
}
