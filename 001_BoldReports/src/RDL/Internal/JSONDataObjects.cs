/*
 * Holds the small records kept beside the summaries: parameter values, sort rules, named summary
 * values, named scopes and custom code class details. Each is marked for Json.NET so it can be
 * saved and restored as JSON. Clone makes a member-wise copy. Strings and enums are copied as
 * values, and EngineFieldValue clones each FieldValue in its list. FieldValue and ReportScope
 * share the SummaryBase and DataSetGroupInfo objects they refer to.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BoldReports.RDL.Internal
{
    [JsonObjectAttribute]
    class ParameterField : IReportClone
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string ParamName { get; set; }

        [JsonProperty]
        public string Data { get; set; }

        [JsonProperty]
        public string ParamType { get; set; }

        public object Clone()
        {
            ParameterField clone = new ParameterField();
            clone.Data = this.Data;
            clone.Name = Name;
            clone.ParamName = ParamName;
            clone.ParamType = ParamType;
            return clone;
        }
    }

    [JsonObjectAttribute]
    class SortExpression : IReportClone
    {
        [JsonProperty]
        public string Expression { get; set; }

        [JsonProperty]
        public SortDirection SortOrder { get; set; }

        public object Clone()
        {
            SortExpression clone = new SortExpression();
            clone.Expression = Expression;
            clone.SortOrder = SortOrder;
            return clone;
        }
    }

    /// <summary>
    /// Holds a list of named values. Clone builds a new list of cloned entries, or keeps null when
    /// the list is null.
    /// </summary>
    [JsonObjectAttribute]
    class EngineFieldValue : IReportClone
    {
        [JsonProperty]
        public List<FieldValue> Value { get; set; }

        public object Clone()
        {
            EngineFieldValue clone = new EngineFieldValue();
            clone.Value = Value != null ? Value.Select(item => item.Clone() as FieldValue).ToList() : null;
            return clone;
        }
    }

    [JsonObjectAttribute]
    class FieldValue : IReportClone
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public SummaryBase Value { get; set; }

        [JsonProperty]
        public KeysCalculationValues GroupKey { get; set; }

        /// <summary>
        /// The summary object is shared with the original, so combining into one copy changes what
        /// the other reports.
        /// </summary>
        public object Clone()
        {
            FieldValue clone = new FieldValue();
            clone.Name = Name;
            clone.Value = Value;
            clone.GroupKey = GroupKey;
            return clone;
        }
    }

    [JsonObjectAttribute]
    class ReportScope : IReportClone
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public DataSetGroupInfo Scope { get; set; }

        /// <summary>
        /// Sets the name and group info when a scope is created; the parameterless constructor
        /// serves Clone.
        /// </summary>
        public ReportScope(string name, DataSetGroupInfo scope)
        {
            Name = name;
            Scope = scope;
        }

        public ReportScope()
        {

        }

        /// <summary>
        /// Clears both references, so a Clone taken afterwards is empty.
        /// </summary>
        public void Dispose()
        {
            Name = null;
            Scope = null;
        }

		public object Clone()
		{
            ReportScope clone = new ReportScope();
            clone.Name = Name;
            clone.Scope = Scope;
            return clone;
		}
	}

    [JsonObjectAttribute]
    class CodeClassInfo
    {
        [JsonProperty]
        public string FullName { get; set; }

        /// <summary>
        /// The assembly is written and read through the named converter instead of Json.NET's
        /// default handling.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(BoldReports.Web.ReportViewer.Internal.ReflectionSerializer))]
        public Assembly Assembly { get; set; }

        /// <summary>
        /// Static, so a single value that starts at 1 is shared by every instance rather than held
        /// per object.
        /// </summary>
        [JsonProperty]
        public static int RowNumber = 1;
    }
}
