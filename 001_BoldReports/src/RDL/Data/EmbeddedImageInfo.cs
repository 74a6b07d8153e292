namespace BoldReports.RDL.Data
{
    using BoldReports.RDL.Internal;
    using Newtonsoft.Json;

    /// <summary>
    /// Holds the name, the bytes and the format of an embedded or external image.
    /// </summary>
    [JsonObject]
    internal class EmbeddedImageInfo
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public byte[] Data { get; set; }

        [JsonProperty]
        public ImageFormats ImageFormat { get; set; }
    }
}
