/*
 * Builds and evaluates the model of a line report item. The constructor turns the item's Top,
 * Left, Width and Height, where Width or Height may be negative, into non-negative bounds plus
 * start and end points relative to those bounds. It also records expression keys for visibility,
 * bookmark, document map label and border color, style and width in a LineItemExp. Evaluate
 * resolves those keys into a LineItemExpval unless the line is hidden or construction recorded an
 * error. GetModel makes copies that share the LineItemExp, so each copy is evaluated on its own.
 * Exceptions raised during construction or evaluation are recorded as error details instead of
 * being thrown to the caller.
 */
using System;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a line: its end points within its bounds and its evaluated color, style and width.
    /// </summary>
    [JsonObject]
    internal class LineModel : ReportItemModeler
    {
        [JsonProperty]
        internal LineItemExp LineExp { get; set; }

        [JsonProperty]
        public LineItemExpval LineProperties { get; set; }

        /// <summary>
        /// Gets or sets the horizontal position of the start point, relative to the left of the line's bounds.
        /// </summary>
        [JsonProperty]
        public double X1 { get; set; }

        /// <summary>
        /// Gets or sets the vertical position of the start point, relative to the top of the line's bounds.
        /// </summary>
        [JsonProperty]
        public double Y1 { get; set; }

        /// <summary>
        /// Equals Width when the item's width is zero or positive and 0 when it is negative; Y2
        /// follows the same rule with Height.
        /// </summary>
        [JsonProperty]
        public double X2 { get; set; }

        [JsonProperty]
        public double Y2 { get; set; }

        /// <summary>
        /// Used by GetModel, which fills the copy through UpdateModel and the end point fields it
        /// copies itself.
        /// </summary>
        internal LineModel()
        {
        }

        internal LineModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                this.IsTablixChild = isTablixChild;
                this.KeepTogether = isKeepTogether;
                this.ModelType = ModelType.LineModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                // A missing position or size counts as 0, so a line with neither Width nor Height
                // collapses to the single point (Left, Top).
                double top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                double left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                double width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                double height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;

                // A line runs from (Left, Top) to (Left + Width, Top + Height); its bounds start at the smaller coordinates.
                this.Left = Math.Min(left, left + width);
                this.Top = Math.Min(top, top + height);
                this.Width = Math.Abs(width);
                this.Height = Math.Abs(height);
                // Example: Left 10 and Width -30 give a bounds Left of -20 and a Width of 30. X1
                // is then 10 - (-20) = 30 and X2 is 10 - 30 - (-20) = 0, so the line runs from the
                // right edge of its bounds to the left edge.
                this.X1 = left - this.Left;
                this.Y1 = top - this.Top;
                this.X2 = left + width - this.Left;
                this.Y2 = top + height - this.Top;

                // The shared engine is given this item's name before any key is made, and Evaluate
                // sets it again before evaluating, because other item models set the same engine
                // property.
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                LineItemExp exp = new LineItemExp();
                this.LineExp = exp;
                exp.Hidden = this.UpdateVisibility(reportItem.Visibility);
                exp.Bookmark = GetExpressionKey(reportItem.Bookmark);
                exp.DocumentMapLabel = GetExpressionKey(reportItem.DocumentMapLabel);
                if (reportItem.Style != null && reportItem.Style.Border != null)
                {
                    exp.LineColor = GetExpressionKey(reportItem.Style.Border.Color);
                    exp.LineStyle = GetExpressionKey(reportItem.Style.Border.Style);
                    // The Size object is kept so evaluation can check IsExpression; only an
                    // expression width also gets a key for its text in LineWidth.
                    exp.LineWidthSize = reportItem.Style.Border.Width;
                    if (reportItem.Style.Border.Width != null && reportItem.Style.Border.Width.IsExpression)
                    {
                        exp.LineWidth = GetExpressionKey(reportItem.Style.Border.Width.size);
                    }
                }
            }
            catch (Exception ex)
            {
                // Report exceptions keep their own error details; any other exception is wrapped
                // under code RE0556 with its stack trace, so the constructor never throws and the
                // model keeps whatever was set before the failure.
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            this.SetErrorInformation("RE0555");
        }

        public override void Evaluate()
        {
            try
            {
                // When construction recorded an error, only the base evaluation runs and no
                // property of the line is evaluated.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // Hidden is true only when a visibility key exists and its evaluated text parses
                // as true; a missing key means the line is visible.
                this.Hidden = this.LineExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.LineExp.Hidden));
                if (!string.IsNullOrEmpty(this.LineExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.LineExp.Bookmark);
                    UpdateBookmarkModel();
                }
                // A document map entry is added only when the label evaluates to non-empty text,
                // whereas the bookmark is updated whenever its key is set, even if it evaluates to
                // empty.
                if (!string.IsNullOrEmpty(this.LineExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.LineExp.DocumentMapLabel);
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // A hidden line gets no evaluated properties: LineProperties stays as it was,
                // which is null for a fresh copy from GetModel.
                if (!this.IsItemHidden())
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(this.Model.CommonProperties, "RE0559", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            SetErrorInformation("RE0560");
            base.Evaluate();
        }

        public override void EvaluateItemProperties()
        {
            LineItemExp exp = this.LineExp;
            LineItemExpval value = new LineItemExpval();
            // Defaults: color Black when evaluation yields null, Solid style when the style is
            // null or empty, and a width of 1pt in pixels when the border has no width. An
            // expression width is evaluated to text and then converted to pixels.
            value.LineColor = GetEvalExpressionString(exp.LineColor) ?? "Black";
            string lineStyle = GetEvalExpressionString(exp.LineStyle);
            value.LineStyle = string.IsNullOrEmpty(lineStyle) ? LineStyle.Solid : TryEnum<LineStyle>(lineStyle);
            value.LineWidth = exp.LineWidthSize == null ? new Size("1pt").PixelValue
                : exp.LineWidthSize.IsExpression ? new Size(GetEvalExpressionString(exp.LineWidth)).PixelValue : exp.LineWidthSize.PixelValue;
            this.LineProperties = value;
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        /// <summary>
        /// The copy shares the same LineItemExp object and takes the end points, but not
        /// LineProperties, so it must be evaluated before it can be drawn.
        /// </summary>
        public override IReportItemModeler GetModel()
        {
            LineModel line = new LineModel();
            UpdateModel(line);
            line.LineExp = this.LineExp;
            line.X1 = this.X1;
            line.Y1 = this.Y1;
            line.X2 = this.X2;
            line.Y2 = this.Y2;
            return line;
        }

        /// <summary>
        /// Only the references are dropped; the LineItemExp object itself is still held by any
        /// copies that share it.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            this.LineExp = null;
            this.LineProperties = null;
            base.DisposeReportItemObj();
        }
    }
}
