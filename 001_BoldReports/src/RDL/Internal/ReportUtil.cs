/*
 * Supplies static helpers used during report processing: turning exceptions into error records and
 * logging them, checking item names, resolving report paths, hashing strings into keys, resolving
 * relative date parameter tokens into range bounds, and small border, image, data source and file
 * utilities. UpdateException builds an ErrorInformation, logs it through LogError and returns a
 * ReportException whose Data holds the code and detail; GetErrorInformation reads that pair back
 * out. GetRelativeDateRange parses a token and hands it to one of the per-unit range helpers,
 * where parameter index 0 asks for the start of the range and any higher index asks for its end.
 * Several fields are thread-static, so each thread keeps its own timing values, method context and
 * random generator.
 */
namespace BoldReports.RDL.Internal
{
    using BoldReports.Intenal.Server;
    using BoldReports.RDL.DOM;
    using System.IO;
    using System;
    using System.Text.RegularExpressions;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;
    using System.Windows;
    using System.Xml;
    using System.Xml.Serialization;
    using SharedDataSet = BoldReports.RDL.Data.SharedDataSet;
    using BoldReports.RDL.Layout;

    using BoldReports.RDL.DOM.Server;
    using BoldReports.ServerProcessor;

    using System.Xml.Linq;
    using System.Linq;
    using Microsoft.Win32;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Drawing;

    using System.Collections.Generic;

    /// <summary>
    /// Provide methods that helping to execute a application.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute]
    internal class ReportUtil
    {
        /// <summary>
        /// Thread-static, so each thread sees its own value; a thread that has never assigned it
        /// reads DateTime's default value.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        [ThreadStatic]
        internal static DateTime StartTime;
        [Newtonsoft.Json.JsonPropertyAttribute]
        [ThreadStatic]
        internal static DateTime JsonStartTime;
        /// <summary>
        /// Set together with ClassName by UpdateMethodType; being thread-static, the pair describes
        /// only the calling thread's current work.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        [ThreadStatic]
        internal static string MethodName;
        [Newtonsoft.Json.JsonPropertyAttribute]
        [ThreadStatic] 
        internal static string ClassName;
        /// <summary>
        /// Starts as null on every thread, because a thread-static initializer would only run on
        /// the first thread. GetUniqueItemName therefore creates one Random per thread the first
        /// time it is needed on that thread.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        [ThreadStatic] private static Random random = null;
        /// <summary>
        /// Matches any single character from the listed punctuation set or any whitespace. A match
        /// means the name contains such a character: "Net Sales" matches because of the space,
        /// while "Net_Sales" does not, since the underscore is not in the set. IsCLSCompliant and
        /// ItemNameHasCLSCompliant both rely on it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute]
        internal static Regex reg = new Regex("[~`!@#$%^&*()\\-+=|\\{}':;.,<>/?\\s]");

        /// <summary>
        /// Method to update the method name and class name. 
        /// </summary>
        /// <param name="className"></param>
        /// <param name="methodName"></param>
        internal static void UpdateMethodType(string className, string methodName)
        {
            // Both values go into thread-static fields, so concurrent callers on other threads do
            // not overwrite each other's context.
            MethodName = methodName;
            ClassName = className;
        }

        /// <summary>
        /// Rebuilds an error record from an exception: Message comes from the exception, and Code
        /// and Detail come from its Data dictionary. This reverses UpdateException, which stores
        /// exactly one Code-to-Detail pair in Data, so such an exception round-trips its code and
        /// detail.
        /// </summary>
        internal static BoldReports.Web.ErrorInformation GetErrorInformation(Exception ex)
        {
            var errorInformation = new BoldReports.Web.ErrorInformation()
            {
                Message = ex.Message,
            };

            if (ex.Data != null)
            {
                // Every entry with a non-null key overwrites Code, so when Data holds several
                // entries the last one enumerated wins.
                foreach (System.Collections.DictionaryEntry data in ex.Data)
                {
                    if (data.Key != null)
                    {
                        errorInformation.Code = data.Key.ToString();

                        // Detail changes only when the value is non-null. If a later key carries a
                        // null value, Code moves to that key while Detail keeps the earlier
                        // entry's text.
                        if (data.Value != null)
                        {
                            errorInformation.Detail = data.Value.ToString();
                        }
                    }
                }
            }

            return errorInformation;
        }

        //------------------------
        //Log process
        //-------------------------
        
        /// <summary>
        /// Method to log the error details.
        /// </summary>
        /// <param name="commonProperties">Holds the common properties.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="errorDetail">The error detail.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="className">The class name.</param>
        internal static void LogError(CommonProperties commonProperties, string errorCode, string message, Exception exception, string errorDetail, string methodName, string className)
        {
            // With null common properties nothing is logged and no event is raised, so the call
            // does nothing at all.
            if (commonProperties != null)
            {
                if (commonProperties.Logger != null)
                {
                    // The logger receives every argument, including a null exception, whereas the
                    // event below needs a non-null exception.
                    commonProperties.Logger.LogError(errorCode, message, exception, errorDetail, methodName, className);
                }

                // The event path needs both a report writer and an exception. Callers that pass no
                // exception, such as UpdateException when invoked from IsNegativeSize, reach only
                // the logger.
                if (commonProperties.ReportWriter != null && exception != null)
                {
                    // The message is the caller's text with the exception message appended
                    // directly, with no separator. ErrorDetail takes the exception's stack trace
                    // rather than the errorDetail argument.
                    var errorArgs = new BoldReports.Web.ReportErrorOccurredEventArgs()
                    {
                        Message = message + exception.Message,
                        ErrorCode = errorCode,
                        MethodName = methodName,
                        ClassName = className,
                        ErrorDetail = exception.StackTrace
                    };
                    commonProperties.ReportWriter.RaiseReportErrorOccurredEvent(errorArgs);
                }
            }
        }

        /// <summary>
        /// Method to log an unknown exception.
        /// </summary>
        /// <param name="commonProperties">Holds the common properties.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="argMessage">The message parameter.</param>
        /// <param name="ex">The exception.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="className">The class name.</param>
        internal static void LogUnknownException(CommonProperties commonProperties, string errorCode, string argMessage, Exception ex, string methodName, string className)
        {
            // A null exception means nothing is logged.
            if (ex != null)
            {
                try
                {
                    // Looks up the resource message for errorCode, fills its placeholder with
                    // argMessage and appends the exception's own message. Both the lookup and the
                    // string.Format call can throw, for example when errorCode is not a key in the
                    // table or the template's placeholders do not fit.
                    LogError(commonProperties, errorCode, string.Format(BoldReports.Web.ResourceProvider.ProcessingErrors[errorCode].Message, argMessage) + ex.Message, ex, ex.StackTrace, methodName, className);
                }
                catch (Exception e)
                {
                    // Fallback when the lookup or formatting above throws. The original exception
                    // and its stack trace are still logged, under a fixed prefix plus the
                    // secondary exception's message.
                    LogError(commonProperties, errorCode, "LogUnknownException method error " + e.Message, ex, ex.StackTrace, methodName, className);
                }
            }
        }

        /// <summary>
        /// Method to determine whether the current platform is Linux or not.
        /// </summary>
        /// <returns>Whether platform is Linux or not.</returns>
        internal static bool IsOSLinux()
        {
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux);
        }

