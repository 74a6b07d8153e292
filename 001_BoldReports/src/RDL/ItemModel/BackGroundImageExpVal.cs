/*
 * Holds the settings of a background image as serializable values: where the image comes from, its
 * value, MIME type, repeat mode, transparent color and position. Clone produces a new instance
 * that carries the same values.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class BackGroundImageExpVal
    {
        #region Properties
        [JsonProperty]
        public Source Source { get; set; }
        [JsonProperty]
        public string Value { get; set; }
        [JsonProperty]
        public string MimeType { get; set; }
        [JsonProperty]
        public string BackgroundRepeat { get; set; }
        [JsonProperty]
        public string TransparentColor { get; set; }
        [JsonProperty]
        public Position Position { get; set; }
        #endregion

        #region public method
        /// <summary>
        /// Builds a new instance and assigns each property straight across without calling Clone on
        /// any of them, so Source and Position are taken as they are. The return type is object, so
        /// callers cast the result.
        /// </summary>
        internal object Clone()
        {
            BackGroundImageExpVal backGroundImageExpVal = new BackGroundImageExpVal();
            backGroundImageExpVal.Source = this.Source;
            backGroundImageExpVal.Value = this.Value;
            backGroundImageExpVal.MimeType = this.MimeType;
            backGroundImageExpVal.BackgroundRepeat = this.BackgroundRepeat;
            backGroundImageExpVal.TransparentColor = this.TransparentColor;
            backGroundImageExpVal.Position = this.Position;
            return backGroundImageExpVal;
        }
        #endregion

    }
}
