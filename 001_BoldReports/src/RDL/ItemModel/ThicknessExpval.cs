/*
 * Stores four non-negative edge lengths used for padding. Every setter clamps with Math.Max
 * against zero, so a negative value becomes 0. This applies whether the value comes from either
 * constructor, a direct assignment, or JSON deserialization that sets the properties. The
 * parameterless constructor leaves all edges at 0.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the ThicknessExpval.
    /// </summary>
    [JsonObject]
    internal class ThicknessExpval
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThicknessExpval"/> class.
        /// </summary>
        public ThicknessExpval()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThicknessExpval"/> class.
        /// </summary>
        public ThicknessExpval(double uniformLength)
        {
            // The chained assignment passes the same value through every setter. For example, new
            // ThicknessExpval(-2) gives 0 on all four sides, and 3 gives 3 on each.
            this.Top = this.Right = this.Left = this.Bottom = uniformLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThicknessExpval"/> class.
        /// </summary>
        public ThicknessExpval(double left, double top, double right, double bottom)
        {
            // The arguments arrive in left, top, right, bottom order but are assigned in another
            // order. This does not matter, since each setter touches only its own field. For
            // example, (5, -1, 2, 0) gives Left 5, Top 0, Right 2, Bottom 0.
            this.Bottom = bottom;
            this.Left = left;
            this.Right = right;
            this.Top = top;
        }

        /// <summary>
        /// Gets or sets the Bottom.
        /// </summary>
        [JsonProperty]
        public double Bottom
        {
            get
            {
                return this._bottom;
            }

            set
            {
                this._bottom = System.Math.Max(value, 0);
            }
        }

        /// <summary>
        /// Gets or sets the Left.
        /// </summary>
        [JsonProperty]
        public double Left
        {
            get
            {
                return this._left;
            }

            set
            {
                this._left = System.Math.Max(value, 0);
            }
        }

        /// <summary>
        /// Gets or sets the Right
        /// </summary>
        [JsonProperty]
        public double Right
        {
            get
            {
                return this._right;
            }

            set
            {
                this._right = System.Math.Max(value, 0);
            }
        }

        /// <summary>
        /// Gets or sets the Top.
        /// </summary>
        [JsonProperty]
        public double Top
        {
            get
            {
                return this._top;
            }

            set
            {
                this._top = System.Math.Max(value, 0);
            }
        }

        /// <summary>
        /// In the shown code, these backing fields are written only through the clamping setters,
        /// so they never hold a negative value.
        /// </summary>
        private double _bottom, _left, _right, _top;
    }
}
