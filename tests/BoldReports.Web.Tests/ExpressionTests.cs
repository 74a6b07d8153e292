/*
 * Evaluates report expressions against Cities.rdlc with the caller's data, a user profile and a
 * Region parameter set to Europe. The Evaluate helper loads and evaluates the report once for all
 * the expressions it is given. It then returns each expression's value keyed by its source text.
 * The tests compare those values with the results that Visual Basic semantics give.
 */
using System.Collections.Generic;
using BoldReports.RDL.Data;
using Xunit;
using ReportParameter = BoldReports.Web.ReportParameter;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// The expression engine of a report evaluates fields, parameters, globals, the user, variables,
    /// aggregates, lookups, the built-in functions and the report's Code block over Cities.rdlc and the caller's data.
    /// </summary>
    public class ExpressionTests
    {
        /// <summary>
        /// Each call builds a fresh ReportModel. The steps run in a fixed order: process the
        /// report, set parameters, initialise, register expression keys, evaluate, and then read
        /// the values.
        /// </summary>
        private static Dictionary<string, object> Evaluate(params string[] expressions)
        {
            ReportModel model = new ReportModel
            {
                ReportPath = ReportParameterTests.DataPath("Cities.rdlc"),
                DataSources = ReportParameterTests.CityData(),
                UserProfile = new UserProfile { UserID = "anna" }
            };
            model.ProcessReport();
            // This Region value is what Parameters!Region passes into the Code block's Label
            // function, which gives "Oslo (Europe)".
            model.SetParameters(new[] { new ReportParameter { Name = "Region", Values = new List<string> { "Europe" } } });
            model.InitilizeReport();
            Dictionary<string, string> keys = new Dictionary<string, string>();
            foreach (string expression in expressions)
            {
                // The keys are obtained before Evaluate so that the expressions are computed in
                // the same evaluation pass. Afterwards, only their stored results are read.
                keys[expression] = model.GetExpressionKey(expression);
            }

            model.Evaluate();
            // An empty ExceptionDetails confirms that no expression failed. Without this check, a
            // failure would only show up as a wrong value.
            Assert.Empty(model.ExceptionDetails);
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> key in keys)
            {
                values[key.Key] = model.GetEvalExpression(key.Value);
            }

            return values;
        }

        [Fact]
        public void DatasetExpressionsAggregatesLookupsAndCodeEvaluate()
        {
            Dictionary<string, object> values = Evaluate(
                "=Sum(Fields!Population.Value, \"Cities\") & \"/\" & Count(Fields!City.Value, \"Cities\")",
                "=Lookup(\"Paris\", Fields!City.Value, Fields!Label.Value, \"Cities\") & \"/\" & Lookup(\"Paris\", Fields!City.Value, Fields!Millions.Value, \"Cities\")",
                "=Join(LookupSet(\"Europe\", Fields!Region.Value, Fields!City.Value, \"Cities\"), \"+\")",
                "=Code.Label(\"Oslo\", Parameters!Region.Value) & \"/\" & Variables!Heading.Value",
                "=Globals!ReportName & \"/\" & User!UserID");
            Assert.Equal("11000000/2", values["=Sum(Fields!Population.Value, \"Cities\") & \"/\" & Count(Fields!City.Value, \"Cities\")"]);
            Assert.Equal("Paris (France)/2.1", values["=Lookup(\"Paris\", Fields!City.Value, Fields!Label.Value, \"Cities\") & \"/\" & Lookup(\"Paris\", Fields!City.Value, Fields!Millions.Value, \"Cities\")"]);
            Assert.Equal("London+Paris", values["=Join(LookupSet(\"Europe\", Fields!Region.Value, Fields!City.Value, \"Cities\"), \"+\")"]);
            Assert.Equal("Oslo (Europe)/Cities of Europe", values["=Code.Label(\"Oslo\", Parameters!Region.Value) & \"/\" & Variables!Heading.Value"]);
            Assert.Equal("Cities/anna", values["=Globals!ReportName & \"/\" & User!UserID"]);
        }

        [Fact]
        public void OperatorsAndBuiltInFunctionsFollowVisualBasic()
        {
            Dictionary<string, object> values = Evaluate(
                "=2 + 3 * 4 ^ 2 = 50 AndAlso Not \"abc\" Like \"b*\"",
                "=IIf(1 > 2, \"no\", Switch(False, \"a\", True, Choose(2, \"b\", \"c\")))",
                "=Format(1234.5, \"N1\") & \" \" & Left(UCase(\"report\"), 3) & \" \" & Year(DateAdd(DateInterval.Month, 1, CDate(\"2024-12-15\")))",
                "=Nothing Is Nothing And 7 \\ 2 = 3 And 7 Mod 2 = 1 And Len(Trim(\"  x \")) = 1");
            // Here ^ binds tightest: 4 ^ 2 = 16, then 3 * 16 = 48, then 2 + 48 = 50, so the
            // comparison is True. Like needs "abc" to start with "b", so it is False, and Not
            // turns that into True.
            Assert.Equal(true, values["=2 + 3 * 4 ^ 2 = 50 AndAlso Not \"abc\" Like \"b*\""]);
            // IIf takes its false branch. Switch skips the False pair and takes the True pair's
            // value. Choose is 1-based, so Choose(2, "b", "c") gives "c".
            Assert.Equal("c", values["=IIf(1 > 2, \"no\", Switch(False, \"a\", True, Choose(2, \"b\", \"c\")))"]);
            // N1 gives one decimal with group separators, which is "1,234.5". Left of "REPORT"
            // takes three characters, "REP". Adding one month to a December date rolls into the
            // next year, so Year returns 2025.
            Assert.Equal("1,234.5 REP 2025", values["=Format(1234.5, \"N1\") & \" \" & Left(UCase(\"report\"), 3) & \" \" & Year(DateAdd(DateInterval.Month, 1, CDate(\"2024-12-15\")))"]);
            // Here \ is integer division (7 \ 2 = 3), Mod gives the remainder 1, and Trim leaves a
            // single character. The plain And evaluates all of its operands.
            Assert.Equal(true, values["=Nothing Is Nothing And 7 \\ 2 = 3 And 7 Mod 2 = 1 And Len(Trim(\"  x \")) = 1"]);
        }
    }
}
