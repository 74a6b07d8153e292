// Stand-in for the maker's spreadsheet library (Syncfusion.XlsIO): the picture shapes that 001's
// ExcelWriterAdv places for images, charts, gauges and maps, sizes, hides the outline of, and links.
// Own code, written from those callers; hands on to ClosedXML.
namespace Syncfusion.XlsIO
{
    /// <summary>
    /// A shape on a worksheet.
    /// </summary>
    public interface IShape
    {
    }

    /// <summary>
    /// A picture on a worksheet.
    /// </summary>
    public interface IPictureShape : IShape
    {
        /// <summary>Sets the height in pixels.</summary>
        int Height { set; }

        /// <summary>Sets the width in pixels.</summary>
        int Width { set; }
    }
}

namespace Syncfusion.XlsIO.Implementation.Shapes
{
    using ClosedXML.Excel.Drawings;

    /// <summary>
    /// A shape, with its outline.
    /// </summary>
    public abstract class ShapeImpl : IShape
    {
        private readonly ShapeLineFormat line = new ShapeLineFormat();

        /// <summary>
        /// Gets the outline of the shape.
        /// </summary>
        public ShapeLineFormat Line
        {
            get { return this.line; }
        }
    }

    /// <summary>
    /// The outline of a shape. Pictures are written without an outline, so only the setting is kept.
    /// </summary>
    public class ShapeLineFormat
    {
        /// <summary>Gets or sets whether the outline shows.</summary>
        public bool Visible { get; set; }
    }

    internal class PictureShape : ShapeImpl, IPictureShape
    {
        internal PictureShape(IXLPicture picture)
        {
            this.Picture = picture;
        }

        internal IXLPicture Picture { get; private set; }

        public int Height
        {
            set { this.Picture.Height = value; }
        }

        public int Width
        {
            set { this.Picture.Width = value; }
        }
    }
}
