/*
 * Turns the Visual Basic code embedded in a report into an in-memory assembly. GetCompiledAssembly
 * gathers references for the report's code modules and declares a field for each configured class
 * instance plus the SfReportObject field. It then passes every code line through GetUpdatedLine,
 * which uses the CodeClassMatch patterns to rewrite Report.Parameters, ReportItems, Globals,
 * Variables and User references into calls on SfReportObject. While lines are rewritten,
 * GetParameterName records the named parameters into the shared parameters list, and each Function
 * ... End Function block's list is filed under its name in functionParameters. The rewritten lines
 * are wrapped in a public Code class and compiled with VBCodeProvider, and compile errors are
 * reported to the model and then thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using BoldReports.RDL.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;

namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Each pattern opens with the inline (?i) flag, so report code matches in any letter case. The
    /// patterns that single out one member capture its identifier in the group named Name, which
    /// GetUpdatedLine and GetParameterName read. The trailing \s* makes any whitespace after a
    /// match part of the text that gets replaced.
    /// </summary>
    [JsonObjectAttribute]
    internal class CodeClassMatch
    {
        // Matches a report parameter: Report.Parameters
        internal const string CodeParameterMatch = @"(?i)Report.Parameters\s*";

        // Matches a report item: Report.ReportItems
        internal const string CodeReportItemMatch = @"(?i)Report.ReportItems\s*";

        // Matches a report variable: Report.Variables
        internal const string CodeVariablesItemMatch = @"(?i)Report.Variables\s*";

        // Matches a report global variable : Report.Globals
        internal const string CodeGlobalsMatch = @"(?i)Report.Globals\s*";

        // Matches a report user variable : Report.User
        internal const string CodeUserMatch = @"(?i)Report.User\s*";

        // Matches user function start
        internal const string FunctionStartMatch = @"(?i)Function\s+(?<Name>\w+)\(";

        // Matches user function end
        internal const string FunctionEndMatch = @"(?i)End\s+Function\s*";

        // Matches a particular report parameter: Report.Parameter!ParameterName
        internal const string CodeParameterNameMatch = @"(?i)Report.Parameters!\s*(?<Name>\w+)\s*";

        // Matches a particular report parameter: Report.Parameter!ParameterName.Value
        internal const string CodeParameterValueMatch = @"(?i)Report.Parameters!\s*(?<Name>\w+)\s*((?i).\s*Value\s*\()";

        // Matches a particular report parameter: Report.Parameter!ParameterName.Label
        internal const string CodeParameterLebelMatch = @"(?i)Report.Parameters!\s*(?<Name>\w+)\s*((?i).\s*Label\s*\()";

        // Matches a particular report item: Report.ReportItems!ReportItemName
        internal const string CodeReportItemNameMatch = @"(?i)Report.ReportItems!\s*(?<Name>\w+)\s*";

        // Matches a particular variable: Report.Variables!VariableName
        internal const string CodeVariablesNameMatch = @"(?i)Report.Variables!\s*(?<Name>\w+)\s*";

        // Matches a particular global variable: Report.Globals!GlobalName
        internal const string CodeGlobalsNameMatch = @"(?i)Report.Globals!\s*(?<Name>\w+)\s*";

        // Matches a particular user variable: Report.User!UserName
        internal const string CodeUserNameMatch = @"(?i)Report.User!\s*(?<Name>\w+)\s*";
    }

    /// <summary>
    /// One instance compiles one report model. functionParameters is created once and keeps
    /// accumulating across calls to GetCompiledAssembly, while parameters is replaced at the start
    /// of each compile.
    /// </summary>
    [JsonObjectAttribute]
    internal class ReportCodeCompiler
    {
        /// <summary>
        /// Supplies the embedded code, code modules, class instances and report path, and the
        /// CommonProperties that errors are reported against.
        /// </summary>
        [JsonProperty]
        private ReportModel pageModel;
        /// <summary>
        /// Maps a function name to the report parameter names referenced inside that function's
        /// body; it is filled during GetCompiledAssembly.
        /// </summary>
        [JsonProperty]
        internal Dictionary<string, List<string>> functionParameters;
        /// <summary>
        /// Working list for the function currently being scanned, appended to by GetParameterName.
        /// It stays null until GetCompiledAssembly assigns it, so calling GetUpdatedLine earlier on
        /// a line that names a parameter throws a NullReferenceException.
        /// </summary>
        [JsonProperty]
        internal List<string> parameters;

        // Creates new code compiler class
        public ReportCodeCompiler(ReportModel reportModel)
        {
            this.pageModel = reportModel;
            functionParameters = new Dictionary<string, List<string>>();
        }

        // This function will compile the report code and returns the assembly
        [SuppressMessage("Microsoft.Reliability", "CA2001: Avoid calling problematic methods")]
        public Assembly GetCompiledAssembly()
        {
            // Stays null, and is returned as null, when the report has no code.
            Assembly assembly = null;
            string defaultAssembly = null;
            string localAssembly = null;
            // The two probe directories are resolved first. If a lookup throws, the error is
            // reported and any directory not yet resolved stays null, which only disables the
            // matching fallback below.
            try
            {
                // CodeBase returns current assembly location.
                // When current assembly is referenced from other sites, then the local hard disk location 
                // does not give correct path. 
                // The below code will give the correct path in all cases.
                defaultAssembly = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                // A null ReportPath gives a null directory, which Directory.Exists reports as
                // missing, so localAssembly stays null.
                if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(pageModel.ReportPath)))
                {
                    localAssembly = System.IO.Path.GetDirectoryName(pageModel.ReportPath);
                }
            }
            catch (Exception ex)
            {
                ReportUtil.UpdateException(pageModel.CommonProperties, "RE0571", "codemodule", null, null, null, null, ex.Message + ex.StackTrace, ex);
            }

            // Without embedded code nothing is compiled, code modules and classes are ignored, and
            // null is returned.
            if (pageModel.Report != null && !string.IsNullOrEmpty(pageModel.Report.Code))
            {
                Microsoft.VisualBasic.VBCodeProvider codeProvider = new Microsoft.VisualBasic.VBCodeProvider();
                CompilerParameters cp = new CompilerParameters();
                cp.ReferencedAssemblies.Add("system.dll");
                cp.ReferencedAssemblies.Add("system.data.dll");
                cp.ReferencedAssemblies.Add("system.xml.dll");
                // Referencing this library's own assembly lets the generated code use the
                // object-model types it imports.
                cp.ReferencedAssemblies.Add(this.GetType().Assembly.Location);

                string classFields = "";
                string code = "";
                // The split is on line feeds only, so any carriage return stays at the end of each
                // line.
                string[] lines = pageModel.Report.Code.Split('\n');

                // Initializing custom assemblies
                if (pageModel.Report.CodeModules != null)
                {
                    foreach (CodeModule assemblyName in pageModel.Report.CodeModules)
                    {
                        // Only the simple name is kept, lowercased. For example "System.Data,
                        // Culture=neutral" becomes "system.data", which matches the
                        // "system.data.dll" entry added above and is skipped.
                        string assemblyFullName = assemblyName.Value.Split(',')[0];
                        assemblyFullName = assemblyFullName.ToLower();
                        if (!cp.ReferencedAssemblies.Contains(assemblyFullName + ".dll"))
                        {
                            Assembly loadedAssembly = null;
                            try
                            {
                                // Loading by name is tried first. A failure is reported and leaves
                                // loadedAssembly null, so the file probes below get a turn.
                                loadedAssembly = Assembly.Load(assemblyFullName);
                            }
                            catch (Exception ex1)
                            {
                                ReportUtil.UpdateException(pageModel.CommonProperties, "RE0571", "report", null, null, null, null, ex1.Message + Environment.NewLine + ex1.StackTrace, ex1);
                            }

                            // try local directory
                            // try default directory
                            if ((loadedAssembly == null) && localAssembly != null && File.Exists(localAssembly + "\\" + assemblyFullName + ".dll"))
                            {
                                try
                                {
                                    loadedAssembly = Assembly.LoadFile(localAssembly + "\\" + assemblyFullName + ".dll");
                                }
                                catch (Exception ex2)
                                {
                                    ReportUtil.UpdateException(pageModel.CommonProperties, "RE0571", "codemodule", null, null, null, null, ex2.Message + ex2.StackTrace, ex2);
                                }
                                if (loadedAssembly != null)
                                    cp.ReferencedAssemblies.Add(loadedAssembly.Location);
                            }
                            else if ((loadedAssembly == null) && (defaultAssembly != null) && File.Exists(defaultAssembly + "\\" + assemblyFullName + ".dll"))
                            {
                                // This copy is referenced by path only and is not loaded here.
                                cp.ReferencedAssemblies.Add(defaultAssembly + "\\" + assemblyFullName + ".dll");
                            }
                            else if (loadedAssembly != null)
                            {
                                cp.ReferencedAssemblies.Add(loadedAssembly.Location);
                            }
                            else
                                cp.ReferencedAssemblies.Add(assemblyFullName + ".dll");
                        }
                    }
                }

                // Initializing custom classes
                if (pageModel.Report.Classes != null)
                {
                    foreach (Class classIns in pageModel.Report.Classes)
                    {
                        // Each configured class becomes a field created with New, e.g.
                        // InstanceName "fmt" and ClassName "MyNs.Formatter" give "Public fmt As
                        // New MyNs.Formatter".
                        classFields += "Public " + classIns.InstanceName + " As New " + classIns.ClassName + "\n";
                    }
                }

                // Report object field
                classFields += "Public SfReportObject As BoldReports.Processing.Internal.ObjectModels.ReportClass\n";

                cp.GenerateExecutable = false;
                // The assembly is produced in memory only, with no executable file and no debug
                // symbols.
                cp.GenerateInMemory = true;
                cp.IncludeDebugInformation = false;

                // Tracks whether the scan is between a Function line and its End Function, so
                // parameters referenced inside can be filed under that function's name.
                bool inFunction = false;
                string functionName = "";
                parameters = new List<string>();
                foreach (string line in lines)
                {
                    // A function start is looked for only outside a function. The end check below
                    // also runs on the same line, so a one-line function opens and closes in a
                    // single pass.
                    if (!inFunction)
                    {
                        Match functionStart = Regex.Match(line, CodeClassMatch.FunctionStartMatch);
                        if (functionStart.Success)
                        {
                            functionName = functionStart.Groups["Name"].Value;
                            inFunction = true;
                        }
                    }

                    if (inFunction)
                    {
                        Match functionEnd = Regex.Match(line, CodeClassMatch.FunctionEndMatch);
                        if (functionEnd.Success)
                        {
                            // A function that references no parameter gets no entry.
                            if (parameters.Count > 0)
                            {
                                // A name seen again, such as an overload, merges its list without
                                // repeats: ["A","B"] plus ["B","C"] gives ["A","B","C"].
                                if (functionParameters.ContainsKey(functionName))
                                    functionParameters[functionName].AddRange(parameters.Except(functionParameters[functionName]).ToList());
                                else
                                    functionParameters.Add(functionName, parameters);
                            }
                            // A fresh list is needed because the Add above stores this very list
                            // object in the map. Reusing it would keep adding the next function's
                            // names to the stored entry.
                            parameters = new List<string>();
                            inFunction = false;
                        }
                    }

                    // Every line is rewritten and kept, inside a function or not, and each is
                    // prefixed with a line feed.
                    code += "\n" + GetUpdatedLine(line);
                }

                // The user code ends up as members of Public Class Code, inside the namespace
                // named below, after the class-instance and SfReportObject fields.
                List<string> programm = new List<string>();
                programm.Add("Imports System");
                programm.Add("Imports Microsoft.VisualBasic");
                programm.Add("Imports System.Convert");
                programm.Add("Imports System.Math");
                programm.Add("Imports System.Collections.Generic");
                programm.Add("Imports BoldReports.Processing.Internal.ObjectModels");
                programm.Add("Imports BoldReports.Processing.ObjectModels");
                programm.Add("namespace BoldReports.Processing.Internal");
                programm.Add("Public Class Code");
                programm.Add(classFields);

                programm.Add(code);

                programm.Add("End Class");
                programm.Add("End Namespace");

                // Lines are joined with CRLF, including one after the last line.
                StringBuilder result = new StringBuilder();
                foreach (string strLine in programm)
                {
                    result.Append(strLine);
                    result.Append("\r\n");
                }

                CompilerResults results = codeProvider.CompileAssemblyFromSource(cp, result.ToString());
                // Each compiler error is reported with its number, text and index, and its details
                // are added to the model. All errors are therefore listed, while only the
                // exception built for the last one is thrown.
                if (results.Errors.HasErrors)
                {
                    string stroutput = string.Empty;
                    Exception ex = null;
                    for (int i = 0; i < results.Output.Count; i++)
                    {
                        stroutput += results.Output[i] + "\n";
                    }
                    for (int i = 0; i < results.Errors.Count; i++)
                    {
                        ex = ReportUtil.UpdateException(pageModel.CommonProperties, "RE0024", null, null, null, null, results.Errors[i].ErrorNumber + ": " + results.Errors[i].ErrorText + " '" + i + "'", string.Empty, null);
                        pageModel.AddExceptionDetails((ex as ReportException).ErrorInformation);
                    }

                    throw ex;
                }
                else
                {
                    assembly = results.CompiledAssembly;
                }
            }
            return assembly;
        }

        /// <summary>
        /// Returns the captured Name group and adds it to the current parameters list only if it is
        /// not already there. A parameter referenced many times in one function is listed once.
        /// </summary>
        public string GetParameterName(Match expressionMatch)
        {
            string parameterName = expressionMatch.Groups["Name"].Value;
            if (!parameters.Contains(parameterName))
            {
                parameters.Add(parameterName);
            }
            return parameterName;
        }

        /// <summary>
        /// Rewrites the report-object references in one line into calls on SfReportObject. Named
        /// forms run before bare collection forms, and the parameter Value( and Label( forms run
        /// before the plain named form. Otherwise a shorter pattern would consume
        /// Report.Parameters!Name first and the later rewrite could no longer match. Each loop
        /// replaces every occurrence of the matched text and searches again. The loop ends because
        /// the replacement text no longer matches the pattern.
        /// </summary>
        public string GetUpdatedLine(string line)
        {
            Match expressionMatch;
            expressionMatch = Regex.Match(line, CodeClassMatch.CodeReportItemNameMatch);
            while (expressionMatch.Success)
            {
                // "Report.ReportItems!Textbox1.Value" becomes
                // "SfReportObject.ReportItems("Textbox1").Value". Item names are not recorded as
                // parameters.
                line = line.Replace(expressionMatch.Value, "SfReportObject.ReportItems(\"" + expressionMatch.Groups["Name"].Value + "\")");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeReportItemNameMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterValueMatch);
            while (expressionMatch.Success)
            {
                // This matches only when Value is followed by an opening parenthesis:
                // "Report.Parameters!Year.Value(0)" becomes
                // "SfReportObject.Parameters("Year").GetValue(0)".
                line = line.Replace(expressionMatch.Value, "SfReportObject.Parameters(\"" + GetParameterName(expressionMatch) + "\").GetValue(");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterValueMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterLebelMatch);
            while (expressionMatch.Success)
            {
                // Same scheme for labels: "Report.Parameters!Year.Label(0)" becomes
                // "SfReportObject.Parameters("Year").GetLabel(0)".
                line = line.Replace(expressionMatch.Value, "SfReportObject.Parameters(\"" + GetParameterName(expressionMatch) + "\").GetLabel(");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterLebelMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterNameMatch);
            while (expressionMatch.Success)
            {
                // Catches the remaining named references. "Report.Parameters!Year.Value" without a
                // parenthesis becomes "SfReportObject.Parameters("Year").Value".
                line = line.Replace(expressionMatch.Value, "SfReportObject.Parameters(\"" + GetParameterName(expressionMatch) + "\")");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterNameMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeGlobalsNameMatch);
            while (expressionMatch.Success)
            {
                // Trailing whitespace is part of the match, so "Report.Globals!PageNumber + 1"
                // becomes "SfReportObject.Globals("PageNumber")+ 1".
                line = line.Replace(expressionMatch.Value, "SfReportObject.Globals(\"" + expressionMatch.Groups["Name"].Value + "\")");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeGlobalsNameMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeVariablesNameMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.Variables(\"" + expressionMatch.Groups["Name"].Value + "\")");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeVariablesNameMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeUserNameMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.User(\"" + expressionMatch.Groups["Name"].Value + "\")");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeUserNameMatch);
            }
            // Whatever bare collection references remain after the named forms are mapped to the
            // matching SfReportObject collection.
            expressionMatch = Regex.Match(line, CodeClassMatch.CodeReportItemMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.ReportItems");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeReportItemMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.Parameters");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeParameterMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeGlobalsMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.Globals");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeGlobalsMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeVariablesItemMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.Variables");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeVariablesItemMatch);
            }

            expressionMatch = Regex.Match(line, CodeClassMatch.CodeUserMatch);
            while (expressionMatch.Success)
            {
                line = line.Replace(expressionMatch.Value, "SfReportObject.User");
                expressionMatch = Regex.Match(line, CodeClassMatch.CodeUserMatch);
            }
            return line;
        }
    }
}
