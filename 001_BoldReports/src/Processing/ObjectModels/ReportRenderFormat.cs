/*
 * Describes the render format exposed as Globals.RenderFormat: a format name and whether output is
 * interactive, both serialized to JSON.
 */
namespace BoldReports.Processing.ObjectModels
{
    #region Namespaces

    using Newtonsoft.Json;

    #endregion

    [JsonObject]
    public class ReportRenderFormat
    {
        #region Public Properties

        [JsonProperty]
        public bool IsInteractive { get; internal set; }

        [JsonProperty]
        public string Name { get; internal set; }

        #endregion
    }
}
