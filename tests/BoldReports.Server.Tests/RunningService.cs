/*
 * Starts the report service through the repository's start script, in a temporary run folder and
 * on free loopback ports, then gets an access token for later requests. The constructor fixes the
 * environment that every script run receives, runs the script with no argument to start it, and
 * fetches the token. Dispose runs the same script with stop and then removes the folder. Send and
 * Post build URLs under reportservice/api and add the token header, and StoreItem reads the store
 * file kept inside the run folder. As an xUnit class fixture, one instance serves every test of a
 * class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BoldReports.Server.Tests
{
    /// <summary>
    /// The report service as the README starts it (004_BoldReportsServer/start.sh: nginx, fastcgi-mono-server4, the
    /// report-server stand-in) on free ports with its own run folder, and a client that posts as the
    /// browser components do, with the stand-in user's token.
    /// </summary>
    public sealed class RunningService : IDisposable
    {
        /// <summary>
        /// The repository root comes from an assembly metadata entry named RepoRoot. First throws
        /// if the build did not set that entry, so the fixture fails at once.
        /// </summary>
        internal static readonly string Root = typeof(RunningService).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

        /// <summary>
        /// The stop call reuses this environment, so the script sees the same run folder and ports
        /// it started with.
        /// </summary>
        private readonly Dictionary<string, string> environment;

        public RunningService()
        {
            RunPath = Path.Combine(Path.GetTempPath(), "boldreports-service-tests-" + Guid.NewGuid().ToString("N"));
            // This is the public port the client uses. Two more free ports are passed to the
            // script through environment variables for the processes behind it.
            int port = FreePort();
            environment = new Dictionary<string, string>
            {
                { "BOLDREPORTS_RUN", RunPath }, { "BOLDREPORTS_PORT", port.ToString() }, { "BOLDREPORTS_FASTCGI_PORT", FreePort().ToString() },
                { "BOLDREPORTS_REPORTSERVER_PORT", FreePort().ToString() }
            };
            // An empty argument starts the service. Its output goes to start-.log in the run
            // folder.
            Start(string.Empty);
            Url = "http://127.0.0.1:" + port + "/";
            // A password-grant form is posted to Token, and the access_token field of the JSON
            // answer becomes Token. Each .Result blocks until the answer has arrived.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "grant_type", "password" }, { "username", "admin" }, { "password", "admin" } });
            Token = (string)JObject.Parse(Client.PostAsync(Url + "Token", form).Result.Content.ReadAsStringAsync().Result)["access_token"];
        }

        public HttpClient Client { get; } = new HttpClient { Timeout = TimeSpan.FromMinutes(5) };

        public string Url { get; }

        public string RunPath { get; }

        public string Token { get; }

        /// <summary>The stand-in's store item of the given name.</summary>
        public JToken StoreItem(string name)
        {
            // First throws when no item has the given name. ServiceHost.StoreItem returns null in
            // that case instead.
            return JArray.Parse(File.ReadAllText(Path.Combine(RunPath, "store", "items.json"))).First(i => (string)i["Name"] == name);
        }

        /// <summary>Sends a request to the service (api/...) with the token and the given headers.</summary>
        public HttpResponseMessage Send(HttpMethod method, string api, HttpContent content = null, bool token = true, params string[] headers)
        {
            // api is appended as given, so it may carry a query string, as the GetResource calls
            // do.
            var request = new HttpRequestMessage(method, Url + "reportservice/api/" + api) { Content = content };
            if (token)
                request.Headers.Add("serviceAuthorizationToken", "bearer " + Token);
            // headers holds names and values in turn. For example ("ReportId", "7") adds one
            // header, and a trailing name with no value is skipped.
            for (int i = 0; i + 1 < headers.Length; i += 2)
                request.Headers.Add(headers[i], headers[i + 1]);
            return Client.SendAsync(request).Result;
        }

        /// <summary>Posts JSON to the service and reads the answer as JSON.</summary>
        public JToken Post(string api, object body, bool token = true, params string[] headers)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // The body is parsed whatever the status code. A refused request answers with a JSON
            // null, which RequestWithoutTokenIsRefused checks.
            return JToken.Parse(Send(HttpMethod.Post, api, content, token, headers).Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            // Stop runs first and throws if the script fails, in which case the folder stays. An
            // IOException from the delete is swallowed.
            Start("stop");
            try
            {
                Directory.Delete(RunPath, true);
            }
            catch (IOException)
            {
            }
        }

        private void Start(string argument)
        {
            // The log name includes the argument, so start and stop logs stay apart. The folder is
            // created first so that the shell redirect has somewhere to write.
            string log = Path.Combine(RunPath, "start-" + argument + ".log");
            Directory.CreateDirectory(RunPath);
            // The script path is relative, so the working directory must be the repository root.
            // The log path is single-quoted inside the double-quoted -c command.
            var info = new ProcessStartInfo("bash", "-c \"bash 004_BoldReportsServer/start.sh " + argument + " > '" + log + "' 2>&1\"") { WorkingDirectory = Root, UseShellExecute = false };
            foreach (var variable in environment)
                info.EnvironmentVariables[variable.Key] = variable.Value;
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                // A non-zero exit throws with the script's whole log as the message.
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("start.sh " + argument + " failed: " + File.ReadAllText(log));
            }
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose a free port, which is read back and then
            // released for the service to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
