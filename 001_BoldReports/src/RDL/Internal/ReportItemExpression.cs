/*
 * Looks up the report item named in an expression and returns its value through
 * ExpressionEngine.GetReportItemValue. Evaluate reads the engine's current ReportItemModel and
 * PageModel and tries, in order: the current item, body items, the current item's parent tablix,
 * every body tablix, then header and footer items. GetExpressionValue does the tablix step by
 * scanning cell data rows for an item with the stored name. The first hit ends the search.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Dynamic;
using System.Linq;
using BoldReports.RDL.DOM;
using System.Windows.Markup;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Data;
using ReportItem = BoldReports.RDL.DOM.ReportItem;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// A class that holds the name of a referred report item and the ExpressionEngine.
    /// </summary>
    [JsonObject]
    internal class ReportItemExpression : IEvaluateExp
    {
        #region Property

        /// <summary>
        /// Gets or sets the name of the referred report item.
        /// </summary>
        [JsonProperty]
        public string ReportItemName { get; set; }

        /// <summary>
        /// Gets or sets the ExpressionEngine instance reference.
        /// </summary>
        [JsonProperty]
        public ExpressionEngine ExpressionEngine { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of ReportItemExpression class.
        /// </summary>
        public ReportItemExpression(ExpressionEngine expressionEngine)
        {
            ExpressionEngine = expressionEngine;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the tablix, its Data or a matching cell is absent; callers read null
        /// as "not found here" and keep searching.
        /// </summary>
        private object GetExpressionValue(TablixModel tablixModel)
        {
            if (tablixModel != null && tablixModel.Data != null)
            {
                IReportItemModeler model = null;
                // Rows are walked from last to first, so the latest row wins: if a name matches in
                // rows 0 and 2, row 2's item is used.
                for (int i = tablixModel.Data.Count - 1; i >= 0; i--)
                {
                    // Null cells are skipped and the first matching cell of the row is taken;
                    // string.Equals here is an ordinal, case-sensitive comparison.
                    model = tablixModel.Data[i].CellInfo.Where(data => data != null && data.ItemModel.Name.Equals(ReportItemName))
                        .Select(data => data.ItemModel).FirstOrDefault();
                    if (model != null)
                    {
                        break;
                    }
                }

                if (model != null)
                {
                    return ExpressionEngine.GetReportItemValue(model);
                }
            }
            return null;
        }
        #endregion

        #region IEvaluate

        public object Evaluate()
        {
            ReportUtil.UpdateMethodType("BoldReports.RDL.Internal.ReportItemsInfo", "Evaluate");
            // A null or empty name resolves to the item currently being evaluated.
            if (string.IsNullOrEmpty(ReportItemName))
            {
                return this.ExpressionEngine.GetReportItemValue(ExpressionEngine.ReportItemModel);
            }
            else
            {
                // Checking the current item first returns its own value without searching the
                // page.
                if (this.ExpressionEngine.ReportItemModel != null && this.ExpressionEngine.ReportItemModel.Name.Equals(ReportItemName))
                {
                    return this.ExpressionEngine.GetReportItemValue(this.ExpressionEngine.ReportItemModel);
                }
                // Body items are matched on their DOM ReportItem name, while header and footer
                // items below are matched on the model's Name.
                var reportItem = this.ExpressionEngine.PageModel.BodyReportItemModels
                    .Where(model => model.ReportItem != null && model.ReportItem.Name.Equals(ReportItemName)).FirstOrDefault();
                if (reportItem != null)
                {
                    return this.ExpressionEngine.GetReportItemValue(reportItem);
                }

                // The parent need not be a tablix; the as-cast then gives null and
                // GetExpressionValue returns null, so the search moves on.
                if (this.ExpressionEngine.ReportItemModel != null && this.ExpressionEngine.ReportItemModel.ParentModel != null)
                {
                    TablixModel tablixModel = this.ExpressionEngine.ReportItemModel.ParentModel as TablixModel;
                    object value = GetExpressionValue(tablixModel);
                    if (value != null)
                    {
                        return value;
                    }
                }

                if (this.ExpressionEngine.PageModel.BodyReportItemModels != null)
                {
                    // Only body models that are TablixModel are scanned, in page order, and the
                    // first non-null value is returned.
                    foreach (var reportItemModel in this.ExpressionEngine.PageModel.BodyReportItemModels.Where(model => model is TablixModel))
                    {
                        object value = GetExpressionValue(reportItemModel as TablixModel);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }

                // Reached only when the body search found nothing, so reportItem is still null
                // unless the header has a match.
                if (this.ExpressionEngine.PageModel.HeaderReportItemModels != null)
                {
                    reportItem = this.ExpressionEngine.PageModel.HeaderReportItemModels.Where(model => model.Name.Equals(ReportItemName)).FirstOrDefault();
                }

                if (reportItem != null)
                {
                    return this.ExpressionEngine.GetReportItemValue(reportItem);
                }

                if (this.ExpressionEngine.PageModel.FooterReportItemModels != null)
                {
                    reportItem = this.ExpressionEngine.PageModel.FooterReportItemModels.Where(model => model.Name.Equals(ReportItemName)).FirstOrDefault();
                }

                if (reportItem != null)
                {
                    return this.ExpressionEngine.GetReportItemValue(reportItem);
                }
                // Every non-null case has already returned, so this yields null when the name is
                // found nowhere.
                return reportItem;
            }
        }

        #endregion
    }
}
