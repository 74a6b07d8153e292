/*
 * Pairs a cell rectangle with a background value of unspecified type.
 */
using System.Drawing;
namespace BoldReports.WPF
{
    internal class PdfItemCellModel
    {
        #region Properties

        public RectangleF Bounds { get; set; }

        public object Background { get; set; }

        #endregion
    }
}
