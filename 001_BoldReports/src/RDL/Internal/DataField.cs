using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Roles of a field the expression engine makes for an aggregate or scope function.
    /// </summary>
    internal enum DataFieldType
    {
        /// <summary>
        /// An aggregate whose value is read by the expression.
        /// </summary>
        AggregateField,

        /// <summary>
        /// An aggregate over an inner aggregate's expression, read through another field.
        /// </summary>
        NoneAggregateField,

        /// <summary>
        /// A scope field whose value is read by the expression.
        /// </summary>
        ScopeField,

        /// <summary>
        /// A scope field read through another field.
        /// </summary>
        NoneScopeField,

        /// <summary>
        /// A running function (RunningValue, RowNumber, Previous, HideDuplicate) evaluated per row.
        /// </summary>
        MiscellaneousField,

        /// <summary>
        /// The summary holder of a running function at the scope the function names.
        /// </summary>
        NoneMiscellaneousField
    }

    /// <summary>
    /// A field the expression engine makes for an aggregate, scope or running function: the
    /// expression it aggregates and the function that gives the summary.
    /// </summary>
    [JsonObject]
    internal class DataField : IReportDispose
    {
        /// <summary>
        /// Gets or sets the name the rewritten expression reads the value by (Fields!Name.Value).
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the key of the expression to aggregate.
        /// </summary>
        [JsonProperty]
        public string Expression { get; set; }

        /// <summary>
        /// Gets or sets the role of the field.
        /// </summary>
        [JsonProperty]
        public DataFieldType FieldType { get; set; }

        /// <summary>
        /// Gets or sets the aggregate function name (sum, count, first ...).
        /// </summary>
        [JsonProperty]
        public string FunctionName { get; set; }

        /// <summary>
        /// Gets or sets the kind of function.
        /// </summary>
        [JsonProperty]
        public FunctionInfoType FunctionType { get; set; }

        /// <summary>
        /// Gets or sets the summary a running function combines its rows into.
        /// </summary>
        [JsonProperty]
        public SummaryBase SummaryInstance { get; set; }

        /// <summary>
        /// Returns a new, empty summary for the function of this field, or null when the field has
        /// no function of its own.
        /// </summary>
        public SummaryBase GetSummaryInstance()
        {
            if (string.IsNullOrEmpty(this.FunctionName))
            {
                return null;
            }

            switch (this.FunctionName.Trim().ToLower())
            {
                case "sum":
                    return new DoubleTotalSummary();
                case "avg":
                    return new DoubleAverageSummary();
                case "count":
                    return new CountSummary();
                case "countdistinct":
                    return new CountDistinctSummary();
                case "countrows":
                case "rownumber":
                    return new RowNumberSummary();
                case "max":
                    return new DoubleMaxSummary();
                case "min":
                    return new DoubleMinSummary();
                case "stdev":
                    return new DoubleStDevSummary();
                case "stdevp":
                    return new DoubleStDevPSummary();
                case "var":
                    return new DoubleVarianceSummary();
                case "varp":
                    return new DoubleVariancePSummary();
                case "first":
                    return new FirstSummary();
                case "last":
                    return new LastSummary();
                case "previous":
                    return new PreviousSummary();
                case "hideduplicate":
                    return new HideDuplicateSummary();
                default:
                    throw new System.NotSupportedException("The aggregate function '" + this.FunctionName + "' is not supported.");
            }
        }

        /// <summary>
        /// Drops the field's references.
        /// </summary>
        public void Dispose()
        {
            this.Name = null;
            this.Expression = null;
            this.FunctionName = null;
            this.SummaryInstance = null;
        }
    }

    /// <summary>
    /// Sample variance: the population variance's sums divided by n - 1.
    /// </summary>
    [JsonObject]
    class DoubleVarianceSummary : DoubleVariancePSummary
    {
        public override string ToString()
        {
            return "DoubleVarianceSample";
        }

        public override object GetResult()
        {
            if (n < 2)
            {
                return 0;
            }
            return (sumX2 - ((sumX * sumX) / n)) / (n - 1);
        }

        public override SummaryBase GetInstance()
        {
            return new DoubleVarianceSummary();
        }
    }
}
