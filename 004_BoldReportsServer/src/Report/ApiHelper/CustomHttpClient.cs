/*
 * An HttpClient with a four-minute timeout (240000 ms) whose constructor installs an
 * application-wide ServicePointManager certificate callback that accepts a server certificate only
 * when SslPolicyErrors is None.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
namespace BoldReports.Server.Report.ApiHelper
{
    internal class CustomHttpClient: HttpClient
    {
        public CustomHttpClient()
        {
            this.Timeout = TimeSpan.FromMilliseconds(240000);
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(SupressCertificateErrors);
        }

        private bool SupressCertificateErrors(
       object sender, X509Certificate certificate, X509Chain chain,
       SslPolicyErrors sslPolicyErrors)
        {

            return sslPolicyErrors == SslPolicyErrors.None;

        }
    }

}
