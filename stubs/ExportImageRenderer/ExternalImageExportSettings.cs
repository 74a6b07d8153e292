// Stand-in for the browser that runs the client script of the Report Viewer (not in this repository) to draw the
// charts, gauges and maps of an export. 001's ExportComponentConverter, with ExportResources.BrowserType External,
// writes an HTML page that loads <token>_jsonModels.js ("var data =JSON.parse('...');", the JSON models of the items)
// and hands the page's URL to ExportSettings.GetImageFromHTML, which answers {item name: base64 PNG}. This one reads
// the models the page loads and draws each item as a plain PNG of the item's size: a white box with a grey border.
namespace BoldReports.Stubs.ExportImageRenderer
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text.RegularExpressions;
    using BoldReports.Writer;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Export settings whose GetImageFromHTML draws the items of the converter's page as plain images.
    /// </summary>
    public class ExternalImageExportSettings : ExportSettings
    {
        /// <summary>
        /// Gets the names of the items drawn, in the order they were drawn.
        /// </summary>
        public List<string> DrawnItems { get; } = new List<string>();

        /// <summary>
        /// Draws the items whose JSON models the page at the URL loads.
        /// </summary>
        /// <param name="url">The file URL of the converter's HTML page.</param>
        /// <returns>The images as JSON: the base64 PNG of each item by its name.</returns>
        public override string GetImageFromHTML(string url)
        {
            string htmlPath = new Uri(url).LocalPath;
            Match script = Regex.Match(File.ReadAllText(htmlPath), "<script src='([^']*_jsonModels\\.js)'");
            string scriptText = File.ReadAllText(Path.Combine(Path.GetDirectoryName(htmlPath), Path.GetFileName(script.Groups[1].Value)));
            int start = scriptText.IndexOf("JSON.parse('", StringComparison.Ordinal) + "JSON.parse('".Length;
            string json = scriptText.Substring(start, scriptText.LastIndexOf("');", StringComparison.Ordinal) - start).Replace("\\\r\\\n", "\\r\\n");

            Dictionary<string, string> images = new Dictionary<string, string>();
            foreach (JObject model in JArray.Parse(json))
            {
                string name = (string)model["ItemName"];
                if (string.IsNullOrEmpty(name))
                {
                    name = (string)model["Name"];
                }
                int width = Math.Max(1, (int)Math.Round(model.Value<double?>("Width") ?? 1));
                int height = Math.Max(1, (int)Math.Round(model.Value<double?>("Height") ?? 1));
                using (Bitmap bitmap = new Bitmap(width, height))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                using (MemoryStream stream = new MemoryStream())
                {
                    graphics.Clear(Color.White);
                    graphics.DrawRectangle(Pens.Gray, 0, 0, width - 1, height - 1);
                    bitmap.Save(stream, ImageFormat.Png);
                    images[name] = Convert.ToBase64String(stream.ToArray());
                }
                this.DrawnItems.Add(name);
            }
            return JsonConvert.SerializeObject(images);
        }
    }
}
