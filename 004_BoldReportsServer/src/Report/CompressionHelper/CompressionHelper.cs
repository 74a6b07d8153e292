/*
 * Compresses Web API JSON responses with GZip or Deflate when the client asks for it.
 * CustomCompression runs after an action and calls CompressionHelper.IsCompressionSupported to
 * check that the request's Accept-Encoding names gzip or deflate. It also checks that the
 * request's Content-Type is JSON. It then reads the response body, compresses it with
 * CompressionHelper.Compress and swaps in new content with matching headers. Both classes read the
 * request headers from HttpContext.Current, so they need a live ASP.NET request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http.Filters;
namespace BoldReports.Server.Report.CompressionHelper
{
    public class CompressionHelper
    {
        /// <summary>
        /// Compress the data using GZip or Deflate method.
        /// </summary>
        /// <param name="data">uncompressed byte array data</param>
        /// <param name="useGZipCompression"></param>
        /// <returns>Compressed Byte array</returns>
        public static byte[] Compress(byte[] data, bool useGZipCompression)
        {
            CompressionLevel compressionLevel = CompressionLevel.Optimal;
            using (MemoryStream msOutput = new MemoryStream())
            {
                if (useGZipCompression)
                {
                    // leaveOpen is true, so disposing the compressor writes its final block while
                    // msOutput stays readable for ToArray below.
                    using (GZipStream gzipStream = new GZipStream(msOutput, compressionLevel, true))
                        gzipStream.Write(data, 0, data.Length);
                }
                else
                {
                    using (DeflateStream deflateStream = new DeflateStream(msOutput, compressionLevel, true))
                        deflateStream.Write(data, 0, data.Length);
                }
                return (msOutput.ToArray());
            }
        }
        /// <summary>
        /// Determines whether client supports compression.
        /// </summary>
        /// <returns>
        /// <c>True</c> if supports compression.
        /// </returns>
        public static bool IsCompressionSupported()
        {
            // A plain substring test with no parsing of q-values: "gzip, deflate, br" passes, and
            // so does a header that lists gzip;q=0.
            string acceptEncodingHeader = HttpContext.Current.Request.Headers["Accept-Encoding"];
            return !string.IsNullOrEmpty(acceptEncodingHeader) && (acceptEncodingHeader.Contains("gzip") || acceptEncodingHeader.Contains("deflate"));
        }
    }
    /// <summary>
    /// Action filter for compressing JSON output based on 'Accept-Encoding' in the header
    /// </summary>
    public class CustomCompression : ActionFilterAttribute
    {
        public override void OnActionExecuted(HttpActionExecutedContext actionContext)
        {
            bool isCompressionSupported = CompressionHelper.IsCompressionSupported();
            // The request's Content-Type decides whether the body is treated as JSON, not the
            // response's, so a GET with no Content-Type header is never compressed.
            string contentType = HttpContext.Current.Request.Headers["Content-Type"];
            // Checking for valid Content-Type
            if (isCompressionSupported && !string.IsNullOrEmpty(contentType) && contentType.Contains("application/json") && actionContext.Response != null && actionContext.Response.Content != null)
            {
                string acceptEncodingHeader = HttpContext.Current.Request.Headers["Accept-Encoding"];
                var content = actionContext.Response.Content;
                // Result blocks until the whole body is buffered in memory.
                var bytes = content == null ? null : content.ReadAsByteArrayAsync().Result;
                MemoryStream ms = new MemoryStream(bytes);
                // When both encodings are accepted, gzip wins.
                if (acceptEncodingHeader.Contains("gzip"))
                {
                    actionContext.Response.Content = new ByteArrayContent(CompressionHelper.Compress(ms.ToArray(), true));
                    // The new ByteArrayContent starts without the original headers, so
                    // Content-Type is set again as application/json next to the Content-encoding
                    // value.
                    actionContext.Response.Content.Headers.Remove("Content-Type");
                    actionContext.Response.Content.Headers.Add("Content-encoding", "gzip");
                    actionContext.Response.Content.Headers.Add("Content-Type", "application/json");
                }
                else if (acceptEncodingHeader.Contains("deflate"))
                {
                    actionContext.Response.Content = new ByteArrayContent(CompressionHelper.Compress(ms.ToArray(), false));
                    actionContext.Response.Content.Headers.Remove("Content-Type");
                    actionContext.Response.Content.Headers.Add("Content-encoding", "deflate");
                    actionContext.Response.Content.Headers.Add("Content-Type", "application/json");
                }
            }
            base.OnActionExecuted(actionContext);
        }
    }
}
