/*
 * Holds eight flags, one for each direction including the four diagonals. Clone produces a new
 * instance with the same flags. Every flag defaults to false, both for a new instance and for any
 * direction absent from the JSON.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ChartNoMoveDirectionExpVal
    {
        

        #region Properties
        [JsonProperty]
        public bool Up { get; set; }
        [JsonProperty]
        public bool Left { get; set; }
        [JsonProperty]
        public bool Right { get; set; }
        [JsonProperty]
        public bool Down { get; set; }
        [JsonProperty]
        public bool UpLeft { get; set; }
        [JsonProperty]
        public bool UpRight { get; set; }
        [JsonProperty]
        public bool DownLeft { get; set; }
        [JsonProperty]
        public bool DownRight { get; set; }


        #endregion
        #region public method
        /// <summary>
        /// This Clone is public, while the others in this group are internal. Since all members are
        /// bools, a plain member-by-member assignment yields a full copy.
        /// </summary>
        public object Clone()
        {
            ChartNoMoveDirectionExpVal chartNoMoveDirectionExpVal = new ChartNoMoveDirectionExpVal();
            chartNoMoveDirectionExpVal.Up = this.Up;
            chartNoMoveDirectionExpVal.Left = this.Left;
            chartNoMoveDirectionExpVal.Right = this.Right;
            chartNoMoveDirectionExpVal.Down = this.Down;
            chartNoMoveDirectionExpVal.UpLeft = this.UpLeft;
            chartNoMoveDirectionExpVal.UpRight = this.UpRight;
            chartNoMoveDirectionExpVal.DownLeft = this.DownLeft;
            chartNoMoveDirectionExpVal.DownRight = this.DownRight;

            return chartNoMoveDirectionExpVal;
        }
        #endregion

    }
}
