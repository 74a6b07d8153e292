/*
 * Holds a report item's page-break settings: where the break falls, whether it is turned off, and
 * whether page numbering restarts. Clone copies these three values into a new instance, so
 * changing the copy leaves the source untouched.
 */
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the PageBreak .
    /// </summary>
    internal class PageBreakExpVal
    {
        /// <summary>
        /// Gets or sets the BreakLocation.
        /// </summary>
        public BreakLocation BreakLocation { get; set; }

        /// <summary>
        /// Gets or sets the Disabled.
        /// </summary>
        public bool Disabled { get; set; }

        /// <summary>
        /// Gets or sets the ResetPageNumber.
        /// </summary>
        public bool ResetPageNumber { get; set; }


        /// <summary>
        /// Clones the object.
        /// </summary>
        internal object Clone()
        {
            PageBreakExpVal objValExp = new PageBreakExpVal();
            objValExp.BreakLocation = this.BreakLocation;
            objValExp.Disabled = this.Disabled;
            objValExp.ResetPageNumber = this.ResetPageNumber;

            // The copy is returned as object, so callers must cast it back to PageBreakExpVal.
            return objValExp;

        }
    }
}
