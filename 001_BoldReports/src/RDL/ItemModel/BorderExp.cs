using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Holds the expression keys of an item's border: a default side and the four side overrides.
    /// </summary>
    [JsonObject]
    internal class BorderExp
    {
        [JsonProperty]
        public BorderExpProperties Default { get; set; }

        [JsonProperty]
        public BorderExpProperties TopBorder { get; set; }

        [JsonProperty]
        public BorderExpProperties LeftBorder { get; set; }

        [JsonProperty]
        public BorderExpProperties RightBorder { get; set; }

        [JsonProperty]
        public BorderExpProperties BottomBorder { get; set; }
    }

    /// <summary>
    /// Holds the expression keys of one border side and its defined width.
    /// </summary>
    [JsonObject]
    internal class BorderExpProperties
    {
        [JsonProperty]
        public string BorderBrush { get; set; }

        [JsonProperty]
        public string BorderStyle { get; set; }

        [JsonProperty]
        public string Thickness { get; set; }

        [JsonProperty]
        public Size ThicknessSize { get; set; }

        internal object Clone()
        {
            BorderExpProperties objExp = new BorderExpProperties();
            objExp.BorderBrush = this.BorderBrush;
            objExp.BorderStyle = this.BorderStyle;
            objExp.Thickness = this.Thickness;
            objExp.ThicknessSize = this.ThicknessSize;
            return objExp;
        }
    }
}
