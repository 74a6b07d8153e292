/*
 * Turns a laid-out line item into a serializable model of a rendered page. GetModel copies the
 * common item fields, places the item through SetBounds, then adds the end points and, when
 * present, the color, style and width. SetBounds is static, so other item models can share the
 * same placement rule.
 */
namespace BoldReports.Serialization.JsonModels
{
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;

    /// <summary>
    /// Serializes a line of a rendered page.
    /// </summary>
    public class LineJsonModel : ReportItemBaseModel
    {
        public double X1 { get; set; }

        public double Y1 { get; set; }

        public double X2 { get; set; }

        public double Y2 { get; set; }

        public string LineColor { get; set; }

        public string LineStyle { get; set; }

        public double LineWidth { get; set; }

        /// <summary>
        /// Builds a fresh model instead of filling this one. Only EmbedImageData comes from the
        /// caller's instance; everything else comes from the item and its LineModel.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode)
        {
            LineModel lineModel = model as LineModel;
            LineJsonModel instance = new LineJsonModel();
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            instance.ItemType = "LineModel";
            instance.Hidden = model.Hidden;
            instance.IsTablixChild = model.IsTablixChild;
            instance.IsTablixInnerChild = model.IsTablixInnerChild;
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = lineModel.Bookmark;
            // The end points below are copied as the line item holds them, separately from
            // whichever bounds SetBounds chooses.
            SetBounds(instance, model, isPrintMode);
            instance.X1 = lineModel.X1;
            instance.Y1 = lineModel.Y1;
            instance.X2 = lineModel.X2;
            instance.Y2 = lineModel.Y2;
            // Without line properties, the color and style stay null and the width stays 0.
            if (lineModel.LineProperties != null)
            {
                instance.LineColor = lineModel.LineProperties.LineColor;
                instance.LineStyle = lineModel.LineProperties.LineStyle.ToString();
                instance.LineWidth = lineModel.LineProperties.LineWidth;
            }
            return instance;
        }

        /// <summary>
        /// Sets the position and size of an item: its laid out bounds on the page, or its own bounds in a tablix cell.
        /// </summary>
        internal static void SetBounds(ReportItemBaseModel instance, IReportItemModeler model, bool isPrintMode)
        {
            // Print mode reads the print page layout; otherwise the web page layout is used.
            LayoutReportItemModel layout = isPrintMode ? model.PrintPageInfo : model.PageInfo;
            if ((model.IsTablixChild && !model.IsTablixInnerChild) || layout == null)
            {
                // A direct tablix child sits at 0,0 inside its cell with its own size, so
                // IsTablixChild true and IsTablixInnerChild false gives Top 0 and Left 0. Any
                // other item without a layout keeps its own Top and Left.
                instance.Top = model.IsTablixChild && !model.IsTablixInnerChild ? 0 : model.Top;
                instance.Left = model.IsTablixChild && !model.IsTablixInnerChild ? 0 : model.Left;
                instance.Height = model.Height;
                instance.Width = model.Width;
            }
            else
            {
                instance.Top = layout.ActualTop;
                instance.Left = layout.ActualLeft;
                instance.Height = layout.ActualHeight;
                instance.Width = layout.ActualWidth;
            }
        }

        public override void Dispose()
        {
            this.LineColor = null;
            this.LineStyle = null;
            base.Dispose();
        }
    }
}
