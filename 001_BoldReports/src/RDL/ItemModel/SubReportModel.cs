/*
 * Builds and evaluates the model of a subreport item. The constructor reads the item's definition
 * into a SubReportItemExp of expression keys. It also creates a child ReportModel that shares the
 * parent's data sources and server settings, resolves the child's path against the parent report's
 * path, and processes it once. Evaluate handles visibility, bookmark and document map label; for a
 * visible item it evaluates the style into SubReportItemExpVal and then runs ProcessSubReport.
 * ProcessSubReport evaluates the parameter values and hands them to the child, raises the
 * processing event for RDLC so the host can add data, takes the child's body items as this
 * container's items, and evaluates the child. A failure in either phase is caught and recorded on
 * the item, and an item that already failed at construction goes straight to the base evaluation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using BoldReports.Web;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Represents the model of a subreport: the report it refers to, processed with the parameter values of the item,
    /// with the body items of that report as the items of this container.
    /// </summary>
    [JsonObject]
    internal class SubReportModel : ContainerItemModel
    {
        /// <summary>
        /// The subreport definition this model was built from, kept after construction alongside
        /// the keys read from it.
        /// </summary>
        [JsonProperty]
        internal SubReport SubReport { get; set; }

        /// <summary>
        /// Gets or sets the report model of the referred report.
        /// </summary>
        [JsonProperty]
        internal ReportModel SubreportReportModel { get; set; }

        /// <summary>
        /// Expression keys read by the constructor. Evaluate, EvaluateItemProperties,
        /// EvaluateItemBorder and ProcessSubReport all read them, so this must be set before any of
        /// those run.
        /// </summary>
        [JsonProperty]
        internal SubReportItemExp subReportItemExp { get; set; }

        /// <summary>
        /// Evaluated style and navigation values. EvaluateItemProperties replaces it on each call
        /// and DisposeReportItemObj clears it. EvaluateItemBorder creates an empty one when none
        /// exists, so it can set the border alone.
        /// </summary>
        [JsonProperty]
        public SubReportItemExpVal SubReportItemExpVal { get; set; }

        /// <summary>
        /// Gets or sets the text box shown in place of the subreport when its datasets hold no rows.
        /// </summary>
        [JsonProperty]
        internal IReportItemModeler NoRowItemModel { get; set; }

        /// <summary>
        /// Leaves every property at its default: no expression keys, no child report model and no
        /// items.
        /// </summary>
        internal SubReportModel()
        {
        }

        /// <summary>
        /// The container's keep-together request is ORed with the item's own flag, so a container
        /// asking to keep together is never overridden by the item.
        /// </summary>
        internal SubReportModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                // A report item that is not a subreport gives null here; its first use below then
                // throws, and the catch records the failure on this item.
                SubReport subReport = reportItem as SubReport;
                this.SubReport = subReport;
                this.IsTablixChild = isTablixChild;
                this.ModelType = ModelType.SubReportModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                // A missing position or size counts as 0 pixels.
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                this.KeepTogether = isKeepTogether || subReport.KeepTogether;
                // Sets the item the expression engine works for before any of this item's
                // expressions are turned into keys.
                this.Model.ExpressionEngine.ReportItemName = this.Name;

                SubReportItemExp exp = new SubReportItemExp();
                this.subReportItemExp = exp;
                exp.ReportName = subReport.ReportName;
                exp.Hidden = this.UpdateVisibility(subReport.Visibility);
                exp.Bookmark = GetExpressionKey(subReport.Bookmark);
                exp.DocumentMapLabel = GetExpressionKey(subReport.DocumentMapLabel);
                exp.ToolTip = GetExpressionKey(subReport.ToolTip);
                // Kept as raw text, not as a key. EvaluateItemProperties turns it into a key when
                // it evaluates it, and ProcessSubReport only tests it for emptiness.
                exp.NoRowsMessage = subReport.NoRowsMessage;
                exp.OmitBorderOnPageBreak = subReport.OmitBorderOnPageBreak;
                // Always created, even when the item defines no parameters, so ProcessSubReport
                // can loop over it without a null check.
                exp.SubReportParameterExp = new List<SubReportParameterExp>();
                if (subReport.Parameters != null)
                {
                    foreach (Parameter parameter in subReport.Parameters)
                    {
                        // The parameter name is kept as written and only the value becomes an
                        // expression key; ProcessSubReport evaluates it again on each run.
                        exp.SubReportParameterExp.Add(new SubReportParameterExp() { Name = parameter.Name, Value = GetExpressionKey(parameter.Value) });
                    }
                }
                // Without a style every style key stays null, including the border, which
                // EvaluateItemProperties and EvaluateItemBorder then leave unset or null.
                Style style = subReport.Style;
                if (style != null)
                {
                    exp.Border = GetEdgesBorder(style);
                    exp.BackgroundColor = GetExpressionKey(style.BackgroundColor);
                    exp.FontFamily = GetExpressionKey(style.FontFamily);
                    // Sizes are stored as Size objects rather than keys, and they pass into the
                    // evaluated values without evaluation.
                    exp.FontSize = style.FontSize;
                    exp.FontStyle = GetExpressionKey(style.FontStyle);
                    exp.FontWeight = GetExpressionKey(style.FontWeight);
                    exp.Format = GetExpressionKey(style.Format);
                    exp.TextDecoration = GetExpressionKey(style.TextDecoration);
                    exp.TextAlign = GetExpressionKey(style.TextAlign);
                    exp.VerticalAlign = GetExpressionKey(style.VerticalAlign);
                    exp.Color = GetExpressionKey(style.Color);
                    exp.PaddingTop = style.PaddingTop;
                    exp.PaddingLeft = style.PaddingLeft;
                    exp.PaddingRight = style.PaddingRight;
                    exp.PaddingBottom = style.PaddingBottom;
                    exp.LineHeight = style.LineHeight;
                }

                // The child model is created and processed once here. Each ProcessSubReport run
                // later gives it parameters, then initializes and evaluates it.
                this.SubreportReportModel = new ReportModel();
                this.SubreportReportModel.IsSubReport = true;
                this.SubreportReportModel.SubReportName = this.Name;
                // The child starts with the parent's data source collection. For RDLC,
                // ProcessSubReport replaces it with a new collection that the processing event
                // fills.
                this.SubreportReportModel.DataSources = this.Model.DataSources;
                this.SubreportReportModel.ReportServerUrl = this.Model.ReportServerUrl;
                this.SubreportReportModel.ReportingServer = this.Model.ReportingServer;
                this.SubreportReportModel.ReportServerCredential = this.Model.ReportServerCredential;
                // Resolves the name written in the item against the parent's report path, using
                // the .rdlc or .rdl extension depending on whether the parent is RDLC.
                this.SubreportReportModel.ReportPath = ReportUtil.GetAbsolutePath(subReport.ReportName, this.Model.ReportPath, this.Model.IsRDLC ? ".rdlc" : ".rdl");
                this.SubreportReportModel.ProcessReport();
                // Stays empty until ProcessSubReport fills it with the child's body items.
                this.ReportItemModelers = new ReportModelContentCollection();
            }
            catch (Exception ex)
            {
                // A ReportException keeps its own details; any other exception is wrapped under
                // RE0556 together with its stack trace.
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
            // Runs after the try block on both the success and the failure path.
            this.SetErrorInformation("RE0555");
        }

        /// <summary>
        /// Visibility, bookmark and document map label are evaluated even for a hidden item; the
        /// style and the child report only for a visible one.
        /// </summary>
        public override void Evaluate()
        {
            try
            {
                // After a construction error, subReportItemExp may be null or only partly filled,
                // so none of it is read.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // A missing Hidden key means the item is shown; otherwise the evaluated string is
                // parsed to a bool.
                this.Hidden = this.subReportItemExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.subReportItemExp.Hidden));
                if (!string.IsNullOrEmpty(this.subReportItemExp.Bookmark))
                {
                    // The bookmark is evaluated before UpdateBookmarkModel runs, and
                    // EvaluateItemProperties later copies this evaluated value.
                    this.Bookmark = GetEvalExpressionString(this.subReportItemExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.subReportItemExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.subReportItemExp.DocumentMapLabel);
                    // A label expression that evaluates to an empty string adds no document map
                    // entry.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // A hidden item skips both steps, so its parameters are not evaluated and the
                // child report is not run.
                if (!this.IsItemHidden())
                {
                    this.EvaluateItemProperties();
                    // Properties come first; ProcessSubReport reads the no-rows text from the
                    // keys, not from the evaluated values.
                    this.ProcessSubReport();
                }
            }
            catch (Exception ex)
            {
                // Same handling as in the constructor, with RE0559 for a failure that is not a
                // ReportException.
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
            // The base evaluation runs in every case, including after a caught error.
            base.Evaluate();
        }

        /// <summary>
        /// Processes the referred report with the evaluated parameter values and takes its body items.
        /// </summary>
        private void ProcessSubReport()
        {
            // Rebuilt on every run, with one entry per defined parameter in definition order.
            List<BoldReports.Web.ReportParameter> parameters = new List<BoldReports.Web.ReportParameter>();
            foreach (SubReportParameterExp parameterExp in this.subReportItemExp.SubReportParameterExp)
            {
                BoldReports.Web.ReportParameter parameter = new BoldReports.Web.ReportParameter();
                parameter.Name = parameterExp.Name;
                // A multi-value result passes through as its list of strings; any other result
                // becomes a one-item list, e.g. 5 gives ["5"] and null gives [null].
                object value = Model.ExpressionEngine.GetParamExpressionString(parameterExp.Value);
                parameter.Values = value is List<string> ? (List<string>)value : new List<string>() { value != null ? value.ToString() : null };
                parameters.Add(parameter);
            }
            ReportModel subReportModel = this.SubreportReportModel;
            // Parameters are set before the event is raised, so args.Parameters below already
            // holds the evaluated values.
            subReportModel.SetParameters(parameters);
            // For RDLC the host supplies the data: the event receives the path as written in the
            // item, the child's parameters and its dataset names, plus a new empty collection that
            // the child now uses in place of the shared one.
            if (this.Model.IsRDLC)
            {
                SubreportProcessingEventArgs args = new SubreportProcessingEventArgs();
                args.ReportPath = this.subReportItemExp.ReportName;
                args.Parameters = subReportModel.ParameterModel.ParametersExpVal;
                // A child with no datasets gives an empty list of names rather than null.
                args.DataSourceNames = subReportModel.ReportDataSets != null ? subReportModel.ReportDataSets.Select(dataSet => dataSet.Name).ToList() : new List<string>();
                args.DataSources = subReportModel.DataSources = new ReportDataSourceCollection();
                this.Model.RaiseSubreportProcessingEvent(args);
            }
            // Initialization comes after the data sources are in place, whether they are shared or
            // filled by the event.
            subReportModel.InitilizeReport();

            // Replaced on each run so that items from an earlier evaluation are not kept.
            this.ReportItemModelers = new ReportModelContentCollection();
            foreach (IReportItemModeler itemModel in subReportModel.BodyReportItemModels)
            {
                // Items that already have a container keep it; the rest are attached to this
                // subreport.
                if (itemModel.ContainerModel == null)
                {
                    itemModel.ContainerModel = this;
                }
                itemModel.IsSubReportChild = true;
                this.ReportItemModelers.Add(itemModel);
            }
            // The child is evaluated only after its body items are listed and marked as subreport
            // children.
            subReportModel.Evaluate();

            // Cleared first, so a message from an earlier run does not stay once data is present.
            this.NoRowItemModel = null;
            var dataSets = subReportModel.GetDataSetRecordsCount();
            // The message replaces the content only when it is set, the child reports at least one
            // dataset, and every dataset has zero records. E.g. counts 0 and 0 show it, counts 0
            // and 3 do not, and a child with no datasets never shows it.
            if (!string.IsNullOrEmpty(this.subReportItemExp.NoRowsMessage) && dataSets != null && dataSets.Count > 0 && dataSets.All(dataSet => dataSet.RecordCount == 0))
            {
                this.NoRowItemModel = TextboxModel.GetNoRowsMessageModel(this.ReportItem, this.subReportItemExp.NoRowsMessage, this.Model, this.IsTablixChild);
                this.NoRowItemModel.Evaluate();
            }
            this.UpdateGaps();
        }

        /// <summary>
        /// Bookmark and DocumentMapLabel are copied from the values Evaluate has already computed,
        /// so this must run after them.
        /// </summary>
        public override void EvaluateItemProperties()
        {
            SubReportItemExp exp = this.subReportItemExp;
            SubReportItemExpVal value = new SubReportItemExpVal();
            value.ToolTip = GetEvalExpressionString(exp.ToolTip);
            value.Bookmark = this.Bookmark;
            value.DocumentMapLabel = this.DocumentMapLabel;
            value.OmitBorderOnPageBreak = exp.OmitBorderOnPageBreak;
            value.Zindex = this.ReportItem.ZIndex;
            // The raw no-rows text is turned into a key and evaluated here.
            value.NoRowsMessage = GetEvalExpressionString(GetExpressionKey(exp.NoRowsMessage));
            value.BackgroundColor = GetEvalExpressionString(exp.BackgroundColor);
            value.FontFamily = GetEvalExpressionString(exp.FontFamily);
            value.FontSize = exp.FontSize;
            value.FontStyle = GetEvalExpressionString(exp.FontStyle);
            value.FontWeight = GetEvalExpressionString(exp.FontWeight);
            value.Format = GetEvalExpressionString(exp.Format);
            value.TextDecoration = GetEvalExpressionString(exp.TextDecoration);
            value.TextAlign = GetEvalExpressionString(exp.TextAlign);
            value.VerticalAlign = GetEvalExpressionString(exp.VerticalAlign);
            value.Color = GetEvalExpressionString(exp.Color);
            value.PaddingTop = exp.PaddingTop;
            value.PaddingLeft = exp.PaddingLeft;
            value.PaddingRight = exp.PaddingRight;
            value.PaddingBottom = exp.PaddingBottom;
            value.LineHeight = exp.LineHeight;
            // With no border key, the evaluated border stays null.
            if (exp.Border != null)
            {
                value.Border = GetEdgesBorder(exp.Border);
            }
            this.SubReportItemExpVal = value;
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        /// <summary>
        /// Refreshes only the border. If properties were never evaluated, for example because the
        /// item was hidden, it first creates an empty value holder.
        /// </summary>
        public override void EvaluateItemBorder()
        {
            if (this.SubReportItemExpVal == null)
            {
                this.SubReportItemExpVal = new SubReportItemExpVal();
            }
            this.SubReportItemExpVal.Border = this.subReportItemExp.Border != null ? GetEdgesBorder(this.subReportItemExp.Border) : null;
        }

        /// <summary>
        /// Drops the evaluated values and the no-rows text box before the base runs. This method
        /// itself keeps the expression keys and the child report model.
        /// </summary>
        public override void DisposeReportItemObj()
        {
            this.SubReportItemExpVal = null;
            this.NoRowItemModel = null;
            base.DisposeReportItemObj();
        }
    }
}
