/*
 * Models an item's border as one default side plus four per-side overrides, each a
 * BorderExpvalProperties with thickness, radius, brush and style. Clone builds a deep copy: each
 * non-null side is copied through its own Clone, and null sides stay null. Dispose clears the
 * brush of every side that is present, then drops all five references. A new side starts with a
 * thickness of 1.3333 and a Black brush unless ReportUtil.IsSerializer is set when it is
 * constructed; in that case it starts at 0 and null.
 */
using Newtonsoft.Json;
using BoldReports.Base.Utils;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the BorderExpval.
    /// </summary>
    [JsonObject]
    internal class BorderExpval
    {
        /// <summary>
        /// Gets or sets the Default.
        /// </summary>
        [JsonProperty]
        public BorderExpvalProperties Default { get; set; }


        /// <summary>
        /// Gets or sets the TopBorder.
        /// </summary>
        [JsonProperty]
        public BorderExpvalProperties TopBorder { get; set; }


        /// <summary>
        /// Gets or sets the LeftBorder.
        /// </summary>
        [JsonProperty]
        public BorderExpvalProperties LeftBorder { get; set; }


        /// <summary>
        /// Gets or sets the RightBorder.
        /// </summary>
        [JsonProperty]
        public BorderExpvalProperties RightBorder { get; set; }


        /// <summary>
        /// Gets or sets the BottomBorder.
        /// </summary>
        [JsonProperty]
        public BorderExpvalProperties BottomBorder { get; set; }


        /// <summary>
        /// Automated clone.
        /// </summary>
        internal object Clone()
        {
            BorderExpval objVal = new BorderExpval();
            // Each side is cloned separately, so the copy shares no BorderExpvalProperties
            // instance with the source. The shown Clone always returns a BorderExpvalProperties,
            // so the as cast gives null only for a side that was already null.
            objVal.Default = this.Default != null ? (this.Default.Clone() as BorderExpvalProperties) : null;
            objVal.TopBorder = this.TopBorder != null ? (this.TopBorder.Clone() as BorderExpvalProperties) : null;
            objVal.LeftBorder = this.LeftBorder != null ? (this.LeftBorder.Clone() as BorderExpvalProperties) : null;
            objVal.RightBorder = this.RightBorder != null ? (this.RightBorder.Clone() as BorderExpvalProperties) : null;
            objVal.BottomBorder = this.BottomBorder != null ? (this.BottomBorder.Clone() as BorderExpvalProperties) : null;

            return objVal;
        }


        /// <summary>
        /// Garbage collection.
        /// </summary>
        public void Dispose()
        {
            // Every side is checked on its own because any of them may be null. Dispose on a side
            // only nulls its brush, so that object keeps its thickness, radius and style.
            if(Default != null)
            {
                Default.Dispose();
            }
            if (BottomBorder != null)
            {
                BottomBorder.Dispose();
            }
            if (TopBorder != null)
            {
                TopBorder.Dispose();
            }
            if (LeftBorder != null)
            {
                LeftBorder.Dispose();
            }
            if (RightBorder != null)
            {
                RightBorder.Dispose();
            }

            // The references are dropped after the sides are cleared, so a later Clone of this
            // border gives all-null sides.
            Default = null;
            BottomBorder = null;
            TopBorder = null;
            LeftBorder = null;
            RightBorder = null;
        }
    }


    /// <summary>
    /// Defines the BorderExpvalProperties.
    /// </summary>
    [JsonObject]
    internal class BorderExpvalProperties
    {
        /// <summary>
        /// Gets or sets the Thickness.
        /// </summary>
        [JsonProperty]
        internal double Thickness { get; set; }


        /// <summary>
        /// Gets or sets the BorderRadius.
        /// </summary>
        [JsonProperty]
        internal double BorderRadius { get; set; }


        /// <summary>
        /// Gets or sets the BorderBrush.
        /// </summary>
        [JsonProperty]
        internal string BorderBrush { get; set; }


        /// <summary>
        /// Gets or sets the BorderStyle.
        /// </summary>
        [JsonProperty]
        internal BorderStyles BorderStyle { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BorderExpvalProperties"/> class.
        /// </summary>
        public BorderExpvalProperties()
        {
            // The flag is read once, at construction. When it is set, the side keeps the runtime
            // defaults (thickness 0, brush null). Otherwise it starts at 1.3333 with a Black
            // brush.
            if(!BoldReports.Base.Utils.ReportUtil.IsSerializer)
            {
                Thickness = 1.3333;
                BorderBrush = "Black";
            }
        }


        /// <summary>
        /// Automated clone.
        /// </summary>
        internal object Clone()
        {
            // The new instance first takes the constructor defaults for the current flag. The four
            // assignments below then overwrite them, so the copy matches its source whatever the
            // flag is.
            BorderExpvalProperties objVal = new BorderExpvalProperties();
            objVal.Thickness = this.Thickness;
            objVal.BorderRadius = this.BorderRadius;
            objVal.BorderBrush = this.BorderBrush;
            objVal.BorderStyle = this.BorderStyle;

            return objVal;
        }


        /// <summary>
        /// Garbage collection.
        /// </summary>
        public void Dispose()
        {
            this.BorderBrush = null;
        }
    }
}
