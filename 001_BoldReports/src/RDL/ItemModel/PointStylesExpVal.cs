/*
 * Pairs an item style with a chart marker for a chart point. Clone copies both.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;


namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class PointStylesExpVal
    {
        #region Properties
        [JsonProperty]
        public ItemStyleExpVal Style { get; set; }
        [JsonProperty]
        public ChartMarkerExpVal ChartMarker { get; set; }
        #endregion

        /// <summary>
        /// Delegates to ItemStyleExpVal.Clone and ChartMarkerExpVal.Clone, so the depth of the copy
        /// follows theirs. Either part left null stays null.
        /// </summary>
        internal object Clone()
        {
            PointStylesExpVal pointStylesExpVal = new PointStylesExpVal();
            pointStylesExpVal.Style = this.Style !=null ? this.Style.Clone() as ItemStyleExpVal : null;
            pointStylesExpVal.ChartMarker = this.ChartMarker != null ? this.ChartMarker.Clone() as ChartMarkerExpVal : null;
            return pointStylesExpVal;
        }
    }
}
