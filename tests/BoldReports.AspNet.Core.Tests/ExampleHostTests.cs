/*
 * Starts the example web host in process through WebApplicationFactory, fetches the root page and
 * /Builders over HTTP, and checks the returned HTML with string and regex asserts. IClassFixture
 * makes xUnit build one factory for the whole class, so every test shares one running host. Each
 * test pulls out the page's single script element and compares fragments of its text against exact
 * expected option literals.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace BoldReports.AspNet.Core.Tests
{
    /// <summary>
    /// Jobs T1-T5: the example host's pages, rendered in process, hold each control's container and one
    /// script that initialises it with the options given.
    /// </summary>
    public class ExampleHostTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly WebApplicationFactory<Program> factory;

        public ExampleHostTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        private string Get(string path)
        {
            // Each call makes a new client and blocks on the result; a status that is not a
            // success makes GetStringAsync throw, which fails the test.
            return factory.CreateClient().GetStringAsync(path).Result;
        }

        private static string Script(string html)
        {
            // Singleline lets the dot cross line breaks, and the lazy .*? stops at the first
            // closing tag. Assert.Single fails unless the page has exactly one script element,
            // then returns that match; group 1 is its body.
            return Assert.Single(Regex.Matches(html, "<script[^>]*>(.*?)</script>", RegexOptions.Singleline)).Groups[1].Value;
        }

        [Fact]
        public void T1_ReportViewerTagRendersContainerAndOptions()
        {
            string html = Get("/");
            Assert.Contains("<div id=\"viewer\"></div>", html);
            // All whitespace is removed, so the expected literals below contain no spaces and the
            // script's indentation does not matter.
            string script = Regex.Replace(Script(html), @"\s+", "");
            Assert.Contains("$(\"#viewer\").boldReportViewer({\"reportServiceUrl\":\"/reportservice/api/Viewer\",\"reportPath\":\"sales.rdlc\",\"processingMode\":\"Local\"", script);
            // After the quoted options, toolbarSettings, exportSettings and dataSources appear as
            // unquoted keys, and these asserts pin that layout.
            Assert.Contains(",toolbarSettings:{\"items\":21,\"showTooltip\":false}", script);
            Assert.Contains(",exportSettings:{\"excelFormat\":\"Excel2016\",\"exportOptions\":5}", script);
            // The closing "}});" checks that dataSources comes last and ends the call.
            Assert.Contains(",dataSources:{\"name\":\"SalesData\",\"value\":[{\"Region\":\"North\",\"Amount\":120.5},{\"Region\":\"South\",\"Amount\":80}]}});", script);
        }

        [Fact]
        public void T2_ReportDesignerTagRendersContainerAndOptions()
        {
            string html = Get("/");
            Assert.Contains("<div id=\"designer\"></div>", html);
            Assert.Contains("$(\"#designer\").boldReportDesigner({\"serviceUrl\":\"/reportservice/api/Designer\",\"reportPath\":\"sales.rdl\",toolbarSettings:{\"showToolbar\":false}});",
                Regex.Replace(Script(html), @"\s+", ""));
        }

        [Fact]
        public void T3_DataManagerTagRendersWindowVariable()
        {
            string html = Get("/");
            Assert.Contains("<div id=\"salesData\"></div>", html);
            // This script is not stripped of whitespace, so the spaces around "=" must match
            // exactly.
            Assert.Contains("window.salesData = ej.DataManager({\"url\":\"/api/sales\",", Script(html));
            Assert.Contains("\"adaptor\":\"UrlAdaptor\",\"crossDomain\":true});", Script(html));
        }

        [Fact]
        public void T4_ScriptManagerRendersEveryRegisteredScriptOnce()
        {
            string script = Script(Get("/"));
            // All initialisation sits inside one jQuery ready callback.
            Assert.StartsWith("$(function($){", script);
            // Exactly one match per control; a control registered twice would print a second call.
            Assert.Single(Regex.Matches(script, "boldReportViewer\\("));
            Assert.Single(Regex.Matches(script, "boldReportDesigner\\("));
            Assert.Single(Regex.Matches(script, "ej\\.DataManager\\("));
        }

        [Fact]
        public void T5_BuildersRenderContainersAndScripts()
        {
            string html = Get("/Builders");
            // Containers are looked for only after "<body>"; if that tag is missing, IndexOf gives
            // -1 and Substring throws.
            string body = html.Substring(html.IndexOf("<body>"));
            Assert.Contains("<div id=\"viewer\"></div>", body);
            Assert.Contains("<div id=\"designer\"></div>", body);
            Assert.Contains("<div id=\"salesData\"></div>", body);
            string script = Script(html);
            // On the builders page every key is quoted, dataSources is an array, and the keys come
            // in a different order than in T1; the script keeps its whitespace here.
            Assert.Contains("$(\"#viewer\").boldReportViewer({\"reportServiceUrl\":\"/reportservice/api/Viewer\",\"reportPath\":\"sales.rdlc\","
                + "\"dataSources\":[{\"name\":\"SalesData\",\"value\":[{\"Region\":\"North\",\"Amount\":120.5}]}],"
                + "\"toolbarSettings\":{\"items\":17,\"showTooltip\":false},\"exportSettings\":{\"exportOptions\":1},\"processingMode\":\"Local\"});", script);
            Assert.Contains("$(\"#designer\").boldReportDesigner({\"serviceUrl\":\"/reportservice/api/Designer\",\"toolbarSettings\":{\"showToolbar\":false}});", script);
            Assert.Contains("window.salesData = ej.DataManager({\"url\":\"/api/sales\",", script);
        }
    }
}
