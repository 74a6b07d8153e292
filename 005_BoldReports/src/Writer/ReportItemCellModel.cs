using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using Syncfusion.Licensing;
using System.Windows;

namespace BoldReports.Writer
{
    /// <summary>
    /// Implement the ReportItemCellModel
    /// </summary>
    internal class ReportItemCellModel
    {
        /// <summary>
        /// Specify the top of the report item model
        /// </summary>
        public double Top { get; set; }

        /// <summary>
        /// Specify the left position of the report item model
        /// </summary>
        public double Left { get; set; }

        /// <summary>
        /// Specify the height of the report item model
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Specify the width of the report item model
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Specify the report item model's total width in the group
        /// </summary>
        public double TotalWidth { get; set; }

        /// <summary>
        /// Specify the report item model's total height in the group
        /// </summary>
        public double TotalHeight { get; set; }

        /// <summary>
        /// Specify the left increment within the tablix model
        /// </summary>
        public double LeftIncrement { get; set; }

        /// <summary>
        /// Specify the top increment within the tablix model
        /// </summary>
        public double TopIncrement { get; set; }

        /// <summary>
        /// Specify the current cell row index
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Specify the current model row count
        /// </summary>
        public int ModelRowCount { get; set; }

        /// <summary>
        /// Specify the actual model row index
        /// </summary>
        public int EvalRowIndex { get; set; }

        /// <summary>
        /// Specify the actual model column index
        /// </summary>
        public int EvalColumnIndex { get; set; }

        /// <summary>
        /// Specify the currenct cell info
        /// </summary>
        public TablixCellInfo CellInfo { get; set; }

        /// <summary>
        /// Specify the parent tablix model
        /// </summary>
        public TablixModel ParentModel { get; set; }

        /// <summary>
        /// Specify the model type of the current report item mode
        /// </summary>
        public ModelType ModelType { get; set; }

        /// <summary>
        /// Specify the report item model
        /// </summary>
        public IReportItemModeler ReportItemModel { get; set; }

        /// <summary>
        /// Specify that the current model has header item
        /// </summary>
        public bool IsHeaderItem { get; set; }

        /// <summary>
        /// Specify the current model top within the canvas
        /// </summary>
        public double ActualTop { get; set; }

        /// <summary>
        /// Specify that the current model is container of report item model
        /// </summary>
        public bool IsContainerModel { get; set; }
    }

    /// <summary>
    /// Implement the ReportItemCellValue
    /// </summary>
    internal class ReportItemCellValue
    {
        /// <summary>
        /// Specify the total rows of the tablix
        /// </summary>
        public int TotalRows { get; set; }

        /// <summary>
        /// Specify the total columns of the tablix
        /// </summary>
        public int TotalColumns { get; set; }

        /// <summary>
        /// Specify the current row index of the tablix
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Specify the current column index of the tablix
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Specify the row span of the tablix
        /// </summary>
        public int RowSpan { get; set; }

        /// <summary>
        /// Specify the column span of the tablix
        /// </summary>
        public int ColumnSpan { get; set; }

        /// <summary>
        /// Specify the left increment within the tablix
        /// </summary>
        public double LeftIncrement { get; set; }

        /// <summary>
        /// Specify the top increment within the tablix
        /// </summary>
        public double TopIncrement { get; set; }

        /// <summary>
        /// Specify that the current tablix has the header item
        /// </summary>
        public bool IsHeaderItem { get; set; }

        /// <summary>
        /// Specify the current model right position within the canvas
        /// </summary>
        public double? Right { get; set; }

        /// <summary>
        /// Specify the current model bottom position within the canvas
        /// </summary>
        public double? Bottom { get; set; }
        public ReportItemCellModel ReportItemCellModel { get; set; }
    }

    /// <summary>
    /// Implement the ItemModelHeight
    /// </summary>
    class ItemModelHeight
    {
        internal bool IsContainerModel { get; set; }
        internal double Height { get; set; }
    }

}
