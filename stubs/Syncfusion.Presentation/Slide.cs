// Stand-in for the maker's presentation library (Syncfusion.Presentation): the slide and the shapes,
// pictures and tables that 001's Writer/PresentationWriter.cs places on it for each report item. Own code,
// written from that caller; written as PresentationML by DocumentFormat.OpenXml. Positions and sizes are
// in points.
namespace Syncfusion.Presentation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using DocumentFormat.OpenXml;
    using A = DocumentFormat.OpenXml.Drawing;
    using P = DocumentFormat.OpenXml.Presentation;

    /// <summary>
    /// A slide.
    /// </summary>
    public interface ISlide
    {
        /// <summary>Gets the shapes, in drawing order.</summary>
        ShapeCollection Shapes { get; }

        /// <summary>Gets the size of the slide.</summary>
        SlideSize SlideSize { get; }
    }

    /// <summary>
    /// A shape: a rectangle, a line or a text box.
    /// </summary>
    public interface IShape
    {
        /// <summary>Sets the name.</summary>
        string ShapeName { set; }

        /// <summary>Gets the fill.</summary>
        FillFormat Fill { get; }

        /// <summary>Gets the outline.</summary>
        ILineFormat LineFormat { get; }

        /// <summary>Sets the clockwise rotation in degrees.</summary>
        int Rotation { set; }

        /// <summary>Gets the text.</summary>
        ITextBody TextBody { get; }
    }

    /// <summary>
    /// A picture; its fill and text are not drawn.
    /// </summary>
    public interface IPicture : IShape
    {
    }

    /// <summary>
    /// A table.
    /// </summary>
    public interface ITable
    {
        /// <summary>Gets the rows.</summary>
        RowCollection Rows { get; }

        /// <summary>Sets whether the first row is styled as a header.</summary>
        bool HasHeaderRow { set; }
    }

    /// <summary>
    /// A row of a table.
    /// </summary>
    public interface IRow
    {
        /// <summary>Gets the cells.</summary>
        CellCollection Cells { get; }

        /// <summary>Sets the height.</summary>
        double Height { set; }
    }

    /// <summary>
    /// A cell of a table.
    /// </summary>
    public interface ICell
    {
        /// <summary>Gets the borders.</summary>
        CellBorders CellBorders { get; }

        /// <summary>Sets how many columns the cell spans.</summary>
        int ColumnSpan { set; }

        /// <summary>Sets how many rows the cell spans.</summary>
        int RowSpan { set; }

        /// <summary>Sets the width of the cell's column.</summary>
        double ColumnWidth { set; }

        /// <summary>Gets the fill.</summary>
        FillFormat Fill { get; }

        /// <summary>Gets the text.</summary>
        ITextBody TextBody { get; }
    }

    /// <summary>
    /// The size of a slide; the presentation takes the size of its first slide.
    /// </summary>
    public class SlideSize
    {
        internal SlideSize()
        {
            this.Width = 720;
            this.Height = 540;
        }

        /// <summary>Gets or sets the named size (kept; the width and height are written).</summary>
        public SlideSizeType Type { get; set; }

        /// <summary>Gets or sets the width.</summary>
        public double Width { get; set; }

        /// <summary>Gets or sets the height.</summary>
        public double Height { get; set; }
    }

    /// <summary>
    /// The shapes of a slide.
    /// </summary>
    public class ShapeCollection
    {
        private readonly List<object> items = new List<object>();

        internal ShapeCollection()
        {
        }

        internal List<object> Items
        {
            get { return this.items; }
        }

        /// <summary>Adds a rectangle or a line in the given bounds.</summary>
        public IShape AddShape(AutoShapeType type, double left, double top, double width, double height)
        {
            return this.Add(new Shape(type == AutoShapeType.Line ? A.ShapeTypeValues.Line : A.ShapeTypeValues.Rectangle, type == AutoShapeType.Line, left, top, width, height));
        }

        /// <summary>Adds a text box in the given bounds.</summary>
        public IShape AddTextBox(double left, double top, double width, double height)
        {
            return this.Add(new Shape(A.ShapeTypeValues.Rectangle, false, left, top, width, height));
        }

        /// <summary>Adds a picture in the given bounds.</summary>
        /// <param name="image">Image file data (PNG, JPEG, GIF, BMP, TIFF, EMF or WMF).</param>
        public IPicture AddPicture(Stream image, double left, double top, double width, double height)
        {
            MemoryStream data = new MemoryStream();
            if (image.CanSeek)
            {
                image.Position = 0;
            }

            image.CopyTo(data);
            return this.Add(new Picture(data.ToArray(), left, top, width, height));
        }

        /// <summary>Adds a table in the given bounds, with equal rows and columns until they are sized.</summary>
        public ITable AddTable(int rowCount, int columnCount, double left, double top, double width, double height)
        {
            return this.Add(new Table(rowCount, columnCount, left, top, width, height));
        }

        private T Add<T>(T item)
        {
            this.items.Add(item);
            return item;
        }
    }

    /// <summary>
    /// The rows of a table.
    /// </summary>
    public class RowCollection : IEnumerable<IRow>
    {
        private readonly List<Row> rows;

        internal RowCollection(List<Row> rows)
        {
            this.rows = rows;
        }

        /// <summary>Gets the row at an index (from 0).</summary>
        public IRow this[int index]
        {
            get { return this.rows[index]; }
        }

        /// <summary>Gets the number of rows.</summary>
        public int Count
        {
            get { return this.rows.Count; }
        }

        /// <inheritdoc/>
        public IEnumerator<IRow> GetEnumerator()
        {
            foreach (Row row in this.rows)
            {
                yield return row;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// The cells of a row.
    /// </summary>
    public class CellCollection : IEnumerable<ICell>
    {
        private readonly List<Cell> cells;

        internal CellCollection(List<Cell> cells)
        {
            this.cells = cells;
        }

        /// <summary>Gets the cell at an index (from 0).</summary>
        public ICell this[int index]
        {
            get { return this.cells[index]; }
        }

        /// <summary>Gets the number of cells.</summary>
        public int Count
        {
            get { return this.cells.Count; }
        }

        /// <inheritdoc/>
        public IEnumerator<ICell> GetEnumerator()
        {
            foreach (Cell cell in this.cells)
            {
                yield return cell;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// The borders of a table cell; a border draws when its fill has a visible colour.
    /// </summary>
    public class CellBorders
    {
        internal CellBorders()
        {
            this.BorderLeft = new LineFormat(false);
            this.BorderRight = new LineFormat(false);
            this.BorderTop = new LineFormat(false);
            this.BorderBottom = new LineFormat(false);
        }

        /// <summary>Gets the left border.</summary>
        public ILineFormat BorderLeft { get; private set; }

        /// <summary>Gets the right border.</summary>
        public ILineFormat BorderRight { get; private set; }

        /// <summary>Gets the top border.</summary>
        public ILineFormat BorderTop { get; private set; }

        /// <summary>Gets the bottom border.</summary>
        public ILineFormat BorderBottom { get; private set; }
    }

    /// <summary>
    /// What a slide's elements need while they are written: drawing ids and relationships.
    /// </summary>
    internal interface IWriteContext
    {
        uint NextId();

        string Image(byte[] data);

        string Link(string address);
    }

    internal class Slide : ISlide
    {
        internal Slide()
        {
            this.Shapes = new ShapeCollection();
            this.SlideSize = new SlideSize();
        }

        public ShapeCollection Shapes { get; private set; }

        public SlideSize SlideSize { get; private set; }

        internal P.Slide ToXml(IWriteContext context)
        {
            P.ShapeTree tree = new P.ShapeTree(
                new P.NonVisualGroupShapeProperties(
                    new P.NonVisualDrawingProperties { Id = context.NextId(), Name = string.Empty },
                    new P.NonVisualGroupShapeDrawingProperties(),
                    new P.ApplicationNonVisualDrawingProperties()),
                new P.GroupShapeProperties(new A.TransformGroup(
                    new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = 0, Cy = 0 },
                    new A.ChildOffset { X = 0, Y = 0 }, new A.ChildExtents { Cx = 0, Cy = 0 })));
            foreach (object item in this.Shapes.Items)
            {
                Shape shape = item as Shape;
                tree.AppendChild(shape != null ? shape.ToXml(context) : ((Table)item).ToXml(context));
            }

            P.Slide slide = new P.Slide(new P.CommonSlideData(tree), new P.ColorMapOverride(new A.MasterColorMapping()));
            slide.AddNamespaceDeclaration("a", "http://schemas.openxmlformats.org/drawingml/2006/main");
            slide.AddNamespaceDeclaration("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
            slide.AddNamespaceDeclaration("p", "http://schemas.openxmlformats.org/presentationml/2006/main");
            return slide;
        }
    }

    internal class Shape : IShape
    {
        private readonly A.ShapeTypeValues geometry;

        internal Shape(A.ShapeTypeValues geometry, bool line, double left, double top, double width, double height)
        {
            this.geometry = geometry;
            this.Left = left;
            this.Top = top;
            this.Width = width;
            this.Height = height;
            this.Fill = new FillFormat();
            this.LineFormat = new LineFormat(line);
            this.TextBody = new TextBody();
        }

        public string ShapeName { get; set; }

        public FillFormat Fill { get; private set; }

        public ILineFormat LineFormat { get; private set; }

        public int Rotation { get; set; }

        public ITextBody TextBody { get; private set; }

        internal double Left { get; private set; }

        internal double Top { get; private set; }

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        internal virtual OpenXmlElement ToXml(IWriteContext context)
        {
            uint id = context.NextId();
            P.TextBody text = new P.TextBody(((TextBody)this.TextBody).BodyProperties());
            ((TextBody)this.TextBody).WriteParagraphs(text, context.Link);
            return new P.Shape(
                new P.NonVisualShapeProperties(
                    new P.NonVisualDrawingProperties { Id = id, Name = this.ShapeName ?? "Shape " + id },
                    new P.NonVisualShapeDrawingProperties(),
                    new P.ApplicationNonVisualDrawingProperties()),
                this.ShapeProperties(this.Fill.ToXml(context.Image)),
                text);
        }

        /// <summary>
        /// Position, geometry, fill and outline; a negative width or height flips the shape.
        /// </summary>
        protected P.ShapeProperties ShapeProperties(OpenXmlElement fill)
        {
            A.Transform2D transform = new A.Transform2D(
                new A.Offset { X = Units.Emu(Math.Min(this.Left, this.Left + this.Width)), Y = Units.Emu(Math.Min(this.Top, this.Top + this.Height)) },
                new A.Extents { Cx = Units.Emu(Math.Abs(this.Width)), Cy = Units.Emu(Math.Abs(this.Height)) });
            if (this.Width < 0)
            {
                transform.HorizontalFlip = true;
            }

            if (this.Height < 0)
            {
                transform.VerticalFlip = true;
            }

            if (this.Rotation != 0)
            {
                transform.Rotation = this.Rotation * 60000;
            }

            P.ShapeProperties properties = new P.ShapeProperties(transform, new A.PresetGeometry(new A.AdjustValueList()) { Preset = this.geometry });
            if (fill != null)
            {
                properties.AppendChild(fill);
            }

            properties.AppendChild(((LineFormat)this.LineFormat).ToXml<A.Outline>());
            return properties;
        }
    }

    internal class Picture : Shape, IPicture
    {
        private readonly byte[] image;

        internal Picture(byte[] image, double left, double top, double width, double height)
            : base(A.ShapeTypeValues.Rectangle, false, left, top, width, height)
        {
            this.image = image;
        }

        internal override OpenXmlElement ToXml(IWriteContext context)
        {
            uint id = context.NextId();
            return new P.Picture(
                new P.NonVisualPictureProperties(
                    new P.NonVisualDrawingProperties { Id = id, Name = this.ShapeName ?? "Picture " + id },
                    new P.NonVisualPictureDrawingProperties(new A.PictureLocks { NoChangeAspect = true }),
                    new P.ApplicationNonVisualDrawingProperties()),
                new P.BlipFill(new A.Blip { Embed = context.Image(this.image) }, new A.Stretch(new A.FillRectangle())),
                this.ShapeProperties(null));
        }
    }

    internal class Table : ITable
    {
        private readonly List<Row> rows = new List<Row>();
        private readonly double left;
        private readonly double top;

        internal Table(int rowCount, int columnCount, double left, double top, double width, double height)
        {
            this.left = left;
            this.top = top;
            for (int i = 0; i < rowCount; i++)
            {
                this.rows.Add(new Row(columnCount, height / Math.Max(1, rowCount), width / Math.Max(1, columnCount)));
            }

            this.Rows = new RowCollection(this.rows);
        }

        public RowCollection Rows { get; private set; }

        public bool HasHeaderRow { get; set; }

        internal OpenXmlElement ToXml(IWriteContext context)
        {
            int columnCount = 0;
            foreach (Row row in this.rows)
            {
                columnCount = Math.Max(columnCount, row.List.Count);
            }

            A.TableGrid grid = new A.TableGrid();
            double width = 0;
            for (int column = 0; column < columnCount; column++)
            {
                double columnWidth = 0;
                foreach (Row row in this.rows)
                {
                    if (column < row.List.Count)
                    {
                        columnWidth = Math.Max(columnWidth, row.List[column].ColumnWidth);
                    }
                }

                width += columnWidth;
                grid.AppendChild(new A.GridColumn { Width = Units.Emu(columnWidth) });
            }

            bool[,] horizontal = new bool[this.rows.Count, columnCount];
            bool[,] vertical = new bool[this.rows.Count, columnCount];
            for (int r = 0; r < this.rows.Count; r++)
            {
                for (int c = 0; c < this.rows[r].List.Count; c++)
                {
                    Cell cell = this.rows[r].List[c];
                    if (horizontal[r, c] || vertical[r, c])
                    {
                        continue;
                    }

                    for (int i = r; i < Math.Min(this.rows.Count, r + Math.Max(1, cell.RowSpan)); i++)
                    {
                        for (int j = c; j < Math.Min(columnCount, c + Math.Max(1, cell.ColumnSpan)); j++)
                        {
                            horizontal[i, j] = j > c;
                            vertical[i, j] = i > r;
                        }
                    }
                }
            }

            A.Table table = new A.Table(new A.TableProperties { FirstRow = this.HasHeaderRow }, grid);
            double height = 0;
            for (int r = 0; r < this.rows.Count; r++)
            {
                height += this.rows[r].Height;
                A.TableRow row = new A.TableRow { Height = Units.Emu(this.rows[r].Height) };
                for (int c = 0; c < this.rows[r].List.Count; c++)
                {
                    row.AppendChild(this.rows[r].List[c].ToXml(context, horizontal[r, c], vertical[r, c], this.rows.Count - r, columnCount - c));
                }

                table.AppendChild(row);
            }

            uint id = context.NextId();
            return new P.GraphicFrame(
                new P.NonVisualGraphicFrameProperties(
                    new P.NonVisualDrawingProperties { Id = id, Name = "Table " + id },
                    new P.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoGrouping = true }),
                    new P.ApplicationNonVisualDrawingProperties()),
                new P.Transform(new A.Offset { X = Units.Emu(this.left), Y = Units.Emu(this.top) }, new A.Extents { Cx = Units.Emu(width), Cy = Units.Emu(height) }),
                new A.Graphic(new A.GraphicData(table) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/table" }));
        }
    }

    internal class Row : IRow
    {
        internal Row(int columnCount, double height, double columnWidth)
        {
            this.Height = height;
            this.List = new List<Cell>();
            for (int i = 0; i < columnCount; i++)
            {
                this.List.Add(new Cell(columnWidth));
            }

            this.Cells = new CellCollection(this.List);
        }

        public CellCollection Cells { get; private set; }

        public double Height { get; set; }

        internal List<Cell> List { get; private set; }
    }

    internal class Cell : ICell
    {
        internal Cell(double columnWidth)
        {
            this.ColumnWidth = columnWidth;
            this.ColumnSpan = 1;
            this.RowSpan = 1;
            this.CellBorders = new CellBorders();
            this.Fill = new FillFormat();
            this.TextBody = new TextBody();
        }

        public CellBorders CellBorders { get; private set; }

        public int ColumnSpan { get; set; }

        public int RowSpan { get; set; }

        public double ColumnWidth { get; set; }

        public FillFormat Fill { get; private set; }

        public ITextBody TextBody { get; private set; }

        /// <summary>
        /// Writes the cell; a cell covered by the span of one before it is written as merged into it.
        /// </summary>
        internal A.TableCell ToXml(IWriteContext context, bool horizontalMerge, bool verticalMerge, int rowsLeft, int columnsLeft)
        {
            TextBody body = (TextBody)this.TextBody;
            A.TextBody text = new A.TextBody(new A.BodyProperties());
            body.WriteParagraphs(text, context.Link);
            A.TableCellProperties properties = new A.TableCellProperties(
                ((LineFormat)this.CellBorders.BorderLeft).ToXml<A.LeftBorderLineProperties>(),
                ((LineFormat)this.CellBorders.BorderRight).ToXml<A.RightBorderLineProperties>(),
                ((LineFormat)this.CellBorders.BorderTop).ToXml<A.TopBorderLineProperties>(),
                ((LineFormat)this.CellBorders.BorderBottom).ToXml<A.BottomBorderLineProperties>(),
                this.Fill.ToXml(context.Image))
            {
                LeftMargin = Units.Emu(body.MarginLeft),
                RightMargin = Units.Emu(body.MarginRight),
                TopMargin = Units.Emu(body.MarginTop),
                BottomMargin = Units.Emu(body.MarginBottom),
                Anchor = body.Anchor
            };
            A.TableCell cell = new A.TableCell(text, properties);
            if (horizontalMerge)
            {
                cell.HorizontalMerge = true;
            }

            if (verticalMerge)
            {
                cell.VerticalMerge = true;
            }

            if (!horizontalMerge && !verticalMerge)
            {
                if (this.ColumnSpan > 1)
                {
                    cell.GridSpan = Math.Min(this.ColumnSpan, columnsLeft);
                }

                if (this.RowSpan > 1)
                {
                    cell.RowSpan = Math.Min(this.RowSpan, rowsLeft);
                }
            }

            return cell;
        }
    }
}
