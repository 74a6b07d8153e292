/*
 * Pairs a cell rectangle with a background of any type.
 */
using System;
using System.Drawing;
namespace BoldReports.Writer

{
    class PdfItemCellModel
    {
        public RectangleF Bounds { get; set; }

        public Object Background { get; set; }
    }
}
