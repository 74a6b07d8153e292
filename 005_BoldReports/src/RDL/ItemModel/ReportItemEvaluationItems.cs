/*
 * Base class for the per-kind evaluation types in this namespace, serialized with Newtonsoft.Json.
 * It holds position and size (measured and actual), layout models for page, print and flow
 * rendering, paging and break data, toggle, bookmark and document-map data, error details and
 * parameters. EvalItems nests child evaluation results by string key, so one instance can root a
 * tree of item states. The subclasses add kind-specific data such as page-size lists or cell data.
 */
using BoldReports.RDL.Data;
using BoldReports.RDL.Layout;
using BoldReports.Web;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BoldReports.RDL.ItemModel
{
    [JsonObject]
    internal class ReportItemEvaluationItems
    {
        /// <summary>
        /// This is a field, not a property. [JsonProperty] makes Newtonsoft.Json serialize it even
        /// though it is internal, and the same holds for every internal member here.
        /// </summary>
        [JsonProperty]
        internal int MaxTextLength;

        [JsonProperty]
        internal bool HasNewLineFeed;

        /// <summary>
        /// Values are typed as the base class, so an entry may hold any subclass instance, such as
        /// a TablixEvaluationItems under a container.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, ReportItemEvaluationItems> EvalItems { get; set; }

        /// <summary>
        /// The three layout models cover flow, page and print rendering of the same item and are
        /// kept separately.
        /// </summary>
        [JsonProperty]
        internal LayoutReportItemModel FlowLayoutInfo { get; set; }

        [JsonProperty]
        internal LayoutReportItemModel PageInfo { get; set; }

        [JsonProperty]
        internal LayoutReportItemModel PrintPageInfo { get; set; }

        [JsonProperty]
        public int LayoutPageTopNumber { get; set; }

        [JsonProperty]
        public int LayoutPageLeftNumber { get; set; }

        [JsonProperty]
        public double Width { get; set; }

        [JsonProperty]
        public string ItemName { get; set; }

        [JsonProperty]
        internal double TotalTextHeight { get; set; }

        [JsonProperty]
        public double Height { get; set; }

        [JsonProperty]
        public double ActualHeight { get; set; }

        [JsonProperty]
        public double ActualWidth { get; set; }

        [JsonProperty]
        public int PrintPageColumnCount { get; set; }

        [JsonProperty]
        public bool Hidden { get; set; }

        [JsonProperty]
        public bool IsEvaluateCompleted { get; set; }

        [JsonProperty]
        public bool IsUpdateSizeCompleted { get; set; }

        [JsonProperty]
        public double Top { get; set; }

        [JsonProperty]
        public double Left { get; set; }

        [JsonProperty]
        public PageModelFactory PageModelFactory { get; set; }

        [JsonProperty]
        public double CachebreakSize { get; set; }

        [JsonProperty]
        public PageBreakInfo BreakInfo { get; set; }

        [JsonProperty]
        internal bool IsToggle { get; set; }

        [JsonProperty]
        internal string Bookmark { get; set; }

        [JsonProperty]
        internal DocumentMapInfo DocumentMapInfo { get; set; }

        [JsonProperty]
        public ErrorInformation ErrorInformation { get; set; }

        [JsonProperty]
        public List<ErrorInformation> ExceptionDetails { get; set; }

        [JsonProperty]
        public ReportParameterInfoCollection ParameterCollection { get; set; }

        /// <summary>
        /// Only EvalItems is created here, so children can be added without a null check. Every
        /// other reference member starts null, and readers must check for null.
        /// </summary>
        public ReportItemEvaluationItems()
        {
            EvalItems = new Dictionary<string, ReportItemEvaluationItems>();
        }
    }
}
