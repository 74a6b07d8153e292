/*
 * Hosts the report service inside the test process, for tests that call its classes directly
 * instead of over HTTP. The constructor builds a temporary site folder from the test output's
 * assemblies and the site Web.config. It then starts the report server as a dotnet process on a
 * free port with its store beside the site, waits until it accepts connections, and creates an
 * ASP.NET application domain on the site folder. Run sends a serializable Call into that domain,
 * where HostRunner sets up an HttpContext from it for the length of one body. Dispose kills the
 * server and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.Helper;
using Newtonsoft.Json.Linq;

namespace BoldReports.Server.Tests
{
    /// <summary>
    /// Starts the report-server stand-in on a free port with a new store, and an ASP.NET application domain on a
    /// site folder holding the service's Web.config (its machine keys and PrivateKeys.dat path) and bin/.
    /// </summary>
    public sealed class ServiceHost : IDisposable
    {
        private readonly Process reportServer;
        private readonly HostRunner runner;
        private readonly string rootPath;

        public ServiceHost()
        {
            string output = AppDomain.CurrentDomain.BaseDirectory;
            string root = Path.Combine(Path.GetTempPath(), "boldreports-server-tests-" + Guid.NewGuid().ToString("N"));
            // The trailing separator lets later code build the Web.config and App_Data paths by
            // plain concatenation.
            string site = Path.Combine(root, "site") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            // Only .dll and .pdb files are copied, and they go into bin, where the ASP.NET host
            // loads the site's assemblies from.
            foreach (string file in Directory.GetFiles(output).Where(f => f.EndsWith(".dll") || f.EndsWith(".pdb")))
                File.Copy(file, Path.Combine(site, "bin", Path.GetFileName(file)));
            File.Copy(Path.Combine(output, "Site", "Web.config"), Path.Combine(site, "Web.config"));
            rootPath = root;
            StorePath = Path.Combine(root, "store");
            SitePath = site;

            // Port 0 makes the system pick a free port, which is released again so the server
            // process can bind it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The server assembly's path is read from an assembly metadata entry named
            // ReportServerDll.
            string dll = typeof(ServiceHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "ReportServerDll").Value;
            // Each path is quoted, so the temporary folder may contain spaces. The server is
            // pointed at the store folder and at the site's Web.config and
            // App_Data/PrivateKeys.dat.
            reportServer = Process.Start(new ProcessStartInfo("dotnet",
                "\"" + dll + "\" --urls http://127.0.0.1:" + Port + " --store \"" + StorePath + "\" --site-config \"" + site + "Web.config\" --keys-file \"" + site + "App_Data/PrivateKeys.dat\"")
            { UseShellExecute = false });
            // The application domain is created only after the server accepts connections, because
            // the token request below needs the server.
            WaitForReportServer();

            // The virtual path /reportservice is mapped onto the site folder. The returned runner
            // lives in the new domain, so every call on it crosses the domain boundary.
            runner = (HostRunner)ApplicationHost.CreateApplicationHost(typeof(HostRunner), "/reportservice", site);
            // The Call carries a null token because no token exists yet. Result blocks until the
            // server has answered the sign-in.
            Token = (string)Run(new Call(this, null), c => (object)ServerApiHelper.GetAuthorizationTokenString(c.ServerUrl, "admin", "admin").Result);
        }

        public int Port { get; }

        public string ServerUrl => "http://127.0.0.1:" + Port + "/";

        public string StorePath { get; }

        public string SitePath { get; }

        /// <summary>Authorization header value of the stand-in's user.</summary>
        public string Token { get; }

        /// <summary>Runs a body inside the site's application domain, during a request to the service.</summary>
        public object Run(Call call, Func<Call, object> body)
        {
            // call and body cross into the site's domain, which is why Call is Serializable. What
            // the body returns must also be serializable to come back.
            return runner.Run(call, body);
        }

        /// <summary>The stand-in's store item of the given name.</summary>
        public JObject StoreItem(string name)
        {
            // Returns null when no item has the name. The file is read afresh on each call, so it
            // shows what the server has written so far.
            return JArray.Parse(File.ReadAllText(Path.Combine(StorePath, "items.json"))).OfType<JObject>().FirstOrDefault(i => (string)i["Name"] == name);
        }

        public void Dispose()
        {
            // Kill runs only if the server is still running. The wait is capped at ten seconds
            // before the folder is deleted.
            if (!reportServer.HasExited)
                reportServer.Kill();
            reportServer.WaitForExit(10000);
            // An IOException from the delete is swallowed, so disposal does not throw on it.
            try
            {
                Directory.Delete(rootPath, true);
            }
            catch (IOException)
            {
            }
        }

        private void WaitForReportServer()
        {
            // Tries to connect up to 300 times, 100 ms apart, about 30 seconds in all. The first
            // connection that succeeds returns at once and closes the client.
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    using (TcpClient client = new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException)
                {
                    // A server that has already exited is reported at once with its exit code,
                    // instead of waiting out the remaining tries.
                    if (reportServer.HasExited)
                        throw new InvalidOperationException("The report-server stand-in stopped with exit code " + reportServer.ExitCode);
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("The report-server stand-in did not start.");
        }
    }

    /// <summary>
    /// What a request to the service carries: the report server's url (the request's host), the user's token and
    /// the ReportId header; and an argument for the body.
    /// </summary>
    [Serializable]
    public class Call
    {
        public Call(ServiceHost host, string token, string reportId = null, string argument = null)
        {
            // Only plain values are copied from the host, so the Call can be serialized into the
            // other domain without the host object.
            Port = host.Port;
            ServerUrl = host.ServerUrl;
            Token = token;
            ReportId = reportId;
            Argument = argument;
        }

        public int Port { get; }

        public string ServerUrl { get; }

        public string Token { get; }

        public string ReportId { get; }

        public string Argument { get; }

        /// <summary>A server as the service's controllers make it for 001's server processor.</summary>
        public SfReportServer Server(string reportPath = null)
        {
            // The token is passed as given, so it must already hold its scheme, as "bearer
            // wrong.token" does in the tests.
            return new SfReportServer { AuthorizationHeaderValue = Token, ReportServerUrl = ServerUrl, ReportPath = reportPath };
        }
    }

    /// <summary>Runs bodies inside the site's application domain.</summary>
    public class HostRunner : MarshalByRefObject
    {
        public object Run(Call call, Func<Call, object> body)
        {
            // The context is built from this call, so code under test sees its Host header and its
            // ReportId and token headers. The user is an empty identity with no roles.
            HttpContext.Current = new HttpContext(new ServiceRequest(call));
            HttpContext.Current.User = new GenericPrincipal(new GenericIdentity(string.Empty), new string[0]);
            try
            {
                return body(call);
            }
            finally
            {
                // Cleared in finally, so a later body, even after an exception, does not see this
                // call's request.
                HttpContext.Current = null;
            }
        }

        public override object InitializeLifetimeService()
        {
            // Returning null gives the remote object an unlimited lease, so the runner stays
            // reachable between calls from the test domain.
            return null;
        }
    }

    /// <summary>A request to the service's designer api on the report server's host, with the user's token.</summary>
    internal class ServiceRequest : SimpleWorkerRequest
    {
        private readonly Call call;

        /// <summary>
        /// Every request is to the designer's PostDesignerAction path with no query string, and its
        /// output goes to a StringWriter that is never read.
        /// </summary>
        public ServiceRequest(Call call)
            : base("api/Designer/PostDesignerAction", string.Empty, new StringWriter())
        {
            this.call = call;
        }

        public override string GetServerName()
        {
            return "127.0.0.1";
        }

        public override int GetLocalPort()
        {
            return call.Port;
        }

        public override string GetKnownRequestHeader(int index)
        {
            // The Host header is the report server's address and port, so a URL built from the
            // request points at that server.
            return index == HeaderHost ? "127.0.0.1:" + call.Port : base.GetKnownRequestHeader(index);
        }

        public override string GetUnknownRequestHeader(string name)
        {
            // Only ReportId and serviceAuthorizationToken are known here. Any other unknown header
            // reads as null.
            return name == "ReportId" ? call.ReportId : name == "serviceAuthorizationToken" ? call.Token : null;
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            // Pairs with a null value are dropped, so a Call without a ReportId or a token sends
            // no such header.
            return new[] { new[] { "ReportId", call.ReportId }, new[] { "serviceAuthorizationToken", call.Token } }.Where(h => h[1] != null).ToArray();
        }
    }
}
