/*
 * Builds and evaluates the model of a report rectangle in two phases. The constructor reads the
 * RDL Rectangle once. It fixes position and size in pixels, turns each expression setting into a
 * key stored in rectItemExpPro, and builds child models through the page model, flattening them
 * into ReportItemModelers. Evaluate later resolves those keys, setting Hidden, the bookmark and
 * the document map label. Unless the item is hidden, it then calls EvaluateItemProperties to fill
 * RectItemExpPro. It evaluates the child models in either case. Exceptions in both phases are
 * caught and recorded through AddExceptionDetails rather than passed to the caller.
 */
using System;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a rectangle and of the report items it contains.
    /// </summary>
    [JsonObject]
    internal class RectangleModel : ContainerItemModel
    {
        /// <summary>
        /// Gets or sets the expression keys of the rectangle; the models cloned for the rows of a data region share it.
        /// </summary>
        [JsonProperty]
        internal RectangleItemExp rectItemExpPro { get; set; }

        /// <summary>
        /// Gets or sets the evaluated properties of the rectangle.
        /// </summary>
        [JsonProperty]
        public RectangleItemExpVal RectItemExpPro { get; set; }

        /// <summary>
        /// Creates a model with no keys; Evaluate, EvaluateItemProperties and EvaluateItemBorder
        /// all read rectItemExpPro, so it has to be set before they run.
        /// </summary>
        internal RectangleModel()
        {
        }

        internal RectangleModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                // For an item that is not a Rectangle this is null, and the first member access on
                // it below throws into the catch.
                Rectangle rectangle = reportItem as Rectangle;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.RectangleModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                // A missing size defaults to 0; for example, a rectangle with no Height gets a
                // Height of 0 pixels.
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                // Keep-together holds if either the caller or the rectangle asks for it; the
                // result is then passed to every child model.
                this.KeepTogether = isKeepTogether || rectangle.KeepTogether;
                // The break location is fixed here; EvaluateItemProperties may later set it to
                // None when Disabled evaluates true.
                this.PageBreak = rectangle.PageBreak != null ? rectangle.PageBreak.BreakLocation : BreakLocation.None;
                // The engine's current item name is set before keys are taken below; Evaluate sets
                // it again before resolving them.
                this.Model.ExpressionEngine.ReportItemName = this.Name;

                RectangleItemExp exp = new RectangleItemExp();
                // The key object is attached before it is filled, so it exists even if a later
                // step throws.
                this.rectItemExpPro = exp;
                exp.Hidden = this.UpdateVisibility(rectangle.Visibility);
                exp.Bookmark = GetExpressionKey(rectangle.Bookmark);
                exp.DocumentMapLabel = GetExpressionKey(rectangle.DocumentMapLabel);
                // The check uses the raw label expression, before evaluation, so any non-empty
                // label counts.
                Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(rectangle.DocumentMapLabel));
                exp.ToolTip = GetExpressionKey(rectangle.ToolTip);
                exp.PageName = GetExpressionKey(rectangle.PageName);
                exp.DataElementName = rectangle.DataElementName;
                exp.OmitBorderOnPageBreak = rectangle.OmitBorderOnPageBreak;
                exp.LinkToChild = rectangle.LinkToChild;
                exp.RepeatWidth = rectangle.RepeatWith;
                exp.CustomPropertiesExp = GetCustomPropertiesExp(rectangle.CustomProperties);
                // Without a page break PageBreakExp stays null, and EvaluateItemProperties then
                // skips the Disabled and ResetPageNumber handling.
                if (rectangle.PageBreak != null)
                {
                    exp.PageBreakExp = new PageBreakExp()
                    {
                        BreakLocation = rectangle.PageBreak.BreakLocation,
                        Disabled = GetExpressionKey(rectangle.PageBreak.Disabled),
                        ResetPageNumber = GetExpressionKey(rectangle.PageBreak.ResetPageNumber)
                    };
                }
                // Without a Style the Border key stays null, so both EvaluateItemProperties and
                // EvaluateItemBorder leave the evaluated Border null.
                if (rectangle.Style != null)
                {
                    exp.Border = GetEdgesBorder(rectangle.Style);
                    exp.BackgroundColor = GetExpressionKey(rectangle.Style.BackgroundColor);
                    if (rectangle.Style.BackgroundImage != null)
                    {
                        exp.BackgroundImage = GetImage(rectangle.Style);
                    }
                }

                // The collection exists even when there are no children, because AddItemModel adds
                // to it without a null check.
                this.ReportItemModelers = new ReportModelContentCollection();
                if (rectangle.ReportItems != null)
                {
                    foreach (ReportItem item in rectangle.ReportItems)
                    {
                        // Each child inherits this rectangle's tablix flag and the combined
                        // keep-together value.
                        this.AddItemModel(this.Model.GetModel(item, this.IsTablixChild, this.KeepTogether, this.DataSetName));
                    }
                }
                // Runs only after every child has been added, so it sees the complete set.
                this.UpdateGaps();
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error information; any other exception is
                // wrapped with code RE0556 and the item name.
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
            // Runs whether or not the build threw.
            this.SetErrorInformation("RE0555");
        }

        /// <summary>
        /// Adds a contained item and the items it contains to the items of this container.
        /// </summary>
        /// <param name="itemModel">The model of a contained report item.</param>
        internal void AddItemModel(IReportItemModeler itemModel)
        {
            // A null model from GetModel is ignored rather than added.
            if (itemModel == null)
            {
                return;
            }
            // The back link lets a child read its container during Evaluate, as this class does
            // for HasParentToggle.
            itemModel.ContainerModel = this;
            itemModel.IsTablixInnerChild = this.IsTablixChild;
            this.ReportItemModelers.Add(itemModel);
            // Descendants of a nested container are appended too, so the list covers every depth
            // while their ContainerModel stays the nested one. For example, a rectangle holding
            // rectangle B with two text boxes gets three entries.
            if (itemModel.ReportItemModelers != null)
            {
                this.ReportItemModelers.AddRange(itemModel.ReportItemModelers);
            }
        }

        public override void Evaluate()
        {
            try
            {
                // A model that failed to build skips its own evaluation but still runs the base
                // step.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // Hidden is false when there is no key; otherwise the evaluated string is parsed
                // as a bool.
                this.Hidden = this.rectItemExpPro.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.rectItemExpPro.Hidden));
                // A container with a parent toggle passes the toggle to this item and forces
                // keep-together.
                if (this.ContainerModel != null && (this.ContainerModel as ReportItemModeler).HasParentToggle)
                {
                    this.HasParentToggle = this.KeepTogether = true;
                }
                // The bookmark and label are resolved before the hidden check, so a hidden
                // rectangle still registers them.
                if (!string.IsNullOrEmpty(this.rectItemExpPro.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.rectItemExpPro.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.rectItemExpPro.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.rectItemExpPro.DocumentMapLabel);
                    // A label that evaluates to empty adds no document map entry.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // A hidden item skips property evaluation and keeps its previous RectItemExpPro,
                // but its children are still evaluated below.
                if (!this.IsItemHidden())
                {
                    this.EvaluateItemProperties();
                }
                this.EvaluateReportItemsModels();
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
            // Runs after the try in every case, followed by the base step.
            SetErrorInformation("RE0560");
            base.Evaluate();
        }

        public override void EvaluateItemProperties()
        {
            RectangleItemExp exp = this.rectItemExpPro;
            // A new value object is built on each call and replaces RectItemExpPro only at the
            // end, so nothing carries over from a previous evaluation.
            RectangleItemExpVal value = new RectangleItemExpVal();
            value.ToolTip = GetEvalExpressionString(exp.ToolTip);
            value.PageName = this.PageName = GetEvalExpressionString(exp.PageName);
            // Bookmark and label come from the model as Evaluate set them, so this method depends
            // on Evaluate running first.
            value.Bookmark = this.Bookmark;
            value.DocumentMapLabel = this.DocumentMapLabel;
            value.DataElementName = exp.DataElementName;
            value.OmitBorderOnPageBreak = exp.OmitBorderOnPageBreak;
            value.LinkToChild = exp.LinkToChild;
            value.RepeatWidth = exp.RepeatWidth;
            // Z-order is taken straight from the RDL item, not from an expression.
            value.Zindex = this.ReportItem.ZIndex;
            value.BackgroundColor = GetEvalExpressionString(exp.BackgroundColor);
            value.CustomProperties = GetCustomPropertiesEval(exp.CustomPropertiesExp);
            if (exp.Border != null)
            {
                value.Border = GetEdgesBorder(exp.Border);
            }
            if (exp.BackgroundImage != null)
            {
                value.BackgroundImage = GetImage(exp.BackgroundImage);
            }
            if (exp.PageBreakExp != null)
            {
                value.PageBreakExpVal = new PageBreakExpVal()
                {
                    BreakLocation = exp.PageBreakExp.BreakLocation,
                    Disabled = TryParse<bool>(GetEvalExpressionString(exp.PageBreakExp.Disabled)),
                    ResetPageNumber = TryParse<bool>(GetEvalExpressionString(exp.PageBreakExp.ResetPageNumber))
                };
                // Nothing here sets PageBreak back, so once Disabled evaluates true the location
                // stays None for later evaluations of this model.
                if (value.PageBreakExpVal.Disabled)
                {
                    this.PageBreak = BreakLocation.None;
                }
                // ResetPageNumber changes only when the rectangle has a page break.
                this.ResetPageNumber = value.PageBreakExpVal.ResetPageNumber;
            }
            this.RectItemExpPro = value;
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
            base.EvaluateItemProperties();
        }

        public override void EvaluateItemBorder()
        {
            // This can run before EvaluateItemProperties, so it creates the value object if needed
            // and replaces only its Border.
            if (this.RectItemExpPro == null)
            {
                this.RectItemExpPro = new RectangleItemExpVal();
            }
            this.RectItemExpPro.Border = this.rectItemExpPro.Border != null ? GetEdgesBorder(this.rectItemExpPro.Border) : null;
        }

        public override void DisposeReportItemObj()
        {
            // Only the evaluated values are dropped; the keys in rectItemExpPro remain, so
            // Evaluate can build them again.
            this.RectItemExpPro = null;
            base.DisposeReportItemObj();
        }
    }
}