        /// <summary>
        /// Method to determine whether the current operating system is Mac or not.
        /// </summary>
        /// <returns>Whether operating system is Mac or not.</returns>
        internal static bool IsOSMac()
        {
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX);
        }

        /// <summary>
        /// Method to determine whether the current operating system is Windows or not.
        /// </summary>
        /// <returns>Whether operating system is Windows or not.</returns>
        internal static bool IsOSWindows()
        {
            // GetImageAspectRatio uses this check to decide whether to read real pixel dimensions
            // through System.Drawing.
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows);
        }

        //This method gets the XElement
        internal static XElement GetXElement(string XmlString)
        {
            try
            {
                // Parses the whole string as one XML element. A string holding several top-level
                // elements, or text that is not XML, throws and goes to the catch below.
                return XElement.Parse(XmlString);
            }
            catch (Exception e)
            {
                // Because commonProperties is null, LogError returns without writing anything, so
                // a parse failure surfaces to the caller only as the null return value.
                LogUnknownException(null, "RE0003", "XmlString", e, "GetXElement", "ReportUtils");
                return null;
            }
        }


        /// <summary>
        /// Method to determine whether the given name is CLSCompliant or not.
        /// </summary>
        /// <param name="itemNames">The item name.</param>
        /// <param name="CLSItemName">The CLS compliant item.</param>
        /// <returns>Is the given item name CLSCompliant.</returns>
        internal static bool IsCLSCompliant(List<string> itemNames, out string CLSItemName)
        {
            // Keeps every name that contains a character matched by reg, and reports the first of
            // them in list order. For example, ["Total", "Net Sales", "A.B"] yields true with "Net
            // Sales". An empty list yields false with a null output, and a null element throws
            // inside the regex call.
            var clsCompliant = itemNames.Where(x => reg.IsMatch(x)).ToList();
            CLSItemName = null;
            if (clsCompliant != null && clsCompliant.Count > 0)
            {
                CLSItemName = clsCompliant[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Method to determine the duplicate in the given object name.
        /// </summary>
        /// <param name="itemNames">The item name.</param>
        /// <param name="duplicateName">The duplicate item name.</param>
        /// <returns>Duplicate name count.</returns>
        internal static int DuplicateNameCount(List<string> itemNames, out string duplicateName)
        {
            // The return value is the number of distinct names, not the number of repeats. For
            // ["a","b","a","c","b"] it returns 3, and callers can compare that with the list's
            // Count of 5 to detect repeats.
            var duplicateValues = itemNames.Select(x => x).Distinct().ToList();
            duplicateName = null;
            if (duplicateValues != null && duplicateValues.Count > 0)
            {
                // GroupBy keeps first-appearance order, so duplicateName is the earliest name that
                // occurs more than once: "a" in the example above. It stays null when every name
                // is unique.
                duplicateName = itemNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).FirstOrDefault();
            }
            return duplicateValues.Count;
        }

        /// <summary>
        /// Method to determine Is the value is of invalid length.
        /// </summary>
        /// <param name="itemNames">The item name.</param>
        /// <param name="invalidItemName">The invalid item name.</param>
        /// <returns>Is the item name invalid.</returns>
        internal static bool IsInvalidNameLength(List<string> itemNames, out string invalidItemName)
        {
            // A name is invalid when it is empty or longer than 256 characters; exactly 256
            // characters is accepted. The first offending name in list order is reported, and a
            // null element throws on Length.
            var lengthInfo = itemNames.Where(x => (x.Length <= 0 || x.Length > 256)).ToList();
            invalidItemName = null;
            if (lengthInfo != null && lengthInfo.Count > 0)
            {
                invalidItemName = lengthInfo[0];
                return true;
            }
            return false;
        }

        //Check item name has CLS (Common Language Specifcation) compliant.        
        internal static bool ItemNameHasCLSCompliant(string itemName)
        {
            // Returns true when the name contains at least one punctuation or whitespace character
            // from reg's set. A null name throws.
            if (reg.IsMatch(itemName))
            {
                return true;
            }
            return false;
        }

        //Check item name has vaid length
        internal static bool ItemNameHasInvalidLength(string itemName)
        {
            // Accepts lengths from 1 to 256 inclusive, the same bounds IsInvalidNameLength applies
            // to a whole list. A null name throws.
            if (itemName.Length < 1 || itemName.Length > 256)
            {
                return true;
            }
            return false;
        }

        //Valid URL protocol
        internal static bool IsValidURLProtocol(string path)
        {
            string[] validURLProtocol = new string[] { "http://", "https://", "ftp://", "mailto:", "news:" };
            foreach (string URLProtocol in validURLProtocol)
            {
                if (path.StartsWith(URLProtocol))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Method to read the full input stream.
        /// </summary>
        /// <param name="input">The stream.</param>
        /// <returns>Bination array properties.</returns>
        internal static byte[] ReadFully(Stream input)
        {
            // Copies the stream in 16 KB chunks into a growing MemoryStream until Read returns 0.
            byte[] buffer = new byte[16 * 1024];
            // Rewinds first, so the whole content is returned whatever the caller's position was.
            // This requires a seekable stream; setting Position on a non-seekable one throws.
            input.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                // ToArray returns exactly the bytes written, not the MemoryStream's larger
                // internal buffer.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Method to return an absolute path.
        /// </summary>
        /// <param name="toPath">The to path.</param>
        /// <param name="fromPath">The file path.</param>
        /// <param name="extension">The extension.</param>
        /// <returns>Absolute path.</returns>
        internal static string GetAbsolutePath(string toPath, string fromPath, string extension)
        {
            // The test is Contains rather than EndsWith. "Sales" with ".rdl" becomes "Sales.rdl",
            // but "Sales.rdl.bak" already contains ".rdl" and is left as it is.
            if (!toPath.Contains(extension))
                toPath = toPath + extension;
            if (!string.IsNullOrEmpty(fromPath))
            {
                // Resolves toPath against the folder of fromPath. GetCombinedPath returns toPath
                // unchanged unless fromPath is an existing file and the combined file also exists.
                string combinedPath = GetCombinedPath(fromPath, toPath);

                // An unchanged result means resolution failed, so the code falls through to the
                // bare toPath.
                if (!(combinedPath.Equals(toPath)))
                {
                    if (System.IO.File.Exists(combinedPath))
                        return combinedPath;
                }
            }
            // Returns the name with its extension ensured, which may still be relative when it
            // could not be resolved.
            return toPath;
        }

        /// <summary>
        /// Method to get relative path.
        /// </summary>
        /// <param name="parentpath">Parent path.</param>
        /// <param name="childpath">Child path.</param>
        /// <returns>The relative path.</returns>
        internal static string GetRelativePath(string parentpath, string childpath)
        {
            // Drops the last segment of the parent, treating it as a file name. The parent must
            // contain '/', because LastIndexOf returns -1 otherwise and Substring(0, -1) throws.
            parentpath = parentpath.Substring(0, parentpath.LastIndexOf("/"));
            string[] parentPaths = parentpath.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] childPaths = childpath.Split(new char[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries);
            string relativePath = string.Empty;
            int parentIndex = parentPaths.Length - 1;
            // Every ".." in the child, wherever it appears, removes one trailing folder from the
            // parent. With parent "/Reports/Sales/Main" and child "../Shared/Sub", parentPaths is
            // [Reports, Sales] and parentIndex goes from 1 to 0.
            int parentCount = childPaths.Where(t => t == "..").Count();
            parentIndex = parentIndex - parentCount;
            // Collects child segments from the end back to the last "..", so any segments before
            // that ".." are dropped. In the example this builds "/Shared/Sub".
            for (int i = childPaths.Length - 1; i >= 0; i--)
            {
                if (childPaths[i] == "..")
                    break;
                relativePath = "/" + childPaths[i] + relativePath;
            }
            // Prepends the parent folders that survived the ".." count, giving
            // "/Reports/Shared/Sub" in the example. With more ".." than parent folders, none are
            // prepended. A child without ".." keeps the whole parent: "Sub" gives
            // "/Reports/Sales/Sub".
            while (parentIndex >= 0)
            {
                relativePath = "/" + parentPaths[parentIndex] + relativePath;
                parentIndex--;
            }
            return relativePath;
        }

        /// <summary>
        /// Method to create a unique hash key based on input.
        /// </summary>
        /// <param name="jsonString">The hash string json.</param>
        /// <returns>String format key.</returns>
        public static string GenerateHashKey(string jsonString)
        {
            string str = null;
            // Null or empty input returns null instead of a key.
            if (!string.IsNullOrEmpty(jsonString))
            {
                using (var md5Hash = System.Security.Cryptography.MD5.Create())
                {
                    // The same input text always gives the same key, because MD5 is deterministic
                    // over the UTF-8 bytes.
                    var bytes = md5Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(jsonString));
                    // MD5 output is 16 bytes, so the array stays at the exact length the Guid
                    // constructor requires.
                    System.Array.Resize<byte>(ref bytes, 16);

                    // The digest is only shown in GUID form. Guid's constructor reads its first
                    // three fields little-endian, so the 36-character string is not the digest's
                    // plain hex in byte order.
                    var ids = new Guid(bytes);
                    str = ids.ToString();
                }
            }
            else
            {
                return null;
            }

            return str;
        }


        /// <summary>
        /// Method to determine whether the given variable is declared in the query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="matchString">The variable name.</param>
        /// <returns>Whether the variable is declared in the query.</returns>
        internal static bool IsLocalCommandVariable(string query, string matchString)
        {
            // Captures an @-variable name that follows the word "declare" or a comma, with at
            // least one whitespace character in between. In "DECLARE @Start int, @End int" both
            // @Start and @End are captured, but in "@Start int,@End int" the missing space after
            // the comma means @End is not.
            Regex rgx = new Regex("(?i:declare|,)\\s+(?<VariableName>@[\\w]+)", RegexOptions.IgnoreCase);
            var matches = rgx.Matches(query);
            foreach (Match match in matches)
            {
                // The comparison is ordinal and case-sensitive, and matchString must include the
                // leading '@', since the capture does.
                if (match.Groups["VariableName"].Value.Equals(matchString))
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsExternalImage(string value)
        {
            // Null returns false. The lowered value only needs to start with "http:/" or
            // "https:/", so any letter case of the scheme is accepted.
            return ((value != null) && (value.ToLower().StartsWith("http:/") || value.ToLower().StartsWith("https:/")));
        }


        internal static bool IsValidItemName(string itemName)
        {
            // Characters rejected anywhere in an item name.
            string invalidFilesystemChars = ";?:@&=+$,\\*<>|\"";
            var startLetter = new Regex("^\\p{L}", RegexOptions.IgnoreCase);
            var hasWhiteSpace = new Regex(@"\s", RegexOptions.IgnoreCase);

            // Valid names start with a Unicode letter and contain no whitespace and none of the
            // listed characters. "Sales_Q1" passes; "1Sales", "Sales Q1" and "Sales:Q1" fail. A
            // null name throws.
            if ((-1 != itemName.IndexOfAny(invalidFilesystemChars.ToCharArray())) || !startLetter.Match(itemName).Success || (hasWhiteSpace.Match(itemName).Success))
            {
                return false;
            }

            return true;
        }

        internal static string GetUniqueItemName(string itemName)
        {
            // Lazily creates this thread's Random; see the random field.
            if (random == null)
            {
                random = new Random();
            }
            // Produces "_" + name + "_" + a number from 0 to Int32.MaxValue - 1. For example
            // "Table1" can become "_Table1_12345". The suffix is random and is not compared with
            // any existing name.
            return "_" + itemName + "_" + random.Next(Int32.MaxValue);
        }

        internal static DateTimeInfo GetDateTimeInfo(object dataValue, bool isChart)
        {
            // An unboxing cast, so anything other than a boxed DateTime throws
            // InvalidCastException.
            DateTime dateTimeData = (DateTime)dataValue;
            DateTimeInfo dt = new DateTimeInfo();
            // Years before 1900 are replaced with 1970 for charts and with 1900 otherwise, while
            // month through second are kept. A default DateTime, year 1, becomes 1970-01-01
            // 00:00:00 for a chart. Milliseconds are not carried over.
            if (dateTimeData.Year < 1900)
            {
                dt.Year = isChart ? 1970 : 1900;
            }
            else
            {
                dt.Year = dateTimeData.Year;
            }

            dt.Month = dateTimeData.Month;
            dt.Day = dateTimeData.Day;
            dt.Hour = dateTimeData.Hour;
            dt.Minute = dateTimeData.Minute;
            dt.Second = dateTimeData.Second;
            return dt;
        }

        /// <summary>
        /// paramValIndex selects which bound to produce: 0 asks for the start of the range, and a
        /// positive value asks for its end. Negative indexes match no helper branch and yield null,
        /// as does any token not recognized below.
        /// </summary>
        internal static object GetRelativeDateRange(int paramValIndex, string paramVal, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            DateTime CurrDate = DateTime.Today;
            if (!string.IsNullOrEmpty(paramVal))
            {
                // Lowercasing makes the token case-insensitive: "Last3Month" and "last3month"
                // behave the same.
                string paramValLower = paramVal.ToLower();

                if (paramValLower.StartsWith("this") || paramValLower.StartsWith("next") || paramValLower.StartsWith("last"))
                {
                    // The whole token must be a direction, optional digits and a unit, with no
                    // spaces. "last3month" gives direction "last", count 3 and unit "month";
                    // "nextweek" gives count 1.
                    string pattern = @"^(last|next|this)(\d*)(month|year|week|day|hour|minute|quarter)$";
                    Match match = Regex.Match(paramValLower, pattern);
                    if (match.Success)
                    {
                        if (match.Groups.Count > 3)
                        {
                            string dateType = match.Groups[3].Value;
                            // A missing count defaults to 1. Digits beyond Int32's range make
                            // int.Parse throw OverflowException.
                            int realtiveNumber = match.Groups[2].Value != "" ? int.Parse(match.Groups[2].Value) : 1;
                            string relativeValue = match.Groups[1].Value;
                            switch (dateType)
                            {
                                case "month":
                                    paramObjVal = getMonthRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                    break;
                                case "year":
                                    paramObjVal = getYearRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                    break;
                                case "week":
                                    paramObjVal = getWeekRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                    break;
                                case "quarter":
                                    paramObjVal = getQuarterRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                    break;
                                case "day":
                                    // Day tokens pass relativeDays 1, which the day helper uses
                                    // for the start of "next" ranges: "next2day" starts tomorrow
                                    // rather than today.
                                    paramObjVal = getDayRange(paramValIndex, relativeValue, realtiveNumber, 1, elementType);
                                    break;
                                case "hour":
                                    // Hour and minute ranges ignore elementType and always return
                                    // full date-time values.
                                    paramObjVal = getHourRange(paramValIndex, relativeValue, realtiveNumber);
                                    break;
                                case "minute":
                                    paramObjVal = getMinuteRange(paramValIndex, relativeValue, realtiveNumber);
                                    break;
                            }
                        }
                    }
                }
                // The three words below cannot match the pattern above, because none of them
                // starts with this, next or last. They map onto the day helper with fixed
                // arguments.
                switch (paramValLower)
                {
                    //date relative values
                    case "yesterday":
                        // Start is yesterday at midnight. The end goes through the day helper's
                        // "last" end branch with relativeDays 0, giving yesterday at 23:59:59 for
                        // DateTime parameters.
                        paramObjVal = getDayRange(paramValIndex, "last", 1, 0, elementType);
                        break;
                    case "today":
                        // Count 0 and relativeDays 0 make both bounds fall on today: midnight for
                        // the start, 23:59:59 for the end.
                        paramObjVal = getDayRange(paramValIndex, "next", 0, 0, elementType);
                        break;
                    case "tomorrow":
                        // Start is tomorrow at midnight through relativeDays 1, and the end is
                        // tomorrow at 23:59:59 through count 1.
                        paramObjVal = getDayRange(paramValIndex, "next", 1, 1, elementType);
                        break;
                }
            }
            return paramObjVal;
        }

        internal static object getYearRange(int paramValIndex, string relativeValue, int realtiveNumber, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            // Uses DateTime.Now. Every result is built from the year alone, so the time of day
            // does not affect it.
            DateTime CurrDate = DateTime.Now;

            if ((paramValIndex == 0) && (relativeValue == "this"))
            {
                // With the current year Y, "this" starts on the first of month 1 of Y.
                paramObjVal = new DateTime(CurrDate.Year, 1, 1);
            }
            else if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                // "last3year" starts on the first of month 1 of Y-3, so the range covers the
                // previous three years plus the current one up to its end bound.
                paramObjVal = new DateTime(CurrDate.Year - realtiveNumber, 1, 1);
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                // The "next" start is always the first of month 1 of Y+1; the count is not used
                // here.
                paramObjVal = new DateTime(CurrDate.Year + 1, 1, 1);
            }
            else if ((paramValIndex > 0) && (relativeValue == "this"))
            {
                // DateTime parameters get the last second of the year, 23:59:59 on the last day of
                // month 12; other types get that day at midnight.
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime nextYearStart = new DateTime(CurrDate.Year + 1, 1, 1);
                    paramObjVal = nextYearStart.AddSeconds(-1);
                }
                else
                {
                    DateTime nextYearStart = new DateTime(CurrDate.Year + 1, 1, 1);
                    DateTime yearEnd = nextYearStart.AddSeconds(-1);
                    paramObjVal = yearEnd.Date;
                }
            }
            else if ((paramValIndex > 0) && (relativeValue == "last"))
            {
                // The "last" end is the final day of Y-1 whatever the count, so "last3year" ends
                // just before the current year begins.
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime curYearStart = new DateTime(CurrDate.Year, 1, 1);
                    paramObjVal = curYearStart.AddSeconds(-1);
                }
                else
                {
                    DateTime curYearStart = new DateTime(CurrDate.Year, 1, 1);
                    DateTime lastYearEnd = curYearStart.AddSeconds(-1);
                    paramObjVal = lastYearEnd.Date;
                }
            }
            else if (paramValIndex > 0)
            {
                // Any other direction reaching here, in practice "next", ends on the last day of
                // year Y+count: "next2year" ends on the final day of Y+2.
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime paramNextYear = new DateTime((CurrDate.Year + realtiveNumber) + 1, 1, 1);
                    paramObjVal = paramNextYear.AddSeconds(-1);
                }
                else
                {
                    DateTime yearEndDate = new DateTime((CurrDate.Year + realtiveNumber) + 1, 1, 1);
                    DateTime yearEnd = yearEndDate.AddSeconds(-1);
                    paramObjVal = yearEnd.Date;
                }
            }
            return paramObjVal;
        }

        internal static object getMonthRange(int paramValIndex, string relativeValue, int realtiveNumber, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            // Uses DateTime.Today, so the month arithmetic starts from midnight of the current
            // day.
            DateTime CurrDate = DateTime.Today;

            if ((paramValIndex == 0) && (relativeValue == "this"))
            {
                paramObjVal = new DateTime(CurrDate.Year, CurrDate.Month, 1);
            }
            else if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                // AddMonths goes back count months and clamps the day where needed; only year and
                // month are kept, so the start is always the first. Today in month 1 with
                // "last2month" gives the first of month 11 in the previous year.
                DateTime paramLastMonthDt = CurrDate.AddMonths(-realtiveNumber);
                paramObjVal = new DateTime(paramLastMonthDt.Year, paramLastMonthDt.Month, 1);
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                DateTime CurrMonthStart = new DateTime(CurrDate.Year, CurrDate.Month, 1);
                // "next" always starts on the first of the following month; the count is not used
                // here.
                paramObjVal = CurrMonthStart.AddMonths(1);
            }
            else if ((paramValIndex > 0) && (relativeValue == "this"))
            {
                // The month end is the first of the next month minus one second, which handles 28,
                // 29, 30 and 31-day months without a table. Non-DateTime parameters get that last
                // day at midnight.
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime CurrMonthStart = new DateTime(CurrDate.Year, CurrDate.Month, 1);
                    DateTime nextMonthStart = CurrMonthStart.AddMonths(1);
                    paramObjVal = nextMonthStart.AddSeconds(-1);
                }
                else
                {
                    DateTime CurrMonthStart = new DateTime(CurrDate.Year, CurrDate.Month, 1);
                    DateTime nextMonthStart = CurrMonthStart.AddMonths(1);
                    DateTime MonthEnd = nextMonthStart.AddSeconds(-1);
                    paramObjVal = MonthEnd.Date;
                }
            }
            else if ((paramValIndex > 0) && (relativeValue == "last"))
            {
                // The "last" end is the final day of the previous month whatever the count.
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime CurrMonthStart = new DateTime(CurrDate.Year, CurrDate.Month, 1);
                    paramObjVal = CurrMonthStart.AddSeconds(-1);
                }
                else
                {
                    DateTime CurrMonthStart = new DateTime(CurrDate.Year, CurrDate.Month, 1);
                    DateTime lastMonthEnd = CurrMonthStart.AddSeconds(-1);
                    paramObjVal = lastMonthEnd.Date;
                }
            }
            else if (paramValIndex > 0)
            {
                // "next3month" from a day in month 2 lands in month 5 and ends on its last day.
                // AddMonths handles the roll into the next year.
                DateTime lastMonDate = CurrDate.AddMonths(realtiveNumber);
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    DateTime lastMonStart = new DateTime(lastMonDate.Year, lastMonDate.Month, 1);
                    DateTime lastMonEnd = lastMonStart.AddMonths(1);
                    paramObjVal = lastMonEnd.AddSeconds(-1);
                }
                else
                {
                    DateTime lastMonStart = new DateTime(lastMonDate.Year, lastMonDate.Month, 1);
                    DateTime lastMonEnd = lastMonStart.AddMonths(1);
                    DateTime lastMonEndDate = lastMonEnd.AddSeconds(-1);
                    paramObjVal = lastMonEndDate.Date;
                }
            }
            return paramObjVal;
        }

        internal static object getWeekRange(int paramValIndex, string relativeValue, int realtiveNumber, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            // Uses DateTime.Now, and each branch truncates with .Date, so the results do not carry
            // the current time of day.
            DateTime CurrDate = DateTime.Now;

            if ((paramValIndex == 0) && (relativeValue == "this"))
            {
                // DayOfWeek counts Sunday as 0, so weeks run Sunday to Saturday. On a Wednesday
                // (3) this subtracts 3 days to reach this week's Sunday.
                paramObjVal = CurrDate.AddDays(-(int)CurrDate.DayOfWeek).Date;
            }
            else if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                // "last2week" on a Wednesday subtracts 3 + 14 = 17 days: the Sunday two weeks
                // before this week's Sunday.
                var currDay = CurrDate.AddDays(-(int)CurrDate.DayOfWeek - (7 * realtiveNumber)).Date;
                paramObjVal = currDay.Date;
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                // "next" starts on the coming Sunday, 7 days after this week's Sunday; the count
                // is not used here.
                paramObjVal = CurrDate.AddDays(-(int)CurrDate.DayOfWeek + 7).Date;
            }
            else if ((paramValIndex > 0) && (relativeValue == "this"))
            {
                // 7 - DayOfWeek days ahead is next Sunday at midnight, and minus one second is
                // this Saturday at 23:59:59.
                var endDay = CurrDate.AddDays(7 - (int)CurrDate.DayOfWeek).Date;
                var endTime = endDay.AddSeconds(-1);

                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = endTime;
                }
                else
                {
                    paramObjVal = endTime.Date;
                }
            }
            else if ((paramValIndex > 0) && (relativeValue == "last"))
            {
                // Subtracting one second from this week's Sunday gives the end of last Saturday,
                // whatever the count.
                var endDay = CurrDate.AddDays(-(int)CurrDate.DayOfWeek).Date;
                var endTime = endDay.AddSeconds(-1);

                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = endTime;
                }
                else
                {
                    paramObjVal = endTime.Date;
                }
            }
            else if (paramValIndex > 0)
            {
                // "next2week" on a Wednesday adds 7 - 3 + 14 = 18 days to reach a Sunday, then
                // steps back one second to the end of the Saturday two weeks after this one.
                var endDay = CurrDate.AddDays(7 - (int)CurrDate.DayOfWeek + (7 * realtiveNumber)).Date;
                var endTime = endDay.AddSeconds(-1);
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = endTime;
                }
                else
                {
                    paramObjVal = endTime.Date;
                }
            }
                return paramObjVal;
        }
        
        internal static object getQuarterRange(int paramValIndex, string relativeValue, int realtiveNumber, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            DateTime CurrDate = DateTime.Now;

            // Integer division maps months 1-3 to quarter 1 and so on: month 8 gives (8 - 1) / 3 +
            // 1 = 3, and 3 * 3 - 2 = 7, so the quarter starts on the first of month 7.
            int quarterNumber = (CurrDate.Month - 1) / 3 + 1;
            DateTime firstDayOfQuarter = new DateTime(CurrDate.Year, (quarterNumber * 3) - 2, 1);

            if ((paramValIndex == 0) && (relativeValue == "this"))
            {
                paramObjVal = firstDayOfQuarter;
            }
            else if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                DateTime curStartDate = new DateTime(CurrDate.Year, (quarterNumber * 3) - 2, 1);
                // Steps back three months per count: from a quarter starting in month 7,
                // "last2quarter" starts on the first of month 1.
                DateTime paramQuarterDt = curStartDate.AddMonths(-3 * realtiveNumber);
                paramObjVal = paramQuarterDt;
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                DateTime curQuarterStart = new DateTime(CurrDate.Year, (quarterNumber * 3) - 2, 1);
                // "next" always starts on the first day of the following quarter; the count is not
                // used here.
                DateTime nextQuarterEnd = curQuarterStart.AddMonths(3);
                paramObjVal = nextQuarterEnd;
            }
            else if (((paramValIndex > 0) && (relativeValue == "this")))
            {
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    // The quarter ends one second before the next quarter begins. Non-DateTime
                    // parameters get that last day at midnight.
                    DateTime curQuarterEnd = firstDayOfQuarter.AddMonths(3);
                    paramObjVal = curQuarterEnd.AddSeconds(-1);
                }
                else
                {
                    DateTime firstQuarterEnd = firstDayOfQuarter.AddMonths(3);
                    DateTime curQuarterEnd = firstQuarterEnd.AddSeconds(-1);
                    paramObjVal = curQuarterEnd.Date;
                }
            }
            else if (((paramValIndex > 0) && (relativeValue == "last")))
            {
                DateTime curStartDate = new DateTime(CurrDate.Year, (quarterNumber * 3) - 2, 1);
                // The "last" end is the final second before the current quarter begins, whatever
                // the count.
                DateTime lastQuarterEnd = curStartDate.AddSeconds(-1);
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = lastQuarterEnd;
                }
                else
                {
                    paramObjVal = lastQuarterEnd.Date;
                }
            }
            else if (paramValIndex > 0)
            {
                // Adds 3 * count + 3 months and steps back one second: in the quarter starting at
                // month 7, "next1quarter" reaches the first of month 1 of the next year, so it
                // ends on the last second of month 12.
                DateTime paramQuarterDt = firstDayOfQuarter.AddMonths(3 * realtiveNumber + 3);
                DateTime paramQuarterEnd = paramQuarterDt.AddSeconds(-1);

                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = paramQuarterEnd;
                }
                else
                {
                    paramObjVal = paramQuarterEnd.Date;
                }
            }
            return paramObjVal;
        }

        internal static object getDayRange(int paramValIndex, string relativeValue, int realtiveNumber, int relativeDays, BoldReports.Web.ElementType elementType)
        {
            object paramObjVal = null;
            // Uses DateTime.Today. "this" has no start branch here, so a "thisday" token returns
            // null for index 0, while its end index reaches the final branch below.
            DateTime CurrDate = DateTime.Today;

            if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                DateTime lastDate = CurrDate.AddDays(-realtiveNumber);
                // "last3day" starts three days before today at midnight.
                paramObjVal = new DateTime(lastDate.Year, lastDate.Month, lastDate.Day);
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                // The start of a "next" range is shifted by relativeDays rather than by the count:
                // the token path passes 1 and starts tomorrow, while "today" passes 0 and starts
                // today.
                var nextDay = CurrDate.AddDays(relativeDays).Date;
                paramObjVal = nextDay.Date;
            }
            else if (paramValIndex > 0 && relativeValue == "last")
            {
                // Moves back a day, then forward by relativeDays, then to the next midnight, then
                // back one second. With relativeDays 1, as every regex token passes, the end is
                // today at 23:59:59; with 0, as "yesterday" passes, it is yesterday at 23:59:59.
                var day = CurrDate.AddDays(-1);
                day = day.AddDays(relativeDays);
                day = day.Date;
                day = day.AddDays(1);
                var endTime = day.AddSeconds(-1);

                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = endTime;
                }
                else
                {
                    paramObjVal = endTime.Date;
                }
            }
            else if (paramValIndex > 0)
            {
                // Ends at 23:59:59 on the day count days ahead: "next2day" ends two days from
                // today, and "today" with count 0 ends today.
                var endDay = CurrDate.AddDays(realtiveNumber).Date;
                endDay = endDay.AddDays(1);
                var endTime = endDay.AddSeconds(-1);
                if (elementType == BoldReports.Web.ElementType.DateTime)
                {
                    paramObjVal = endTime;
                }
                else
                {
                    paramObjVal = endTime.Date;
                }
            }

            return paramObjVal;
        }
        
        internal static object getHourRange(int paramValIndex, string relativeValue, int realtiveNumber)
        {
            object paramObjVal = null;
            // Uses DateTime.Now, so these bounds move with the current time and are not aligned to
            // whole hours.
            DateTime CurrDate = DateTime.Now;

            if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                DateTime lastHr = CurrDate.AddHours(-realtiveNumber);
                // Rebuilding from parts drops the fractional second: "last2hour" starts exactly
                // two hours ago, to the second.
                paramObjVal = new DateTime(lastHr.Year, lastHr.Month, lastHr.Day, lastHr.Hour, lastHr.Minute, lastHr.Second);
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                // A "next" range starts now, with the fractional second kept.
                paramObjVal = CurrDate;
            }
            else if (paramValIndex > 0 && relativeValue == "last")
            {
                // A "last" range ends now, whatever the count.
                paramObjVal = CurrDate;
            }
            else if (paramValIndex > 0)
            {
                // Any other direction, including "this", ends count hours from now, truncated to
                // the second.
                var lastHr = CurrDate.AddHours(realtiveNumber);
                paramObjVal = new DateTime(lastHr.Year, lastHr.Month, lastHr.Day, lastHr.Hour, lastHr.Minute, lastHr.Second);
            }
            return paramObjVal;
        }

        internal static object getMinuteRange(int paramValIndex, string relativeValue, int realtiveNumber)
        {
            object paramObjVal = null;
            DateTime CurrDate = DateTime.Now;

            if ((paramValIndex == 0) && (relativeValue == "last"))
            {
                DateTime lastMin = CurrDate.AddMinutes(-realtiveNumber);
                // Same pattern as the hour helper, in minutes: "last15minute" starts fifteen
                // minutes ago, truncated to the second.
                paramObjVal = new DateTime(lastMin.Year, lastMin.Month, lastMin.Day, lastMin.Hour, lastMin.Minute, lastMin.Second);
            }
            else if ((paramValIndex == 0) && (relativeValue == "next"))
            {
                paramObjVal = CurrDate;
            }
            else if (paramValIndex > 0 && relativeValue == "last")
            {
                paramObjVal = CurrDate;
            }
            else if (paramValIndex > 0)
            {
                // Ends count minutes after now, truncated to the second.
                var lastMin = CurrDate.AddMinutes(realtiveNumber);
                paramObjVal = new DateTime(lastMin.Year, lastMin.Month, lastMin.Day, lastMin.Hour, lastMin.Minute, lastMin.Second);
            }

            return paramObjVal;
        }

        //Get Border value
        internal static double GetBorderWidth(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder)
        {
            double borderWidth = 0.0f;
            // A border counts as drawn when it exists and its style is not None; a Default style
            // also counts as drawn.
            bool isHasIndividualborder = (indivdualBorder != null && indivdualBorder.BorderStyle != BorderStyles.None);
            bool isHasDefaultborder = (defaultBorder != null && defaultBorder.BorderStyle != BorderStyles.None);
            // Missing borders and non-positive thicknesses count as 0.
            double indBorderValue = (indivdualBorder != null && indivdualBorder.Thickness > 0) ? indivdualBorder.Thickness : 0;
            double defBorderValue = (defaultBorder != null && defaultBorder.Thickness > 0) ? defaultBorder.Thickness : 0;
            if (isHasIndividualborder || isHasDefaultborder)
            {
                // The individual side's thickness wins when it is positive; otherwise the default
                // applies. An individual Solid border of thickness 0 over a default of 2 gives 2.
                borderWidth = indBorderValue > 0 ? indBorderValue : defBorderValue;
            }
            // An individual side set explicitly to None always yields 0, even when the default
            // border is drawn.
            if (indivdualBorder != null && indivdualBorder.BorderStyle == BorderStyles.None)
                borderWidth = 0;
            return borderWidth;
        }

        /// <summary>
        /// Method to get the image aspect ratio.
        /// </summary>
        /// <param name="imageData">The image in byteArray.</param>
        /// <param name="imageModel">Image Model.</param>
        /// <param name="imageSize">Image size.</param>
        internal static void GetImageAspectRatio(object imageData, ImageModel imageModel, LayoutSize imageSize)
        {
            // Starts from the incoming box size, which is kept as the image's size when pixel
            // dimensions are not read.
            LayoutSize actualImageSize = new LayoutSize(imageSize.Width, imageSize.Height);
            if (imageData != null)
            {
                // The as cast yields null for anything other than a byte array, and the
                // MemoryStream constructor throws on null.
                MemoryStream ms = new MemoryStream(imageData as byte[]);
                
                // Pixel dimensions are read through System.Drawing only on Windows; on other
                // platforms the incoming size stands in for them.
                if (ms != null && IsOSWindows())
                {
                    using (var bMap = new System.Drawing.Bitmap(ms))
                    {
                        actualImageSize.Height = bMap.Height;
                        actualImageSize.Width = bMap.Width;
                    }
                }
                ms.Dispose();
                
                // Scales by the smaller of the two ratios so the image fits the model box without
                // distortion. A 400 by 200 pixel image in a 100 by 100 model gives min(0.25, 0.5)
                // = 0.25, a 100 by 50 result. The result is assigned to imageSize's Width and
                // Height.
                imageSize.Width = actualImageSize.Width * Math.Min((imageModel.Width / actualImageSize.Width), (imageModel.Height / actualImageSize.Height));
                imageSize.Height = actualImageSize.Height * Math.Min((imageModel.Width / actualImageSize.Width), (imageModel.Height / actualImageSize.Height));
            }
        }

        /// <summary>
        /// Method to get image format from string.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns>Image format type.</returns>
        public static ImageFormats GetImageFormat(string extension)
        {
            // The argument is compared as a lowercased MIME type such as "image/png", not as a
            // file extension. Anything unlisted, including "image/svg+xml", falls back to Bmp. A
            // null argument throws.
            switch (extension.ToLower())
            {
                case "image/png":
                    return ImageFormats.Png;
                case "image/jpeg":
                case "image/jpg":
                case "image/jpe":
                    return ImageFormats.Jpeg;
                case "image/bmp":
                    return ImageFormats.Bmp;
                case "image/gif":
                    return ImageFormats.Gif;
                case "image/emf":
                    return ImageFormats.Emf;
                case "image/wmf":
                    return ImageFormats.Wmf;
                case "image/svg":
                    return ImageFormats.Svg;
                default:
                    return ImageFormats.Bmp;
            }
        }

        /// <summary>
        /// Method to get combined path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="referencePath">The reference path.</param>
        /// <returns>Full local absulute path.</returns>
        internal static string GetCombinedPath(string filePath, string referencePath)
        {
            // Resolution needs filePath to be an existing file; its folder then serves as the base
            // for the reference.
            if (System.IO.File.Exists(filePath))
            {
                // When referencePath is already absolute, Path.Combine returns it unchanged.
                string reportPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath), referencePath);

                if (System.IO.File.Exists(reportPath))
                    return System.IO.Path.GetFullPath(new System.Uri(reportPath).LocalPath);
            }
            // When either file is missing, the reference is returned exactly as given, so callers
            // can detect failure by comparing it with their input.
            return referencePath;
        }

        internal static SharedDataSet GetSharedDatasetDefinition(Stream dataSetStream)
        {
            SharedDataSet sharedDataSetDef = null;
            if (dataSetStream != null)
            {
                // Reads the whole definition as XML so its root namespace can be inspected before
                // deserializing.
                var xElements = (XElement.Load(XmlReader.Create(dataSetStream)));
                // Picks the root's default namespace declaration; prefixed declarations have other
                // local names. When the root declares no default namespace this is null, and the
                // Regex call below throws ArgumentNullException.
                string nameSpace = xElements.Attributes().Where(attribute => (attribute.Name.LocalName == "xmlns")).Select(attribute => attribute.Value).FirstOrDefault();
                // Uses the first run of four digits in the namespace URI as the schema marker;
                // when there is none, the definition is not deserialized and null is returned.
                string schemaYear = Regex.IsMatch(nameSpace, @"\d{4}") ? Regex.Match(nameSpace, @"\d{4}").Value : string.Empty;

                if (!string.IsNullOrEmpty(schemaYear))
                {
                    // The serializer is bound to the document's own namespace, so element names
                    // match whichever schema namespace the file declares.
                    var xSerializer = new XmlSerializer(typeof(SharedDataSet), nameSpace);
                    // Deserializes from the already loaded XML text, because the original stream
                    // has been consumed by XElement.Load.
                    using (var reader = new StringReader(xElements.ToString()))
                    {
                        sharedDataSetDef = (SharedDataSet)xSerializer.Deserialize(reader);
                    }
                }
            }

            return sharedDataSetDef;
        }

        internal static RDL.DOM.Server.DataSourceDefinition GetSharedDataSourceDefinition(BoldReports.ServerProcessor.DataSourceDefinition dataSourceDef)
        {
            // Copies the definition field by field into a new server DOM object. A null argument
            // throws at the first access.
            RDL.DOM.Server.DataSourceDefinition dataSourceDefinition = new RDL.DOM.Server.DataSourceDefinition();
            dataSourceDefinition.ConnectString = dataSourceDef.ConnectString;
            // The credential setting crosses types through its name: ToString gives the enum
            // member's name, and ServerUtility.GetCredential maps that name to the target value.
            dataSourceDefinition.CredentialRetrieval = ServerUtility.GetCredential(dataSourceDef.CredentialRetrieval.ToString());
            dataSourceDefinition.Enabled = dataSourceDef.Enabled;
            dataSourceDefinition.EnabledSpecified = dataSourceDef.EnabledSpecified;
            dataSourceDefinition.Extension = dataSourceDef.Extension;
            dataSourceDefinition.Guid = dataSourceDef.Guid;
            dataSourceDefinition.ImpersonateUser = dataSourceDef.ImpersonateUser;
            dataSourceDefinition.ImpersonateUserSpecified = dataSourceDef.ImpersonateUserSpecified;
            dataSourceDefinition.Name = dataSourceDef.Name;
            dataSourceDefinition.OriginalConnectStringExpressionBased = dataSourceDef.OriginalConnectStringExpressionBased;
            dataSourceDefinition.Password = dataSourceDef.Password;
            dataSourceDefinition.Prompt = dataSourceDef.Prompt;
            dataSourceDefinition.UseOriginalConnectString = dataSourceDef.UseOriginalConnectString;
            dataSourceDefinition.UserName = dataSourceDef.UserName;
            dataSourceDefinition.WindowsCredentials = dataSourceDef.WindowsCredentials;
            dataSourceDefinition.CustomProperties = dataSourceDef.CustomProperties;
            return dataSourceDefinition;
        }

        internal static RDL.DOM.Server.DataSourceDefinition GetSharedDataSourceDefinition(RDL.DOM.Server.DataSourceDefinition dataSourceDef)
        {
            // Same field-by-field copy as the overload above but from the server DOM type itself,
            // so the result is a separate instance whose scalar fields can change without touching
            // the source.
            RDL.DOM.Server.DataSourceDefinition dataSourceDefinition = new RDL.DOM.Server.DataSourceDefinition();
            dataSourceDefinition.ConnectString = dataSourceDef.ConnectString;
            dataSourceDefinition.CredentialRetrieval = ServerUtility.GetCredential(dataSourceDef.CredentialRetrieval.ToString());
            dataSourceDefinition.Enabled = dataSourceDef.Enabled;
            dataSourceDefinition.EnabledSpecified = dataSourceDef.EnabledSpecified;
            dataSourceDefinition.Extension = dataSourceDef.Extension;
            dataSourceDefinition.Guid = dataSourceDef.Guid;
            dataSourceDefinition.ImpersonateUser = dataSourceDef.ImpersonateUser;
            dataSourceDefinition.ImpersonateUserSpecified = dataSourceDef.ImpersonateUserSpecified;
            dataSourceDefinition.Name = dataSourceDef.Name;
            dataSourceDefinition.OriginalConnectStringExpressionBased = dataSourceDef.OriginalConnectStringExpressionBased;
            dataSourceDefinition.Password = dataSourceDef.Password;
            dataSourceDefinition.Prompt = dataSourceDef.Prompt;
            dataSourceDefinition.UseOriginalConnectString = dataSourceDef.UseOriginalConnectString;
            dataSourceDefinition.UserName = dataSourceDef.UserName;
            dataSourceDefinition.WindowsCredentials = dataSourceDef.WindowsCredentials;
            dataSourceDefinition.CustomProperties = dataSourceDef.CustomProperties;
            return dataSourceDefinition;
        }

        /// <summary>
        /// Method to get the custom error message model.
        /// </summary>
        /// <param name="commonProperties">Holds the common properties.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="reportItem">The report item.</param>
        /// <param name="reportItemName">The report item name.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="invalidValue">The invalid value.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="stackTrace">The stack trace.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="className">The class name.</param>
        /// <returns>Custom error details.</returns>
        internal static ReportException UpdateException(CommonProperties commonProperties, string errorCode, string reportItem = null, string reportItemName = null, string propertyName = null, string invalidValue = null, string errorMessage = null, string stackTrace = "", Exception exception = null, string methodName = null, string className = null)
        {
            // The resource table supplies the message and base detail for errorCode, with the
            // item, name, property and value details passed in.
            BoldReports.Web.ErrorInformation errorInformation = BoldReports.Web.ResourceProvider.GetErrorInformation(errorCode, reportItem, reportItemName, propertyName, invalidValue, errorMessage);

            //Log error
            LogError(commonProperties, errorCode, errorInformation.Message, exception, errorMessage + stackTrace, methodName, className);

            if (!string.IsNullOrEmpty(stackTrace))
            {
                // With a stack trace, the detail becomes base detail, then errorMessage, a newline
                // and the trace; no separator is inserted between the base detail and
                // errorMessage.
                errorInformation.Detail = errorInformation.Detail + errorMessage + Environment.NewLine + stackTrace;
            }
            else
            {
                // A null errorMessage appends nothing, since string concatenation treats null as
                // empty.
                errorInformation.Detail += errorMessage;
            }
            ReportException reportException = new ReportException(errorInformation.Message);
            reportException.ErrorInformation = errorInformation;
            // Storing Code to Detail in Data lets GetErrorInformation rebuild the same record from
            // the exception later.
            reportException.Data.Add(errorInformation.Code, errorInformation.Detail);
            return reportException;
        }

        //Convert literal errorCode to ReportViewer Specifc
        internal static string GetCompilerErrorCode(string errorCode)
        {
            // Translates four compiler error codes into report error codes. Every other code,
            // including null, gives null, so callers can tell unmapped errors apart.
            switch (errorCode)
            {
                case "BC30617":
                    return "RE0028";

                case "BC30251":
                    return "RE0026";

                case "BC30260":
                    return "RE0025";

                case "BC30188":
                    return "RE0024";

                default:
                    return null;
            }
        }

        /// <summary>
        /// Method to get the border style.
        /// </summary>
        /// <param name="borderStyle">The border style in string.</param>
        /// <returns>Border style.</returns>
        internal static BorderStyles GetBorderStyles(string borderStyle)
        {
            // Only the all-lowercase and the capitalized spellings are recognized: "SOLID" or
            // "dashDot" fall through to Default, and so does null, which a string switch sends to
            // the default branch.
            switch (borderStyle)
            {
                case "none":
                case "None":
                    {
                        return BorderStyles.None;
                    }
                case "solid":
                case "Solid":
                    {
                        return BorderStyles.Solid;
                    }
                case "double":
                case "Double":
                    {
                        return BorderStyles.Double;
                    }
                case "dotted":
                case "Dotted":
                    {
                        return BorderStyles.Dotted;
                    }
                case "dashed":
                case "Dashed":
                    {
                        return BorderStyles.Dashed;
                    }
                case "dashdotdot":
                case "DashDotDot":
                    {
                        return BorderStyles.DashDotDot;
                    }
                case "dashdot":
                case "DashDot":
                    {
                        return BorderStyles.DashDot;
                    }
                default:
                    return BorderStyles.Default;
            }
        }

        /// <summary>
        /// Method to check a direction is with negative value and throw an exception if it has.
        /// </summary>
        /// <param name="commonProperties">Holds the common properties.</param>
        /// <param name="name">The name.</param>
        /// <param name="thickness">The thickness.</param>
        /// <param name="sideBorder">The side border.</param>
        internal static void IsNegativeSize(CommonProperties commonProperties, string name, double thickness, string sideBorder)
        {
            // Zero is allowed and only negative widths fail. The thrown ReportException names a
            // text box and the property "BorderWidth" plus the side, for example
            // "BorderWidthLeft".
            if (thickness < 0)
                throw UpdateException(commonProperties, "RE0166", "text box", name, "BorderWidth" + sideBorder);
        }

        internal static bool IsDataRegionModel(IReportItemModeler model)
        {
            // Everything except lines, images, text boxes and rectangles counts as a data region,
            // including custom report items that carry CustomData. A custom report item whose
            // CustomData is null does not count.
            return model.ModelType != ModelType.LineModel
                && model.ModelType != ModelType.ImageModel
                && model.ModelType != ModelType.TextBoxModel
                && model.ModelType != ModelType.RectangleModel
                && (!(model.ModelType == ModelType.CustomReportItemModel && (model as CustomReportItemModel).CustomData == null));
        }

        internal static double GetRoundValue(bool roundLayoutMeasures, double value, int digits = 0)
        {
            // With layout rounding on, the value is rounded to digits, which defaults to 0:
            // 12.3456789 becomes 12.
            if (roundLayoutMeasures)
            {
                value = Math.Round(value, digits);
            }
            else if (digits > 0)
            {
                value = Math.Round(value, digits);
            }
            else
            {
                // Otherwise five decimals are kept: 12.3456789 becomes 12.34568. Math.Round uses
                // banker's rounding by default, so 2.5 rounds to 2.
                value = Math.Round(value, 5);
            }
            return value;
        }

        internal static void WriteFileText(CommonProperties commonProperties, string filePath, string content)
        {
            try
            {
                // Any existing file is removed first, and the content replaces it completely.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                using (var fs = new FileStream(filePath, FileMode.Create))
                {
                    // Encoding.UTF8 makes StreamWriter write a byte order mark at the start of the
                    // new file.
                    using (var sw = new StreamWriter(fs, UTF8Encoding.UTF8))
                    {
                        sw.Write(content);
                        sw.Flush();
                        sw.Close();
                    }
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so callers cannot tell from the call
                // itself that the write failed. The exception message is passed as the error code,
                // so the resource lookup in LogUnknownException can go to its fallback branch.
                LogUnknownException(commonProperties, ex.Message, "Utils", ex, "WriteFileText", "ReportViewerCacheHelper");
            }
        }

        internal static void CreateDirectory(CommonProperties commonProperties, string tempDir)
        {
            // Does nothing when the folder already exists. Directory.CreateDirectory also creates
            // any missing parent folders.
            if (!Directory.Exists(tempDir))
            {
                try
                {
                    Directory.CreateDirectory(tempDir);
                }
                catch (Exception ex) {
                    // As in WriteFileText, failures are logged rather than thrown.
                    LogUnknownException(commonProperties, ex.Message, "Utils", ex, "CreateDirectory", "ReportViewerCacheHelper");
                }
            }
        }

        /// <summary>
        /// Grants full control of the directory to everyone.
        /// </summary>
        /// <param name="fullPath">The full path directory.</param>
        private static void GrantAccess(string fullPath)
        {
            DirectoryInfo dInfo = new DirectoryInfo(fullPath);
            // Reads the folder's current access control list so the new rule is added to it rather
            // than replacing it.
            DirectorySecurity dSecurity = dInfo.GetAccessControl();
            // Adds an allow rule giving the world SID full control. ObjectInherit and
            // ContainerInherit pass the rule to files and subfolders, and NoPropagateInherit
            // limits that to the folder's immediate children. These ACL APIs work on Windows.
            dSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            dInfo.SetAccessControl(dSecurity);
        }

        internal static object GetRotateImage(object imagedata, int angle)
        {
            var data = imagedata as byte[];
            // Non-byte data, or an angle of 0 or less, returns the input untouched without
            // decoding it.
            if (data != null && angle > 0)
            {
                // Only 90, 180 and 270 rotate. Any other positive angle keeps RotateNoneFlipNone,
                // but the image is still decoded and re-encoded below.
                var rotationFlip = RotateFlipType.RotateNoneFlipNone;
                if (angle == 90)
                {
                    rotationFlip = RotateFlipType.Rotate90FlipNone;
                }
                else if (angle == 180)
                {
                    rotationFlip = RotateFlipType.Rotate180FlipNone;
                }
                else if (angle == 270)
                {
                    rotationFlip = RotateFlipType.Rotate270FlipNone;
                }
                System.Drawing.ImageConverter converter = new System.Drawing.ImageConverter();
                // ImageConverter decodes the bytes into a bitmap, which is disposed after the
                // rotated result has been converted back to a byte array.
                using (var image = (System.Drawing.Bitmap)converter.ConvertFrom(data))
                {
                    image.RotateFlip(rotationFlip);
                    return converter.ConvertTo(image, typeof(byte[]));
                }
            }
            return imagedata;
        }
        internal static int GetImageRotateAngle(string angle)
        {
            if (!string.IsNullOrEmpty(angle))
            {
                int prvAngle = 0;
                // TryParse leaves 0 on failure, so text that is not a number yields 0.
                int.TryParse(angle, out prvAngle);
                // Only the three quarter turns pass: "90" gives 90, while "450", "-90" and "45"
                // give 0, which GetRotateImage treats as no rotation.
                switch (prvAngle)
                {
                    case 90:
                    case 180:
                    case 270:
                        return prvAngle;
                }
            }
            return 0;
        }

        internal static System.Drawing.Image ResizeImage(System.Drawing.Image image, float newWidth, float newHeight)
        {
            // The stream is not disposed here: an Image created by FromStream needs its stream to
            // stay open for the image's lifetime.
            Stream st = new MemoryStream();
            // Fractional sizes are truncated, so 99.7 becomes 99 pixels. A size that truncates to
            // 0 makes the Bitmap constructor throw.
            using (var scaledImage = new System.Drawing.Bitmap((int)newWidth, (int)newHeight))
            {
                using (var graph = System.Drawing.Graphics.FromImage(scaledImage))
                {
                    // Stretches the source over the whole new bitmap, so the aspect ratio follows
                    // the requested width and height.
                    graph.DrawImage(image, 0, 0, newWidth, newHeight);
                }
                // Saving as BMP and reloading gives the caller an image independent of the
                // disposed scaled bitmap.
                scaledImage.Save(st, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            // Rewinds the stream so FromStream reads from the first byte.
            st.Position = 0;
            return System.Drawing.Image.FromStream(st);
        }

    }
}
