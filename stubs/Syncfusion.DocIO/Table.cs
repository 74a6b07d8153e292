// Stand-in for the maker's word-processing library (Syncfusion.DocIO): the table, its rows and cells, and
// their formats (widths, heights, borders, shading, paddings, merges, floating position) that 001's
// Writer/WordWriterAdv.cs lays report items out with. Own code, written from that caller; hands on to
// DocumentFormat.OpenXml. Sizes are in points.
namespace Syncfusion.DocIO.DLS
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using DocumentFormat.OpenXml;
    using W = DocumentFormat.OpenXml.Wordprocessing;

    /// <summary>
    /// A table.
    /// </summary>
    public interface IWTable
    {
        /// <summary>Gets the cell at a row and column (from 0).</summary>
        WTableCell this[int row, int column] { get; }

        /// <summary>Gets the rows.</summary>
        RowCollection Rows { get; }

        /// <summary>Gets the table format.</summary>
        TableFormat TableFormat { get; }

        /// <summary>Replaces the rows with empty ones of the given number of cells.</summary>
        void ResetCells(int rowCount, int columnCount);
    }

    /// <summary>
    /// The rows of a table.
    /// </summary>
    public class RowCollection
    {
        private readonly List<WTableRow> rows = new List<WTableRow>();
        private readonly W.Table table;

        internal RowCollection(W.Table table)
        {
            this.table = table;
        }

        /// <summary>Gets the row at an index (from 0).</summary>
        public WTableRow this[int index]
        {
            get { return this.rows[index]; }
        }

        /// <summary>Removes all rows.</summary>
        public void Clear()
        {
            this.table.RemoveAllChildren<W.TableRow>();
            this.rows.Clear();
        }

        internal void Add(WTableRow row)
        {
            this.rows.Add(row);
        }
    }

    /// <summary>
    /// A row of a table.
    /// </summary>
    public class WTableRow
    {
        private readonly W.TableRow row;
        private TableRowHeightType heightType = TableRowHeightType.AtLeast;

        internal WTableRow(W.TableRow row)
        {
            this.row = row;
            this.Cells = new CellCollection();
        }

        /// <summary>Gets the cells.</summary>
        public CellCollection Cells { get; private set; }

        /// <summary>Sets the height.</summary>
        public float Height
        {
            set
            {
                this.RowHeight.Val = (uint)Math.Max(0, Xml.Twips(value));
            }
        }

        /// <summary>Sets whether the height is exact or a least height.</summary>
        public TableRowHeightType HeightType
        {
            set
            {
                this.heightType = value;
                this.RowHeight.HeightType = value == TableRowHeightType.Exactly ? W.HeightRuleValues.Exact : W.HeightRuleValues.AtLeast;
            }
        }

        private W.TableRowHeight RowHeight
        {
            get
            {
                W.TableRowHeight height = this.row.TableRowProperties.GetFirstChild<W.TableRowHeight>();
                if (height == null)
                {
                    height = this.row.TableRowProperties.AppendChild(new W.TableRowHeight { Val = 0U });
                    height.HeightType = this.heightType == TableRowHeightType.Exactly ? W.HeightRuleValues.Exact : W.HeightRuleValues.AtLeast;
                }

                return height;
            }
        }
    }

    /// <summary>
    /// The cells of a row.
    /// </summary>
    public class CellCollection
    {
        private readonly List<WTableCell> cells = new List<WTableCell>();

        internal CellCollection()
        {
        }

        /// <summary>Gets the cell at an index (from 0).</summary>
        public WTableCell this[int index]
        {
            get { return this.cells[index]; }
        }

        /// <summary>Gets the number of cells.</summary>
        public int Count
        {
            get { return this.cells.Count; }
        }

        internal void Add(WTableCell cell)
        {
            this.cells.Add(cell);
        }
    }

    /// <summary>
    /// A table cell: a body of paragraphs and tables with a cell format.
    /// </summary>
    public class WTableCell : WTextBody
    {
        internal WTableCell(WordDocument document, W.TableCell cell)
            : base(document, cell)
        {
            this.CellFormat = new CellFormat(Xml.Get<W.TableCellProperties>(cell));
        }

        /// <summary>Gets the cell format.</summary>
        public CellFormat CellFormat { get; private set; }

        /// <summary>Sets the width.</summary>
        public float Width
        {
            set
            {
                W.TableCellWidth width = Xml.Get<W.TableCellWidth>(this.CellFormat.Properties);
                width.Width = Math.Max(0, Xml.Twips(value)).ToString();
                width.Type = W.TableWidthUnitValues.Dxa;
            }
        }
    }

    /// <summary>
    /// Format of a table.
    /// </summary>
    public class TableFormat
    {
        private readonly WTable table;

        internal TableFormat(WTable table)
        {
            this.table = table;
            this.Borders = new Borders(table.Properties, true);
            this.Paddings = new Paddings(table.Properties, true);
            this.Positioning = new TablePositioning(this);
        }

        /// <summary>Gets the outer and inner borders.</summary>
        public Borders Borders { get; private set; }

        /// <summary>Gets the default cell paddings.</summary>
        public Paddings Paddings { get; private set; }

        /// <summary>Gets the position of a floating table.</summary>
        public TablePositioning Positioning { get; private set; }

        /// <summary>Sets the shading colour.</summary>
        public Color BackColor
        {
            set { Shades.Set(this.table.Properties, value); }
        }

        /// <summary>Sets the indent from the left margin.</summary>
        public float LeftIndent
        {
            set
            {
                W.TableIndentation indent = Xml.Get<W.TableIndentation>(this.table.Properties);
                indent.Width = Xml.Twips(value);
                indent.Type = W.TableWidthUnitValues.Dxa;
            }
        }

        /// <summary>Sets whether columns fit their content; otherwise the widths are fixed.</summary>
        public bool IsAutoResized
        {
            set
            {
                Xml.Get<W.TableLayout>(this.table.Properties).Type = value ? W.TableLayoutValues.Autofit : W.TableLayoutValues.Fixed;
            }
        }

        /// <summary>Sets whether a row may break across pages.</summary>
        public bool IsBreakAcrossPages
        {
            set { this.table.BreakAcrossPages = value; }
        }

        /// <summary>Gets or sets whether the table floats at <see cref="Positioning"/>, with text around it.</summary>
        public bool WrapTextAround
        {
            get
            {
                return this.table.Properties.GetFirstChild<W.TablePositionProperties>() != null;
            }

            set
            {
                if (value)
                {
                    this.Positioning.Write();
                }
                else
                {
                    this.table.Properties.RemoveAllChildren<W.TablePositionProperties>();
                }
            }
        }

        internal W.TableProperties Properties
        {
            get { return this.table.Properties; }
        }
    }

    /// <summary>
    /// Position of a floating table, relative to the text it lies in, and its distance from that text.
    /// </summary>
    public class TablePositioning
    {
        private readonly TableFormat format;
        private float horizPosition;
        private float vertPosition;
        private float distanceFromTop;
        private float distanceFromBottom;
        private float distanceFromLeft;
        private float distanceFromRight;

        internal TablePositioning(TableFormat format)
        {
            this.format = format;
        }

        /// <summary>Sets the horizontal position.</summary>
        public float HorizPosition
        {
            set { this.horizPosition = value; this.Update(); }
        }

        /// <summary>Sets the vertical position.</summary>
        public float VertPosition
        {
            set { this.vertPosition = value; this.Update(); }
        }

        /// <summary>Sets the distance from the text above.</summary>
        public float DistanceFromTop
        {
            set { this.distanceFromTop = value; this.Update(); }
        }

        /// <summary>Sets the distance from the text below.</summary>
        public float DistanceFromBottom
        {
            set { this.distanceFromBottom = value; this.Update(); }
        }

        /// <summary>Sets the distance from the text on the left.</summary>
        public float DistanceFromLeft
        {
            set { this.distanceFromLeft = value; this.Update(); }
        }

        /// <summary>Sets the distance from the text on the right.</summary>
        public float DistanceFromRight
        {
            set { this.distanceFromRight = value; this.Update(); }
        }

        internal void Write()
        {
            W.TablePositionProperties position = Xml.Get<W.TablePositionProperties>(this.format.Properties);
            position.HorizontalAnchor = W.HorizontalAnchorValues.Text;
            position.VerticalAnchor = W.VerticalAnchorValues.Text;
            position.TablePositionX = Xml.Twips(this.horizPosition);
            position.TablePositionY = Xml.Twips(this.vertPosition);
            position.TopFromText = (short)Xml.Twips(this.distanceFromTop);
            position.BottomFromText = (short)Xml.Twips(this.distanceFromBottom);
            position.LeftFromText = (short)Xml.Twips(this.distanceFromLeft);
            position.RightFromText = (short)Xml.Twips(this.distanceFromRight);
        }

        private void Update()
        {
            if (this.format.WrapTextAround)
            {
                this.Write();
            }
        }
    }

    /// <summary>
    /// Format of a table cell.
    /// </summary>
    public class CellFormat
    {
        internal CellFormat(W.TableCellProperties properties)
        {
            this.Properties = properties;
            this.Borders = new Borders(properties, false);
            this.Paddings = new Paddings(properties, false);
        }

        /// <summary>Gets the borders.</summary>
        public Borders Borders { get; private set; }

        /// <summary>Gets the paddings (used when <see cref="SamePaddingsAsTable"/> is false).</summary>
        public Paddings Paddings { get; private set; }

        /// <summary>Sets the shading colour.</summary>
        public Color BackColor
        {
            set { Shades.Set(this.Properties, value); }
        }

        /// <summary>Sets whether the cell takes the table's default paddings.</summary>
        public bool SamePaddingsAsTable
        {
            set
            {
                if (value)
                {
                    this.Properties.RemoveAllChildren<W.TableCellMargin>();
                }
                else
                {
                    Xml.Get<W.TableCellMargin>(this.Properties);
                }
            }
        }

        /// <summary>Sets the part the cell plays in a merge with the cells beside it.</summary>
        public CellMerge HorizontalMerge
        {
            set
            {
                this.Properties.RemoveAllChildren<W.HorizontalMerge>();
                if (value != CellMerge.None)
                {
                    this.Properties.AddChild(new W.HorizontalMerge { Val = value == CellMerge.Start ? W.MergedCellValues.Restart : W.MergedCellValues.Continue }, true);
                }
            }
        }

        /// <summary>Sets the part the cell plays in a merge with the cells above and below it.</summary>
        public CellMerge VerticalMerge
        {
            set
            {
                this.Properties.RemoveAllChildren<W.VerticalMerge>();
                if (value != CellMerge.None)
                {
                    this.Properties.AddChild(new W.VerticalMerge { Val = value == CellMerge.Start ? W.MergedCellValues.Restart : W.MergedCellValues.Continue }, true);
                }
            }
        }

        /// <summary>Sets the direction of the text.</summary>
        public TextDirection TextDirection
        {
            set
            {
                this.Properties.RemoveAllChildren<W.TextDirection>();
                if (value != TextDirection.Horizontal)
                {
                    this.Properties.AddChild(new W.TextDirection { Val = value == TextDirection.VerticalBottomToTop ? W.TextDirectionValues.BottomToTopLeftToRight : W.TextDirectionValues.TopToBottomRightToLeft }, true);
                }
            }
        }

        /// <summary>Sets whether text wraps in the cell.</summary>
        public bool TextWrap
        {
            set
            {
                if (value)
                {
                    this.Properties.RemoveAllChildren<W.NoWrap>();
                }
                else
                {
                    Xml.Get<W.NoWrap>(this.Properties);
                }
            }
        }

        /// <summary>Sets the vertical alignment of the content.</summary>
        public VerticalAlignment VerticalAlignment
        {
            set
            {
                W.TableVerticalAlignmentValues[] values = { W.TableVerticalAlignmentValues.Top, W.TableVerticalAlignmentValues.Center, W.TableVerticalAlignmentValues.Bottom };
                Xml.Get<W.TableCellVerticalAlignment>(this.Properties).Val = values[(int)value];
            }
        }

        internal W.TableCellProperties Properties { get; private set; }
    }

    /// <summary>
    /// Paddings of a table's cells or of one cell.
    /// </summary>
    public class Paddings
    {
        private readonly OpenXmlCompositeElement properties;
        private readonly bool table;

        internal Paddings(OpenXmlCompositeElement properties, bool table)
        {
            this.properties = properties;
            this.table = table;
        }

        /// <summary>Sets all four paddings.</summary>
        public float All
        {
            set
            {
                this.Left = value;
                this.Right = value;
                this.Top = value;
                this.Bottom = value;
            }
        }

        /// <summary>Sets the left padding.</summary>
        public float Left
        {
            set
            {
                if (this.table)
                {
                    W.TableCellLeftMargin margin = Xml.Get<W.TableCellLeftMargin>(this.Margins);
                    margin.Width = (short)Xml.Twips(value);
                    margin.Type = W.TableWidthValues.Dxa;
                }
                else
                {
                    Set(Xml.Get<W.LeftMargin>(this.Margins), value);
                }
            }
        }

        /// <summary>Sets the right padding.</summary>
        public float Right
        {
            set
            {
                if (this.table)
                {
                    W.TableCellRightMargin margin = Xml.Get<W.TableCellRightMargin>(this.Margins);
                    margin.Width = (short)Xml.Twips(value);
                    margin.Type = W.TableWidthValues.Dxa;
                }
                else
                {
                    Set(Xml.Get<W.RightMargin>(this.Margins), value);
                }
            }
        }

        /// <summary>Sets the top padding.</summary>
        public float Top
        {
            set { Set(Xml.Get<W.TopMargin>(this.Margins), value); }
        }

        /// <summary>Sets the bottom padding.</summary>
        public float Bottom
        {
            set { Set(Xml.Get<W.BottomMargin>(this.Margins), value); }
        }

        private OpenXmlCompositeElement Margins
        {
            get
            {
                return this.table ? (OpenXmlCompositeElement)Xml.Get<W.TableCellMarginDefault>(this.properties) : Xml.Get<W.TableCellMargin>(this.properties);
            }
        }

        private static void Set(W.TableWidthType margin, float points)
        {
            margin.Width = Math.Max(0, Xml.Twips(points)).ToString();
            margin.Type = W.TableWidthUnitValues.Dxa;
        }
    }

    /// <summary>
    /// The borders of a table or a table cell.
    /// </summary>
    public class Borders
    {
        private readonly OpenXmlCompositeElement properties;
        private readonly bool table;

        internal Borders(OpenXmlCompositeElement properties, bool table)
        {
            this.properties = properties;
            this.table = table;
            this.Left = new Border(() => this.Side<W.LeftBorder>());
            this.Right = new Border(() => this.Side<W.RightBorder>());
            this.Top = new Border(() => this.Side<W.TopBorder>());
            this.Bottom = new Border(() => this.Side<W.BottomBorder>());
        }

        /// <summary>Gets the left border.</summary>
        public Border Left { get; private set; }

        /// <summary>Gets the right border.</summary>
        public Border Right { get; private set; }

        /// <summary>Gets the top border.</summary>
        public Border Top { get; private set; }

        /// <summary>Gets the bottom border.</summary>
        public Border Bottom { get; private set; }

        /// <summary>Sets the line style of every border (for a table, the inner ones too).</summary>
        public BorderStyle BorderType
        {
            set
            {
                this.Left.BorderType = value;
                this.Right.BorderType = value;
                this.Top.BorderType = value;
                this.Bottom.BorderType = value;
                if (this.table)
                {
                    new Border(() => this.Side<W.InsideHorizontalBorder>()).BorderType = value;
                    new Border(() => this.Side<W.InsideVerticalBorder>()).BorderType = value;
                }
            }
        }

        private W.BorderType Side<T>() where T : W.BorderType, new()
        {
            OpenXmlCompositeElement borders = this.table ? (OpenXmlCompositeElement)Xml.Get<W.TableBorders>(this.properties) : Xml.Get<W.TableCellBorders>(this.properties);
            T side = Xml.Get<T>(borders);
            if (side.Val == null)
            {
                side.Val = W.BorderValues.Single;
                side.Size = 4U;
            }

            return side;
        }
    }

    /// <summary>
    /// One border: line style, width in points and colour.
    /// </summary>
    public class Border
    {
        private static readonly W.BorderValues[] Styles =
        {
            W.BorderValues.None, W.BorderValues.Single, W.BorderValues.Dotted, W.BorderValues.DashSmallGap,
            W.BorderValues.DotDash, W.BorderValues.DotDotDash, W.BorderValues.Double
        };

        private readonly Func<W.BorderType> element;

        internal Border(Func<W.BorderType> element)
        {
            this.element = element;
        }

        /// <summary>Sets the line style.</summary>
        public BorderStyle BorderType
        {
            set { this.element().Val = Styles[(int)value]; }
        }

        /// <summary>Sets the line width.</summary>
        public float LineWidth
        {
            set { this.element().Size = (uint)Math.Min(96, Math.Max(2, Math.Round(value * 8))); }
        }

        /// <summary>Sets the colour.</summary>
        public Color Color
        {
            set { this.element().Color = Xml.Hex(value); }
        }
    }

    internal class WTable : IWTable
    {
        private readonly WordDocument document;
        private readonly W.Table table;
        private bool breakAcrossPages = true;

        internal WTable(WordDocument document, W.Table table)
        {
            this.document = document;
            this.table = table;
            this.Properties = table.AppendChild(new W.TableProperties(new W.TableWidth { Width = "0", Type = W.TableWidthUnitValues.Auto }));
            this.Rows = new RowCollection(table);
            this.TableFormat = new TableFormat(this);
        }

        public RowCollection Rows { get; private set; }

        public TableFormat TableFormat { get; private set; }

        public WTableCell this[int row, int column]
        {
            get { return this.Rows[row].Cells[column]; }
        }

        internal W.TableProperties Properties { get; private set; }

        internal bool BreakAcrossPages
        {
            set
            {
                this.breakAcrossPages = value;
                foreach (W.TableRow row in this.table.Elements<W.TableRow>())
                {
                    SetCantSplit(row, !value);
                }
            }
        }

        public void ResetCells(int rowCount, int columnCount)
        {
            this.Rows.Clear();
            for (int i = 0; i < rowCount; i++)
            {
                W.TableRow row = this.table.AppendChild(new W.TableRow(new W.TableRowProperties()));
                SetCantSplit(row, !this.breakAcrossPages);
                WTableRow tableRow = new WTableRow(row);
                for (int j = 0; j < columnCount; j++)
                {
                    tableRow.Cells.Add(new WTableCell(this.document, row.AppendChild(new W.TableCell())));
                }

                this.Rows.Add(tableRow);
            }
        }

        private static void SetCantSplit(W.TableRow row, bool cantSplit)
        {
            row.TableRowProperties.RemoveAllChildren<W.CantSplit>();
            if (cantSplit)
            {
                row.TableRowProperties.AppendChild(new W.CantSplit());
            }
        }
    }

    /// <summary>
    /// Shading of a table or a cell.
    /// </summary>
    internal static class Shades
    {
        internal static void Set(OpenXmlCompositeElement properties, Color color)
        {
            W.Shading shading = Xml.Get<W.Shading>(properties);
            shading.Val = W.ShadingPatternValues.Clear;
            shading.Color = "auto";
            shading.Fill = Xml.Hex(color);
        }
    }
}
