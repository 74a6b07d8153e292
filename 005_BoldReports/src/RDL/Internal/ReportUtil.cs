/*
 * Shared static helpers for report processing. They cover error reporting, item-name and hyperlink
 * checks, default values for relative date ranges, path resolution, image decoding and tiling, and
 * reading shared dataset XML. Errors go from UpdateException or LogUnknownException into LogError,
 * which passes them to the viewer and the writer attached to a CommonProperties instance.
 * UpdateException also stores the error code and detail in the exception's Data, so
 * GetErrorInformation can read them back later. GetRelativeDateRange parses keywords such as
 * Last3Month and hands off to one helper per unit, which returns the start of the range for index
 * 0 or the end for a higher index. The logging fields and the Random instance are thread-static,
 * so a value set on one thread is not seen by another.
 */
namespace BoldReports.RDL.Internal
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Text;

    using System.Drawing;
    using System.Drawing.Imaging;
    using BoldReports.Windows;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM.Server;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Intenal.Server;
    using BoldReports.RDL.ServerProcessor;
    using Newtonsoft.Json;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Utility methods used while processing reports.
    /// </summary>
    [JsonObject]
    internal class ReportUtil
    {
        /// <summary>
        /// Each ThreadStatic field keeps a separate value per thread. A field initializer on a
        /// ThreadStatic field runs only on the thread that first initializes the class; every other
        /// thread starts from the type's default value.
        /// </summary>
        [JsonProperty, ThreadStatic]
        internal static DateTime StartTime;

        [JsonProperty, ThreadStatic]
        internal static DateTime JsonStartTime;

        /// <summary>
        /// MethodName and ClassName are always written together by UpdateMethodType. They therefore
        /// hold the most recent pair recorded on the current thread.
        /// </summary>
        [JsonProperty, ThreadStatic]
        internal static string MethodName;

        [JsonProperty, ThreadStatic]
        internal static string ClassName;

        /// <summary>
        /// UpdateException reads this flag to choose between the stack trace and the exception
        /// message when it builds the error detail. Its initializer sets the same value as the
        /// default, so every thread starts with false unless that thread sets it.
        /// </summary>
        [JsonProperty, ThreadStatic]
        internal static bool ShowDetailedLog = false;


        /// <summary>
        /// Updates the name of the class and method.
        /// </summary>
        /// <param name="className">Name of the class.</param>
        /// <param name="methodName">Name of the method.</param>
        internal static void UpdateMethodType(string className, String methodName)
        {
            // Both values go into thread-static fields, so this call changes only the current
            // thread's record and leaves other threads untouched.
            MethodName = methodName;
            ClassName = className;
        }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        internal static ErrorInformation GetErrorInformation(Exception ex)
        {
            // The message always comes from the exception itself. Code and Detail are taken from
            // entries in the exception's Data dictionary, such as the single entry that
            // UpdateException adds.
            var error = new ErrorInformation { Message = ex.Message };
            if (ex.Data != null)
            {
                // Every entry is visited and each later key overwrites Code, so the last non-null
                // key wins. Detail is assigned only when the value is non-null, so it can come
                // from an earlier entry than Code. For example, Data {A: "x", B: null} yields Code
                // "B" with Detail "x".
                foreach (DictionaryEntry ed in ex.Data)
                {
                    if (ed.Key != null)
                    {
                        error.Code = ed.Key.ToString();

                        if (ed.Value != null)
                            error.Detail = ed.Value.ToString();
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Gets the site identifier from the report server URL.
        /// </summary>
        /// <param name="reportServerUrl">The report server URL.</param>
        /// <returns></returns>
        public static string SetSiteIdentifier(string reportServerUrl)
        {
            Uri uri;

            // Validate and create a Uri object
            if (!string.IsNullOrEmpty(reportServerUrl) && Uri.TryCreate(reportServerUrl, UriKind.Absolute, out uri))
            {
                // Extract the last non-empty segment of the URI path
                var segments = uri.Segments.Select(s => s.Trim('/')).Where(s => !string.IsNullOrEmpty(s)).ToList();

                // Segments are taken after the trailing slashes are trimmed and empty ones are
                // dropped. For the path /reporting/site/demo the list is [reporting, site, demo]
                // and the result is "demo".
                if (segments.Count > 0)
                {
                    // A trailing "reports" segment, compared case-insensitively, is skipped in
                    // favour of the one before it, so /site/demo/Reports also gives "demo". A path
                    // made only of /reports has no earlier segment and returns "reports" itself.
                    string lastSegment;

                    // Set the last segment, skipping the last segment if it's "Reports"
                    lastSegment = segments[segments.Count - 1].Equals("reports", StringComparison.OrdinalIgnoreCase) && segments.Count > 1
                                  ? segments[segments.Count - 2]
                                  : segments[segments.Count - 1];

                    return lastSegment;
                }
            }

            // Null is returned for an empty string, a relative or unparsable URL, or an absolute
            // URL whose path has no non-empty segment, such as a bare host.
            return null;
        }

        /// <summary>
        /// To log the Error Details in the CommonProperties VisualizationModel and ReportWriter model
        /// </summary>
        /// <param name="commonProperties"></param>
        /// <param name="errorCode"></param>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        /// <param name="errorDetail"></param>
        /// <param name="methodName"></param>
        /// <param name="className"></param>
        internal static void LogError(CommonProperties commonProperties, string errorCode, string message, Exception exception, string errorDetail, string methodName, string className)
        {
            // With null commonProperties nothing is reported at all. Otherwise the viewer and the
            // writer are each notified independently when they are attached.
            if (commonProperties != null)
            {
                // The viewer is notified only when there is an exception. Its message is the
                // caller's text followed directly by the exception message, with no separator, and
                // the detail is the exception's stack trace.
                if (commonProperties.ReportViewer != null && exception != null)
                {
                    var eventData = new ReportErrorEventArgs()
                    {
                        Message = message + exception.Message,
                        ErrorCode = errorCode,
                        MethodName = methodName,
                        ClassName = className,
                        ErrorDetail = exception.StackTrace
                    };
                    commonProperties.ReportViewer.ReportModelReportException(commonProperties.ReportViewer, eventData);
                }

                if (commonProperties.ReportWriter != null)
                {
                    // The writer is notified even without an exception. In that case it receives
                    // the caller's message and errorDetail unchanged.
                    string errMessage = message;
                    string errDetail = errorDetail;
                    if (exception != null)
                    {
                        // When the caller already passed the exception's own message, it is not
                        // appended a second time. Once an exception is present, its stack trace
                        // replaces the errorDetail argument.
                        errMessage = message == exception.Message ? message : (message + exception.Message);
                        errDetail = exception.StackTrace;
                    }

                    var args = new ReportErrorOccurredEventArgs()
                    {
                        Message = errMessage,
                        ErrorCode = errorCode,
                        MethodName = methodName,
                        ClassName = className,
                        ErrorDetail = errDetail
                    };
                    commonProperties.ReportWriter.RaiseReportErrorOccurredEvent(args);
                }
            }
        }

        /// <summary>
        /// To log the Error details when  Unknown Exception found
        /// </summary>
        /// <param name="commonProperties"></param>
        /// <param name="errorCode"></param>
        /// <param name="argMessage"></param>
        /// <param name="ex"></param>
        /// <param name="methodName"></param>
        /// <param name="className"></param>
        internal static void LogUnknownException(CommonProperties commonProperties, string errorCode, string argMessage, Exception ex, string methodName, string className)
        {
            // A null exception logs nothing. Otherwise the message template registered for
            // errorCode is formatted with argMessage, and the exception message is appended to it.
            if (ex != null)
            {
                try
                {
                    // This throws if errorCode has no registered entry or if the template and
                    // argument do not format. Both failures fall through to the catch below.
                    ErrorInformation error = ResourceProvider.ProcessingErrors[errorCode];
                    LogError(commonProperties, errorCode, string.Format(error.Message, argMessage) + ex.Message, ex, ex.StackTrace, methodName, className);
                }
                catch (Exception e)
                {
                    // The fallback still reports the original exception and its stack trace. It
                    // replaces only the message text, using the lookup failure's message.
                    LogError(commonProperties, errorCode, "LogUnknownException method error " + e.Message, ex, ex.StackTrace, methodName, className);
                }
            }
        }
        /// <summary>
        /// To check if operating system is Linux
        /// </summary>
        /// <returns></returns> 
        internal static bool IsOSLinux()
        {
            // These checks use the runtime's platform detection. IsOSWindows in particular gates
            // the System.Drawing Bitmap decoding in RemoveImageMetaData and GetImageAspectRatio.
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        }

        /// <summary>
        /// To check if operating system is Mac
        /// </summary>
        /// <returns></returns>
        internal static bool IsOSMac()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        }

        /// <summary>
        /// To check if operating system is Windows
        /// </summary>
        /// <returns></returns>
        internal static bool IsOSWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }
       
        /// <summary>
        /// To get XElement for xml string
        /// </summary>
        /// <param name="XmlString">xmlstring</param>
        /// <returns></returns>
        internal static XElement GetXElement(string XmlString)
        {
            try
            {
                // Invalid or empty XML makes XElement.Parse throw. The exception is caught here,
                // so callers must handle a null return instead.
                return XElement.Parse(XmlString);
            }
            catch (Exception exception)
            {
                // Passing null commonProperties makes LogError do nothing, so a parse failure
                // shows up only as the null return.
                LogUnknownException(null, "RE0003", "XmlString", exception, "GetXElement", "ReportUtils");
                return null;
            }
        }

        /// <summary>
        /// Matches the special characters and white space that are not allowed in CLS-compliant item names.
        /// </summary>
        [JsonProperty]
        internal static Regex reg = new Regex(@"[~`!@#$%^&*()\-+=|\{}':;.,<>/?\s]");

        /// <summary>
        /// Validates the item names are CLS-compliant.
        /// </summary>
        /// <param name="itemNames">The item names.</param>
        /// <param name="CLSItemName">Name of the SLS item.</param>
        /// <returns></returns>
        internal static bool IsCLSCompliant(List<string> itemNames, out string CLSItemName)
        {
            // reg matches any one of the listed punctuation characters or any whitespace.
            // Underscore and square brackets are not in the set. "Total Sales" matches because of
            // the space; "Total_Sales" does not.
            List<string> invalidNames = itemNames.Where(x => reg.IsMatch(x)).ToList();
            CLSItemName = null;
            if (invalidNames != null && invalidNames.Count > 0)
            {
                CLSItemName = invalidNames[0];
                // True means at least one name matched the pattern. CLSItemName then holds the
                // first matching name in list order; when nothing matched it stays null.
                return true;
            }
            return false;
        }



        /// <summary>
        /// Removes the image meta data.
        /// </summary>
        /// <param name="ImageData">The image data.</param>
        /// <returns></returns>
        internal static byte[] RemoveImageMetaData(byte[] ImageData)
        {
            var imgarray = ImageData;
            bool IsOSWindows = ReportUtil.IsOSWindows();
            try
            {
                // On Windows, a Bitmap is built only to test whether the bytes decode and is
                // disposed at once; success returns the input array unchanged. On any other
                // platform nothing is decoded here, so the input is returned as it is.
                using (MemoryStream ms = new MemoryStream(imgarray))
                {
                    if (IsOSWindows)
                    {
                        using (var img = new Bitmap(ms))
                        {
                        }
                    }
                }
            }
            catch
            {
                // When decoding fails, the first 78 bytes are dropped and the remainder is
                // returned. An array of 78 bytes or fewer is returned unchanged.
                var n = 78;
                if (imgarray.Length > n)
                {
                    byte[] strippedmetadata = new byte[imgarray.Length - n];
                    Array.Copy(imgarray, n, strippedmetadata, 0, imgarray.Length - n);
                    imgarray = strippedmetadata;
                }
            }
            return imgarray;
        }

        /// <summary>
        /// To check duplication of names in given list
        /// </summary>
        /// <param name="itemNames"></param>
        /// <param name="duplicateName"></param>
        /// <returns></returns>
        internal static int DuplicateNameCount(List<string> itemNames, out string duplicateName)
        {
            // The return value is the number of distinct names, not the number of duplicates.
            // Callers can compare it with itemNames.Count: for ["A", "B", "A"] it returns 2
            // against a count of 3. An empty list returns 0.
            List<string> repeatingNames = itemNames.Select(x => x).Distinct().ToList();
            duplicateName = null;
            if (repeatingNames != null && repeatingNames.Count > 0)
            {
                // GroupBy keeps the order in which each name first appears, so the reported name
                // is the earliest one that occurs more than once. With no repeats the result is
                // null.
                duplicateName = itemNames.GroupBy(x => x).Where(g => g.Count() > 1).Select(g => g.Key).FirstOrDefault();
            }
            return repeatingNames.Count;
        }

        /// <summary>
        /// Check the Item name length
        /// </summary>
        /// <param name="itemNames"></param>
        /// <param name="invalidItemName"></param>
        /// <returns></returns>
        internal static bool IsInvalidNameLength(List<string> itemNames, out string invalidItemName)
        {
            // Valid names are 1 to 256 characters long. The first name outside that range is
            // reported. A null entry in the list throws when its Length is read.
            List<string> invalidNames = itemNames.Where(x => x.Length <= 0 || x.Length > 256).ToList();
            invalidItemName = null;
            if (invalidNames != null && invalidNames.Count > 0)
            {
                invalidItemName = invalidNames[0];
                return true;
            }
            return false;
        }
        /// <summary>
        ///Validate the item names are CLS-compliant 
        /// </summary>
        /// <param name="itemName"></param>       
        /// <returns></returns>
        internal static bool ItemNameHasCLSCompliant(string itemName)
        {
            // This is the single-name form of IsCLSCompliant. It returns true when the name
            // contains a character from reg.
            if (reg.IsMatch(itemName))
                return true;
            return false;
        }

        /// <summary>
        ///Validate the Item name length 
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        internal static bool ItemNameHasInvalidLength(string itemName)
        {
            // This applies the same 1 to 256 character bound as IsInvalidNameLength, to one name.
            if (itemName.Length < 1 || itemName.Length > 256)
                return true;
            return false;
        }

        internal static bool IsValidURLProtocol(string path)
        {
            String[] protocols = { "http://", "https://", "ftp://", "mailto:", "news:" };
            foreach (var protocol in protocols)
            {
                if (path.StartsWith(protocol))
                    return true;
            }
            return false;
        }
        internal static string NormalizeXmlName(string xmlName)
        {
            // if any non-alphanumeric charecters exist, then assign "_".
            if (xmlName.Any(ch => !char.IsLetterOrDigit(ch)))
            {
                // Only the characters in this explicit set become "_". Other non-alphanumerics
                // that trigger the check, such as spaces, pass through unchanged. "Sales-Total.v2"
                // becomes "Sales_Total_v2", and an existing underscore maps to itself.
                return Regex.Replace(xmlName, @"[!@#\$%\^&\*\(\)_\+\-=\{\}\[\]\|\\:;""'<>,\.\?\/`~]", "_");
            }

            return xmlName;
        }

        /// <summary>
        /// Determines whether the report cancellationRequested based on the specified reportModel.
        /// </summary>
        /// <param name="reportModel">The report model.</param>
        /// <returns></returns>
        internal static void ValidateReportCancellationRequested(ReportModel reportModel)
        {
            // A null model skips the check. Otherwise the result depends entirely on the model's
            // own CancellationRequested method.
            if (reportModel != null)
                reportModel.CancellationRequested();
        }

        /// <summary>
        /// Reads the whole stream from its start into a byte array.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            // The stream is rewound first, so the whole content is returned whatever the read
            // position was. This requires a seekable stream; setting Position on a non-seekable
            // stream throws NotSupportedException. CovertToByte reads from the current position
            // instead.
            input.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Data is copied in 16 KB chunks until Read returns 0, which marks the end of the
                // stream.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    ms.Write(buffer, 0, read);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Gets the absolute path based on the working directory and from path
        /// </summary>
        /// <param name="toPath"></param>
        /// <param name="fromPath"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        internal static string GetAbsolutePath(string toPath, string fromPath, string extension)
        {
            // The extension is appended only when it does not already appear anywhere in the path,
            // because Contains is used rather than EndsWith. Given "Sales" and ".rdl", the path
            // becomes "Sales.rdl".
            if (!toPath.Contains(extension))
                toPath = toPath + extension;

            if (!string.IsNullOrEmpty(fromPath))
            {
                string combinedPath;
                combinedPath = GetCombinedPath(fromPath, toPath);
                // The path is resolved against the folder of fromPath. The resolved path replaces
                // toPath only if it differs and exists on disk; otherwise the name from the
                // previous step is returned.
                if (!combinedPath.Equals(toPath) && File.Exists(combinedPath))
                    toPath = combinedPath;
            }
            return toPath;
        }
        /// <summary>
        /// Gets the relative path based on parent path and chile path
        /// </summary>
        /// <param name="parentpath"></param>
        /// <param name="childpath"></param>
        /// <returns></returns>
        internal static string GetRelativePath(string parentpath, string childpath)
        {
            // The last segment of the parent path is removed first. If parentpath contains no "/",
            // LastIndexOf returns -1 and Substring throws.
            parentpath = parentpath.Substring(0, parentpath.LastIndexOf("/"));
            string[] parentArray;
            string[] childArray;
            string relativePath = string.Empty;

            parentArray = parentpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            childArray = childpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

            // Each ".." in the child path climbs one folder above the parent's folder. For parent
            // "/A/B/report" and child "../C/sub": the parent segments are [A, B], i drops to 0,
            // the child segments after the last ".." give "/C/sub", and prepending A gives
            // "/A/C/sub".
            int i = parentArray.Length - 1;
            var dotDot = childArray.Where(t => t == "..");
            int dotDotCount = dotDot.Count();
            i = i - dotDotCount;
            // Child segments are gathered right to left until the first ".." is met from the end.
            // Everything before that point is ignored for the path text and counts only through
            // the ".." tally above.
            for (int j = childArray.Length - 1; j >= 0; j--)
            {
                if (childArray[j] == "..")
                    break;
                relativePath = "/" + childArray[j] + relativePath;
            }

            // The remaining parent segments, index i and below, are prepended in order. When the
            // ".." count reaches or passes the parent depth, the result has only the child
            // segments.
            while (i >= 0)
            {
                relativePath = "/" + parentArray[i] + relativePath;
                i--;
            }
            return relativePath;
        }

        /// <summary>
        /// Determines whether the value is local variable base on the query and value.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="matchString">The match string.</param>
        /// <returns></returns>
        internal static bool IsLocalCommandVariable(string query, string matchString)
        {

            // The pattern finds a variable name that follows "declare" or a comma plus at least
            // one whitespace character. "DECLARE @Total int" declares @Total, but ",@x" does not
            // match because the whitespace is required. The name comparison below is
            // case-sensitive.
            Regex pattern = new Regex(@"(?i:declare|,)\s+(?<VariableName>@[\w]+)", RegexOptions.IgnoreCase);
            foreach (var e in pattern.Matches(query))
            {
                if (((Match)e).Groups["VariableName"].Value.Equals(matchString))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether value is external image based on the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        internal static bool IsExternalImage(string value)
        {
            // The prefixes need only one slash, so "http:/x" also counts. A null value gives false
            // rather than throwing.
            return (value != null && (value.ToLower().StartsWith("http:/") || value.ToLower().StartsWith("https:/")));
        }

        /// <summary>
        /// Converts the object to stream
        /// </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        internal static System.IO.MemoryStream ConvertObjectToStream(object imageData)
        {
            // A string is treated as Base64 and throws FormatException if it is not valid Base64.
            // A byte array is wrapped directly. Any other type, or null, returns null. The caller
            // owns the returned stream.
            if (imageData != null && imageData is string)
                return new System.IO.MemoryStream(Convert.FromBase64String(imageData as string));
            else if (imageData != null && imageData is byte[])
                return new System.IO.MemoryStream(imageData as byte[]);

            return null;
        }
        /// <summary>
        /// Gets the actual size attribute from the SVG Image.
        /// </summary>
        /// <param name="imageStream"></param>
        /// <returns></returns>
        internal static int[] GetSizeAttrFromSVG(Stream imageStream)
        {
            XDocument xmlDoc = XDocument.Load(imageStream);
            XNamespace ns = "http://www.w3.org/2000/svg";
            XElement svgRoot = xmlDoc.Root;
            // The width and height attributes are read without a namespace from the root element.
            // The document must parse, or Load throws.
            string strImageWidth = svgRoot.Attribute("width")?.Value;
            string strImageHeight = svgRoot.Attribute("height")?.Value;
            if (string.IsNullOrEmpty(strImageWidth) || string.IsNullOrEmpty(strImageHeight))
            {
                // The viewBox is used only when width or height is missing, and then it replaces
                // both values. It must split on single spaces into exactly four parts: "0 0 640
                // 480" yields 640 by 480, while a comma-separated viewBox is ignored.
                var viewBox = svgRoot?.Attribute("viewBox")?.Value;
                if (!string.IsNullOrEmpty(viewBox))
                {
                    var viewBoxParts = viewBox.Split(' ');
                    if (viewBoxParts.Length == 4)
                    {
                        strImageWidth = viewBoxParts[2];
                        strImageHeight = viewBoxParts[3];
                    }
                }
            }
            int imageWidth = 0;
            int imageHeight = 0;
            // Values must be plain integers. "100px" or "10.5" fails TryParse and leaves 0, so a
            // [0, 0] result means the size could not be read.
            if (!string.IsNullOrEmpty(strImageWidth))
                int.TryParse(strImageWidth, out imageWidth);
            if (!string.IsNullOrEmpty(strImageHeight))
                int.TryParse(strImageHeight, out imageHeight);

            return new int[] { imageWidth, imageHeight };
        }

        /// <summary>
        /// To Convert Stream to Bytes
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] CovertToByte(Stream input)
        {
            // Unlike ReadFully, this does not rewind, so only the bytes from the stream's current
            // position onward are returned. It therefore also works on non-seekable streams.
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Check item name is valid or not
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        internal static bool IsValidItemName(string itemName)
        {
            // A name is rejected if it contains any of these reserved characters, such as ";" or
            // "*".
            string reservedCharactors = @";?:@&=+$,\*<>|""";
            // The name must start with a Unicode letter, so an empty string or "2Sales" fails this
            // check.
            Regex validateFirstChar = new Regex(@"^\p{L}", RegexOptions.IgnoreCase);
            // Despite the variable's name, this pattern checks for whitespace, so "Sales Total"
            // fails here. "Sales_2" passes all three checks.
            Regex validateReservedCharactors = new Regex(@"\s", RegexOptions.IgnoreCase);
            bool isvalid = true;
            // Check the char contains reserved charactors
            if (itemName.IndexOfAny(reservedCharactors.ToCharArray()) != -1)
            {
                isvalid = false;
            }
            if (!validateFirstChar.Match(itemName).Success)
            {
                isvalid = false;
            }
            if (validateReservedCharactors.Match(itemName).Success)
            {
                isvalid = false;
            }
            return isvalid;
        }
        /// <summary>
        /// The generator is per thread and created on first use. Concurrent threads therefore never
        /// share one Random instance.
        /// </summary>
        [JsonProperty, ThreadStatic]
        private static Random random = null;
        /// <summary>
        /// Gets the unique name of the base item on the entered name
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        internal static string GetUniqueItemName(string itemName)
        {
            if (random == null)
                random = new Random();

            // The result is "_" + name + "_" + a random number from 0 to int.MaxValue - 1, such as
            // "_Chart1_123456". Nothing here checks it against names already in use.
            return ("_" + itemName + "_" + random.Next(int.MaxValue).ToString());
        }

        /// <summary>
        /// To Get Date Time Info
        /// </summary>
        /// <param name="dataValue"></param>
        /// <returns></returns>
        internal static DateTimeInfo GetDateTimeInfo(object dataValue, bool isChart)
        {
            // The value is unboxed directly, so anything other than a boxed DateTime throws
            // InvalidCastException. Milliseconds are not carried over.
            DateTime dateTime = (DateTime)dataValue;
            DateTimeInfo dateTimeInfo = new DateTimeInfo();
            // Years before 1900 are replaced by a fixed year, 1970 for charts and 1900 otherwise,
            // while month, day and time are kept.
            if (dateTime.Year < 1900)
                dateTimeInfo.Year = isChart ? 1970 : 1900;
            else
                dateTimeInfo.Year = dateTime.Year;
            dateTimeInfo.Month = dateTime.Month;
            dateTimeInfo.Day = dateTime.Day;
            dateTimeInfo.Hour = dateTime.Hour;
            dateTimeInfo.Minute = dateTime.Minute;
            dateTimeInfo.Second = dateTime.Second;
            return dateTimeInfo;
        }

        /// <summary>
        /// The keyword is lowercased and must match the whole pattern: last, next or this, then
        /// optional digits, then a unit with no spaces. "Last3Month" works, while "last 3 months"
        /// falls through and returns null. paramValIndex 0 asks for the start of the range and any
        /// higher index for the end; a negative index returns null from every helper.
        /// </summary>
        internal static object GetRelativeDateRange(int paramValIndex, string paramVal, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Today;
            if (!string.IsNullOrEmpty(paramVal))
            {
                string relativeVal = paramVal.ToLower();
                if (relativeVal.StartsWith("this") || relativeVal.StartsWith("next") || relativeVal.StartsWith("last"))
                {
                    string strPatern = @"^(last|next|this)(\d*)(month|year|week|day|hour|minute|quarter)$";
                    Match match = Regex.Match(relativeVal, strPatern);
                    if (match.Success && match.Groups.Count > 3)
                    {
                        string relative = match.Groups[3].Value;
                        // A missing number means 1, so "LastMonth" equals "Last1Month". A digit
                        // run too large for an int makes int.Parse throw OverflowException.
                        int realtiveNumber = match.Groups[2].Value != "" ? int.Parse(match.Groups[2].Value) : 1;
                        string relativeValue = match.Groups[1].Value;
                        // The hour, minute and day helpers have no "this" case, so "ThisHour",
                        // "ThisMinute" and "ThisDay" return null.
                        switch (relative)
                        {
                            case "month":
                                defaultValue = getMonthRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                break;
                            case "year":
                                defaultValue = getYearRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                break;
                            case "week":
                                defaultValue = getWeekRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                break;
                            case "quarter":
                                defaultValue = getQuarterRange(paramValIndex, relativeValue, realtiveNumber, elementType);
                                break;
                            case "day":
                                defaultValue = getDayRange(paramValIndex, relativeValue, realtiveNumber, 1, elementType);
                                break;
                            case "hour":
                                defaultValue = getHourRange(paramValIndex, relativeValue, realtiveNumber);
                                break;
                            case "minute":
                                defaultValue = getMinuteRange(paramValIndex, relativeValue, realtiveNumber);
                                break;
                        }
                    }
                }
                else
                {
                    // These three words pass a fixed day offset to getDayRange. Traced through it:
                    // "yesterday" covers yesterday 00:00 to 23:59:59, "today" covers today, and
                    // "tomorrow" covers tomorrow, with the end kept as midnight of that day unless
                    // elementType is DateTime.
                    switch (relativeVal)
                    {
                        case "yesterday":
                            defaultValue = getDayRange(paramValIndex, "last", 1, 0, elementType);
                            break;
                        case "today":
                            defaultValue = getDayRange(paramValIndex, "next", 0, 0, elementType);
                            break;
                        case "tomorrow":
                            defaultValue = getDayRange(paramValIndex, "next", 1, 1, elementType);
                            break;
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// In each unit helper the number stretches the range away from now. It moves the start for
        /// "last" and the end for "next", while the edge nearest the present stays fixed. For
        /// example, in year Y, Last2Year runs from 1 January Y-2 to 31 December Y-1 at 23:59:59,
        /// and Next2Year from 1 January Y+1 to the end of Y+2.
        /// </summary>
        internal static object getYearRange(int paramValIndex, string relativeValue, int realtiveNumber, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Now;
            switch (relativeValue)
            {
                case "this":
                    if (paramValIndex == 0)
                    {
                        defaultValue = new DateTime(dateTime.Year, 1, 1);
                    }
                    else if (paramValIndex > 0)
                    {
                        // A DateTime element keeps the last second of the range. Any other element
                        // type takes .Date, which gives 31 December at 00:00.
                        if (elementType == ElementType.DateTime)
                            defaultValue = new DateTime(dateTime.Year, 1, 1).AddYears(1).AddSeconds(-1);
                        else
                            defaultValue = (new DateTime(dateTime.Year, 1, 1).AddYears(1).AddSeconds(-1)).Date;
                    }
                    break;
                case "last":
                    if (paramValIndex == 0)
                    {
                        defaultValue = new DateTime(dateTime.Year - realtiveNumber, 1, 1);
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = new DateTime(dateTime.Year, 1, 1).AddSeconds(-1);
                        else
                            defaultValue = (new DateTime(dateTime.Year, 1, 1).AddSeconds(-1)).Date;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = new DateTime(dateTime.Year + 1, 1, 1);
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            if (elementType == ElementType.DateTime)
                                defaultValue = new DateTime(dateTime.Year + realtiveNumber + 1, 1, 1).AddSeconds(-1);
                            else
                                defaultValue = (new DateTime(dateTime.Year + realtiveNumber + 1, 1, 1).AddSeconds(-1)).Date;
                        }
                    }
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// For month M: ThisMonth runs from the 1st to the last second of M. Last3Month runs from
        /// the 1st of M-3 to the end of M-1. Next2Month runs from the 1st of M+1 to the end of M+2.
        /// AddMonths handles the year boundary.
        /// </summary>
        internal static object getMonthRange(int paramValIndex, string relativeValue, int realtiveNumber, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Today;
            switch (relativeValue)
            {
                case "this":
                    if (paramValIndex == 0)
                    {
                        defaultValue = new DateTime(dateTime.Year, dateTime.Month, 1);
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = (new DateTime(dateTime.Year, dateTime.Month, 1)).AddMonths(1).AddSeconds(-1);
                        else
                            defaultValue = (new DateTime(dateTime.Year, dateTime.Month, 1)).AddMonths(1).AddSeconds(-1).Date;
                    }
                    break;
                case "last":
                    if (paramValIndex == 0)
                    {
                        // Moving back from today before taking day 1 avoids creating invalid dates
                        // such as day 31 in a shorter month.
                        DateTime lastMonth = dateTime.AddMonths(-realtiveNumber);
                        defaultValue = new DateTime(lastMonth.Year, lastMonth.Month, 1);
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = new DateTime(dateTime.Year, dateTime.Month, 1).AddSeconds(-1);
                        else
                            defaultValue = (new DateTime(dateTime.Year, dateTime.Month, 1).AddSeconds(-1)).Date;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = (new DateTime(dateTime.Year, dateTime.Month, 1)).AddMonths(1);
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            // The end month is today plus n months. Adding one month to its first
                            // day and subtracting a second gives the last second of that month,
                            // whatever its length.
                            DateTime nextMonth = dateTime.AddMonths(realtiveNumber);
                            if (elementType == ElementType.DateTime)
                                defaultValue = (new DateTime(nextMonth.Year, nextMonth.Month, 1)).AddMonths(1).AddSeconds(-1);
                            else
                                defaultValue = (new DateTime(nextMonth.Year, nextMonth.Month, 1)).AddMonths(1).AddSeconds(-1).Date;
                        }
                    }
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// Weeks run Sunday to Saturday because DayOfWeek counts Sunday as 0. On a Wednesday (3),
        /// ThisWeek starts 3 days back on Sunday and ends 4 days ahead, one second before the next
        /// Sunday. Next2Week runs from that next Sunday to 18 days ahead minus one second, which is
        /// two full weeks.
        /// </summary>
        internal static object getWeekRange(int paramValIndex, string relativeValue, int realtiveNumber, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Now;
            switch (relativeValue)
            {
                case "this":
                    if (paramValIndex == 0)
                    {
                        defaultValue = dateTime.AddDays(-(int)dateTime.DayOfWeek).Date;
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = dateTime.AddDays(7 - (int)dateTime.DayOfWeek).Date.AddSeconds(-1);
                        else
                            defaultValue = (dateTime.AddDays(7 - (int)dateTime.DayOfWeek).Date.AddSeconds(-1)).Date;
                    }
                    break;
                case "last":
                    if (paramValIndex == 0)
                    {
                        // LastNWeek starts n Sundays before this week's Sunday. Its end is always
                        // one second before this week's Sunday, whatever n is.
                        defaultValue = dateTime.AddDays(-(int)dateTime.DayOfWeek - 7 * realtiveNumber).Date;
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = (dateTime.AddDays(7 - (int)dateTime.DayOfWeek - 7).Date.AddSeconds(-1));
                        else
                            defaultValue = (dateTime.AddDays(7 - (int)dateTime.DayOfWeek - 7).Date.AddSeconds(-1)).Date;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = dateTime.AddDays(-(int)dateTime.DayOfWeek + 7).Date;
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            if (elementType == ElementType.DateTime)
                                defaultValue = (dateTime.AddDays((7 - (int)dateTime.DayOfWeek) + 7 * realtiveNumber).Date.AddSeconds(-1));
                            else
                                defaultValue = (dateTime.AddDays((7 - (int)dateTime.DayOfWeek) + 7 * realtiveNumber).Date.AddSeconds(-1)).Date;
                        }
                    }
                    break;
            }
            return defaultValue;
        }
        internal static object getQuarterRange(int paramValIndex, string relativeValue, int realtiveNumber, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Now;
            // The quarter start month is computed from the current month. In May, (5 - 1) / 3 + 1
            // = 2 and 2 * 3 - 2 = 4, so the quarter starts 1 April. ThisQuarter then ends 30 June
            // at 23:59:59.
            int QuarterNumber = (dateTime.Month - 1) / 3 + 1;
            DateTime firstDayOfTheQuarter = new DateTime(dateTime.Year, (QuarterNumber * 3) - 2, 1);
            switch (relativeValue)
            {
                case "this":
                    if (paramValIndex == 0)
                    {
                        defaultValue = firstDayOfTheQuarter;
                    }
                    else if (paramValIndex > 0)
                    {
                        if (elementType == ElementType.DateTime)
                            defaultValue = firstDayOfTheQuarter.AddMonths(3).AddSeconds(-1);
                        else
                            defaultValue = (firstDayOfTheQuarter.AddMonths(3).AddSeconds(-1)).Date;
                    }
                    break;
                case "last":
                    if (paramValIndex == 0)
                    {
                        DateTime lastQuarter = new DateTime(dateTime.Year, (QuarterNumber * 3) - 2, 1);
                        // LastNQuarter steps the quarter start back 3n months. In May,
                        // Last2Quarter starts 1 October of the previous year and ends 31 March at
                        // 23:59:59.
                        defaultValue = lastQuarter.AddMonths(-3 * realtiveNumber);
                    }
                    else if (paramValIndex > 0)
                    {
                        DateTime lastQuarter = new DateTime(dateTime.Year, (QuarterNumber * 3) - 2, 1);
                        if (elementType == ElementType.DateTime)
                            defaultValue = lastQuarter.AddSeconds(-1);
                        else
                            defaultValue = (lastQuarter.AddSeconds(-1)).Date;
                    }
                    break;
                case "next":
                    DateTime nextQuarter = new DateTime(dateTime.Year, (QuarterNumber * 3) - 2, 1);
                    // NextNQuarter starts at the following quarter and ends 3n months after that
                    // start, minus one second. In May, Next1Quarter covers 1 July through 30
                    // September at 23:59:59.
                    DateTime toDate = nextQuarter.AddMonths(3);
                    if (paramValIndex == 0)
                    {
                        defaultValue = toDate;
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            nextQuarter = toDate.AddMonths(3 * realtiveNumber);
                            if (elementType == ElementType.DateTime)
                                defaultValue = nextQuarter.AddSeconds(-1);
                            else
                                defaultValue = (nextQuarter.AddSeconds(-1)).Date;
                        }
                    }
                    break;
            }
            return defaultValue;
        }
        /// <summary>
        /// realtiveNumber moves the far edge of the range and relativeDays moves the near edge. The
        /// keyword path passes relativeDays 1. Last7Day therefore runs from 7 days before today at
        /// 00:00 through today at 23:59:59, and Next3Day from tomorrow through the end of the third
        /// day ahead.
        /// </summary>
        internal static object getDayRange(int paramValIndex, string relativeValue, int realtiveNumber, int relativeDays, ElementType elementType)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Today;
            switch (relativeValue)
            {
                case "last":
                    if (paramValIndex == 0)
                    {
                        DateTime currentDate = dateTime.AddDays(-(realtiveNumber));
                        defaultValue = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day);
                    }
                    else if (paramValIndex > 0)
                    {
                        // Here only relativeDays counts. The -1, +relativeDays and +1 days put the
                        // end at the last second of yesterday when relativeDays is 0, or of today
                        // when it is 1.
                        DateTime currentDate = dateTime.AddDays(-1).AddDays(relativeDays).Date.AddDays(1);
                        if (elementType == ElementType.DateTime)
                            defaultValue = currentDate.AddSeconds(-1);
                        else
                            defaultValue = (currentDate.AddSeconds(-1)).Date;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = dateTime.AddDays(relativeDays).Date;
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            DateTime currentDate = dateTime.AddDays(realtiveNumber).Date.AddDays(1);
                            if (elementType == ElementType.DateTime)
                                defaultValue = currentDate.AddSeconds(-1);
                            else
                                defaultValue = (currentDate.AddSeconds(-1)).Date;
                        }
                    }
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// Hour and minute ranges keep the current clock time and ignore the element type. The
        /// computed edge is rebuilt from its components, which drops fractions of a second and
        /// gives DateTimeKind.Unspecified. The edge equal to now is DateTime.Now itself, unchanged.
        /// </summary>
        internal static object getHourRange(int paramValIndex, string relativeValue, int realtiveNumber)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Now;
            switch (relativeValue)
            {
                case "last":
                    if (paramValIndex == 0)
                    {
                        DateTime currenttime = dateTime.AddHours(-(realtiveNumber));
                        defaultValue = new DateTime(currenttime.Year, currenttime.Month, currenttime.Day, currenttime.Hour, currenttime.Minute, currenttime.Second);
                    }
                    else if (paramValIndex > 0)
                    {
                        defaultValue = dateTime;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = dateTime;
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            DateTime currenttime = dateTime.AddHours(realtiveNumber);
                            defaultValue = new DateTime(currenttime.Year, currenttime.Month, currenttime.Day, currenttime.Hour, currenttime.Minute, currenttime.Second);
                        }
                    }
                    break;
            }
            return defaultValue;
        }

        /// <summary>
        /// This follows the same pattern as getHourRange in minutes. Last15Minute runs from 15
        /// minutes ago, rounded down to whole seconds, until now; Next15Minute runs from now until
        /// 15 minutes ahead.
        /// </summary>
        internal static object getMinuteRange(int paramValIndex, string relativeValue, int realtiveNumber)
        {
            object defaultValue = null;
            DateTime dateTime = DateTime.Now;
            switch (relativeValue)
            {
                case "last":
                    if (paramValIndex == 0)
                    {
                        DateTime currenttime = dateTime.AddMinutes(-(realtiveNumber));
                        defaultValue = new DateTime(currenttime.Year, currenttime.Month, currenttime.Day, currenttime.Hour, currenttime.Minute, currenttime.Second);
                    }
                    else if (paramValIndex > 0)
                    {
                        defaultValue = dateTime;
                    }
                    break;
                case "next":
                    if (paramValIndex == 0)
                    {
                        defaultValue = dateTime;
                    }
                    else
                    {
                        if (paramValIndex > 0)
                        {
                            DateTime currenttime = dateTime.AddMinutes(realtiveNumber);
                            defaultValue = new DateTime(currenttime.Year, currenttime.Month, currenttime.Day, currenttime.Hour, currenttime.Minute, currenttime.Second);
                        }
                    }
                    break;
            }
            return defaultValue;
        }


        /// <summary>
        /// Get border width
        /// </summary>
        /// <param name="defaultBorder"></param>
        /// <param name="indivdualBorder"></param>
        /// <returns></returns>
        internal static double GetBorderWidth(BorderExpvalProperties defaultBorder, BorderExpvalProperties indivdualBorder)
        {
            double borderWidth = 0;
            // A border counts only when it exists and its style is not None. Negative or zero
            // thicknesses are read as 0.
            var isIndividualBorder = indivdualBorder != null && !(indivdualBorder.BorderStyle == BorderStyles.None);
            var isdefaultborder = defaultBorder != null && !(defaultBorder.BorderStyle == BorderStyles.None);
            var individualborderthickness = indivdualBorder != null && indivdualBorder.Thickness > 0 ? indivdualBorder.Thickness : 0;
            var defaultborderthickness = defaultBorder != null && defaultBorder.Thickness > 0 ? defaultBorder.Thickness : 0;

            if (isIndividualBorder || isdefaultborder)
            {
                // The side's own thickness wins when positive; otherwise the default border's
                // thickness is used. For example, a side set to Solid with thickness 0 under a
                // default thickness of 3 gives 3.
                borderWidth = (individualborderthickness > 0) ? individualborderthickness : defaultborderthickness;
            }

            // Handled the four sides border style None
            if (indivdualBorder != null && indivdualBorder.BorderStyle == BorderStyles.None)
            {
                // An individual side set to None always forces 0, even when the default border is
                // visible.
                borderWidth = 0;
            }
            return borderWidth;
        }

        /// <summary>
        /// Get Aspect Ratio of Image
        /// </summary>
        /// <param name="imageModel"></param>
        /// <param name="imageSize"></param>
        /// <param name="imageStream"></param>
        internal static void GetImageAspectRatio(ImageModel imageModel, LayoutSize imageSize, Stream imageStream)
        {
            try
            {
                var ActualImageSize = new LayoutSize(imageSize.Width, imageSize.Height);

                if (imageModel.ImageData != null)
                {
                    // On Windows the real pixel size is read from the stream. Elsewhere, or
                    // without a stream, the incoming imageSize is treated as the native size.
                    if (imageStream != null && ReportUtil.IsOSWindows())
                    {
                        using (var img = new Bitmap(imageStream))
                        {
                            ActualImageSize.Height = img.Height;
                            ActualImageSize.Width = img.Width;
                        }
                    }

                    // The image is scaled by the smaller of the width and height ratios, so it
                    // fits the model box without distortion. A 200 by 100 image in a 100 by 100
                    // box gets factor min(0.5, 1) = 0.5, which gives 100 by 50.
                    imageSize.Width = ActualImageSize.Width * Math.Min(imageModel.Width / ActualImageSize.Width, imageModel.Height / ActualImageSize.Height);
                    imageSize.Height = ActualImageSize.Height * Math.Min(imageModel.Width / ActualImageSize.Width, imageModel.Height / ActualImageSize.Height);
                }
            }
            catch
            {
                //Unused Catch Block
            }
        }

        /// <summary>
        /// To Perform Cropping for page level Image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="pageWidths"></param>
        /// <param name="firstPageHeight"></param>
        /// <param name="pageHeight"></param>
        /// <returns></returns>
        internal static List<BoldReports.RDL.Data.Image> GetCroppedImageList(BoldReports.RDL.Data.Image image, List<double> pageWidths, int firstPageHeight, int pageHeight)
        {
            List<BoldReports.RDL.Data.Image> croppedimagelist = new List<BoldReports.RDL.Data.Image>();
            int imageHeight = (int)image.Height.PixelValue;
            var imageBytes = image.ImageData;
            // A first page as tall as the others is handled as if no first-page height had been
            // given. Then only a shorter or taller first row is special.
            firstPageHeight = firstPageHeight == pageHeight ? 0 : firstPageHeight;
            int verticalCount = 0;
            while (imageHeight > 0)
            {
                // The first row uses firstPageHeight when it is set; every later row uses
                // pageHeight, and the last row takes only what remains. A 1400 px image with first
                // height 500 and page height 600 is cut into rows of 500, 600 and 300.
                int cropHeight = Math.Min(verticalCount == 0 && firstPageHeight > 0 ? firstPageHeight : pageHeight, imageHeight);

                int imageWidth = (int)image.Width.PixelValue;
                int horizontalCount = 0;

                // Each row is cut across in page-width columns, so tiles are added row by row,
                // left to right. Two widths of 400 over the three rows above produce six tiles.
                // Each tile's origin is the sum of the earlier widths and row heights.
                foreach (var width in pageWidths)
                {
                    using (Bitmap croppedImage = CropImages(imageBytes, new System.Drawing.Rectangle(horizontalCount, verticalCount, (int)width, cropHeight)))
                    {
                        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                        {
                            // Tiles are re-encoded as JPEG. The size recorded with each tile is
                            // the requested column width and row height.
                            croppedImage.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                            croppedimagelist.Add(new BoldReports.RDL.Data.Image(memoryStream.ToArray(), new BoldReports.RDL.DOM.Size((int)width), new BoldReports.RDL.DOM.Size(cropHeight)));
                        }
                    }
                    imageWidth -= (int)width;
                    horizontalCount += (int)width;
                }
                imageHeight -= cropHeight;
                verticalCount += cropHeight;
            }
            return croppedimagelist;
        }
        /// <summary>
        /// internal method to cropping the image
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <param name="cropRegion"></param>
        /// <returns></returns>
        static Bitmap CropImages(byte[] imageBytes, System.Drawing.Rectangle cropRegion)
        {
            // The source bytes are decoded again for every tile. The returned Bitmap is a separate
            // copy that the caller must dispose, which GetCroppedImageList does with a using
            // block.
            using (var memoryStream = new MemoryStream(imageBytes))
            {
                using (var originalImage = new Bitmap(memoryStream))
                {
                    // The crop rectangle is clipped to the image bounds, so a tile past the right
                    // or bottom edge comes out smaller than requested.
                    cropRegion = System.Drawing.Rectangle.Intersect(cropRegion, new System.Drawing.Rectangle(0, 0, originalImage.Width, originalImage.Height));
                    var croppedImage = new Bitmap(cropRegion.Width, cropRegion.Height, PixelFormat.Format24bppRgb);
                    using (var g = Graphics.FromImage(croppedImage))
                    {
                        // The 24-bit target has no alpha channel, so the white fill shows wherever
                        // the source is transparent.
                        g.Clear(System.Drawing.Color.White);
                        g.DrawImage(originalImage, new System.Drawing.Rectangle(0, 0, cropRegion.Width, cropRegion.Height), cropRegion, GraphicsUnit.Pixel);
                    }
                    return croppedImage;
                }
            }
        }
        /// <summary>
        /// To Find the image format
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static ImageFormats GetImageFormat(string extension)
        {
            // The switch expects MIME-style strings such as "image/png" rather than file
            // extensions, compared after lowercasing. A null argument throws on ToLower.
            switch (extension.ToLower())
            {
                case "image/png":
                    return ImageFormats.Png;
                case "image/jpg":
                case "image/jpe":
                case "image/jpeg":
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
            }
            // Any unlisted type, including "image/tiff" or "png" without the "image/" prefix,
            // falls back to Bmp.
            return ImageFormats.Bmp;
        }

        /// <summary>
        /// To Combine the directory path and reference path and return combined path 
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="referencePath"></param>
        /// <returns></returns>
        internal static string GetCombinedPath(string filePath, string referencePath)
        {
            // The reference is resolved against the folder of filePath only when filePath is an
            // existing file. If referencePath is already rooted, Path.Combine returns it as is.
            if (File.Exists(filePath))
            {
                var combinedPath = Path.Combine(Path.GetDirectoryName(filePath), referencePath);
                // Going through Uri.LocalPath and GetFullPath gives a normalized absolute local
                // path. Whenever the combined file does not exist, the original referencePath is
                // returned unchanged.
                if (File.Exists(combinedPath))
                    return Path.GetFullPath(new System.Uri(combinedPath).LocalPath);
            }
            return referencePath;
        }

        /// <summary>
        /// Gets the shared dataset definition from the report file
        /// </summary>
        /// <param name="dataSetStream">Shared dataset file Stream</param>
        /// <returns>SharedDataSet</returns>
        internal static SharedDataSet GetSharedDatasetDefinition(System.IO.Stream dataSetStream)
        {
            if (dataSetStream != null)
            {
                var data = XElement.Load(System.Xml.XmlReader.Create(dataSetStream));
                // The default namespace is read from the root's xmlns attribute. A root without
                // one leaves ns null, and the Regex calls below then throw ArgumentNullException.
                string ns = data.Attributes().Where(attribute => attribute.Name.LocalName == "xmlns").Select(attribute => attribute.Value).FirstOrDefault();
                // Only a namespace containing a run of four digits is accepted. Otherwise the
                // method returns null without deserializing.
                string year = Regex.IsMatch(ns, @"\d{4}") ? Regex.Match(ns, @"\d{4}").Value : string.Empty;

                if (!(string.IsNullOrEmpty(year)))
                {
                    // The serializer is built with the document's own namespace as its default
                    // namespace, so elements in that namespace map onto SharedDataSet. The loaded
                    // element is turned back into text for Deserialize.
                    XmlSerializer _xmlSerializer = new XmlSerializer(typeof(SharedDataSet), ns);
                    using (var stringReader = new StringReader(data.ToString()))
                    {
                        return (SharedDataSet)_xmlSerializer.Deserialize(stringReader);
                    }
                }
            }
            return null;
        }

        
        /// <summary>
        /// Gets the shared data source definition.
        /// </summary>
        /// <param name="dataSourceDef">The data source def.</param>
        /// <returns></returns>
        internal static BoldReports.RDL.DOM.Server.DataSourceDefinition GetSharedDataSourceDefinition(BoldReports.RDL.ServerProcessor.DataSourceDefinition dataSourceDef)
        {
            // Each field is assigned one by one from the processor-side definition into a new
            // DOM-side definition. CredentialRetrieval is passed by its ToString name through
            // ServerUtility.GetCredential, because the two types differ. A null argument throws
            // NullReferenceException.
            return new BoldReports.RDL.DOM.Server.DataSourceDefinition()
            {
                ConnectString = dataSourceDef.ConnectString,
                CredentialRetrieval = ServerUtility.GetCredential(dataSourceDef.CredentialRetrieval.ToString()),
                Enabled = dataSourceDef.Enabled,
                EnabledSpecified = dataSourceDef.EnabledSpecified,
                Extension = dataSourceDef.Extension,
                Guid = dataSourceDef.Guid,
                ImpersonateUser = dataSourceDef.ImpersonateUser,
                ImpersonateUserSpecified = dataSourceDef.ImpersonateUserSpecified,
                Name = dataSourceDef.Name,
                OriginalConnectStringExpressionBased = dataSourceDef.OriginalConnectStringExpressionBased,
                Password = dataSourceDef.Password,
                Prompt = dataSourceDef.Prompt,
                UseOriginalConnectString = dataSourceDef.UseOriginalConnectString,
                UserName = dataSourceDef.UserName,
                WindowsCredentials = dataSourceDef.WindowsCredentials,
                CustomProperties = dataSourceDef.CustomProperties,
                EmbeddedData = dataSourceDef.EmbeddedData,
                SSHConnectionSettings = dataSourceDef.SSHConnectionSettings,
                SSLConnectionSettings = dataSourceDef.SSLConnectionSettings
            };
        }
        /// <summary>
        /// Gets the shared data source definition.
        /// </summary>
        /// <param name="dataSourceDef">The data source def.</param>
        /// <returns></returns>
        internal static BoldReports.RDL.DOM.Server.DataSourceDefinition GetSharedDataSourceDefinition(BoldReports.RDL.DOM.Server.DataSourceDefinition dataSourceDef)
        {
            // This overload makes a new definition of the same DOM type, field by field, with
            // CredentialRetrieval again converted through its string name.
            return new BoldReports.RDL.DOM.Server.DataSourceDefinition()
            {
                ConnectString = dataSourceDef.ConnectString,
                CredentialRetrieval = ServerUtility.GetCredential(dataSourceDef.CredentialRetrieval.ToString()),
                Enabled = dataSourceDef.Enabled,
                EnabledSpecified = dataSourceDef.EnabledSpecified,
                Extension = dataSourceDef.Extension,
                Guid = dataSourceDef.Guid,
                ImpersonateUser = dataSourceDef.ImpersonateUser,
                ImpersonateUserSpecified = dataSourceDef.ImpersonateUserSpecified,
                Name = dataSourceDef.Name,
                OriginalConnectStringExpressionBased = dataSourceDef.OriginalConnectStringExpressionBased,
                Password = dataSourceDef.Password,
                Prompt = dataSourceDef.Prompt,
                UseOriginalConnectString = dataSourceDef.UseOriginalConnectString,
                UserName = dataSourceDef.UserName,
                WindowsCredentials = dataSourceDef.WindowsCredentials,
                CustomProperties = dataSourceDef.CustomProperties,
                EmbeddedData = dataSourceDef.EmbeddedData,
                SSHConnectionSettings = dataSourceDef.SSHConnectionSettings,
                SSLConnectionSettings = dataSourceDef.SSLConnectionSettings
            };
        }
        /// <summary>
        /// To Update ReportException based on ecode and propertyname,invalidvalue,error message 
        /// </summary>
        /// <param name="commonProperties"></param>
        /// <param name="errorCode"></param>
        /// <param name="reportItem"></param>
        /// <param name="reportItemName"></param>
        /// <param name="propertyName"></param>
        /// <param name="invalidValue"></param>
        /// <param name="errorMessage"></param>
        /// <param name="stackTrace"></param>
        /// <param name="exception"></param>
        /// <param name="methodName"></param>
        /// <param name="className"></param>
        /// <returns></returns>
        internal static ReportException UpdateException(CommonProperties commonProperties, string errorCode, string reportItem = null, string reportItemName = null, string propertyName = null, string invalidValue = null, string errorMessage = null, string stackTrace = "", Exception exception = null, string methodName = null, string className = null)
        {
            // The message and base detail come from the resource entry for errorCode, filled with
            // the item, name, property and value arguments. The error is logged before the
            // exception is built, so listeners see it even if the caller never throws the result.
            var error = ResourceProvider.GetErrorInformation(errorCode, reportItem, reportItemName, propertyName, invalidValue, errorMessage);
            LogError(commonProperties, errorCode, error.Message, exception, errorMessage + stackTrace, methodName, className);
            // With a stack trace, the detail gains errorMessage, a new line, and then either the
            // trace or the exception message, depending on this thread's ShowDetailedLog. Without
            // ShowDetailedLog, a non-empty stackTrace needs a non-null exception. With the default
            // empty trace, only errorMessage is appended.
            if (!string.IsNullOrEmpty(stackTrace))
                error.Detail = error.Detail + errorMessage + Environment.NewLine + (ReportUtil.ShowDetailedLog ? stackTrace : exception.Message);
            else
                error.Detail += errorMessage;


            // The exception is returned, not thrown, and callers such as IsNegativeSize throw it.
            // Storing the code and detail in Data lets GetErrorInformation rebuild them from the
            // exception later.
            return new ReportException(error.Message)
            {
                ErrorInformation = error,
                Data = { { error.Code, error.Detail } }
            };
        }

        /// <summary>
        /// To Get Compiler Error Code Based on Error Code
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        internal static string GetCompilerErrorCode(string errorCode)
        {
            // Four compiler diagnostic codes map to report error codes. Any other code returns
            // null, so callers must handle an unmapped code.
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
        /// Validate the href value and do the required process.
        /// </summary>
        /// <param name="hyperLink"></param>
        /// <param name="hyperlinkPolicy"></param>
        /// <returns></returns>
        internal static string HyperLinkSchemesSanitaization(string hyperLink, HyperlinkPolicy hyperlinkPolicy)
        {
            Uri uri;

            // Validate and create a Uri object
            if (!Uri.TryCreate(hyperLink, UriKind.Absolute, out uri))
            {
                return null;
            }

            // Get the scheme from the Uri object
            string scheme = uri.Scheme.ToLower();

            switch (hyperlinkPolicy.Mode)
            {
                case HyperlinkMode.BlockedSchemes:
                    // In blocked mode, a missing list blocks nothing. In allowed mode below, a
                    // missing list allows nothing.
                    if (hyperlinkPolicy.BlockedSchemes?.Contains(scheme) ?? false)
                    {
                        return null;
                    }
                    else
                    {
                        return hyperLink;
                    }
                case HyperlinkMode.AllowedSchemes:
                    if (hyperlinkPolicy.AllowedSchemes?.Contains(scheme) ?? false)
                    {
                        return hyperLink;
                    }
                    else
                    {
                        return null;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Removing the charactor in textbox content that matches the specified prefixes.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="contentSanitizedPrefixes"></param>
        /// <returns></returns>
        internal static string TextboxContentSanitaization(string content, List<string> contentSanitizedPrefixes)
        {
            // The prefix test is ordinal. When any prefix matches, exactly one leading character
            // is removed, whatever the prefix's length. With prefixes ["="], "=SUM(A1)" becomes
            // "SUM(A1)"; with "@@", "@@x" becomes "@x".
            if (contentSanitizedPrefixes != null && contentSanitizedPrefixes.Any(prefix => content.StartsWith(prefix, StringComparison.Ordinal)))
            {
                content = content.Substring(1);
            }
            return content;
        }

        /// <summary>
        /// To get the border style
        /// </summary>
        /// <param name="borderStyle"></param>
        /// <returns></returns>
        internal static BorderStyles GetBorderStyles(string borderStyle)
        {
            // Only all-lowercase or Pascal-case names are recognized. "SOLID", an unknown style,
            // or null all fall to BorderStyles.Default.
            switch (borderStyle)
            {
                case "none":
                case "None":
                    return BorderStyles.None;
                case "solid":
                case "Solid":
                    return BorderStyles.Solid;
                case "double":
                case "Double":
                    return BorderStyles.Double;
                case "dotted":
                case "Dotted":
                    return BorderStyles.Dotted;
                case "dashed":
                case "Dashed":
                    return BorderStyles.Dashed;
                case "dashdotdot":
                case "DashDotDot":
                    return BorderStyles.DashDotDot;
                case "dashdot":
                case "DashDot":
                    return BorderStyles.DashDot;
                default:
                    return BorderStyles.Default;
            }
        }
       
        /// <summary>
        /// To Validate the Boder Thickness
        /// </summary>
        /// <param name="commonProperties"></param>
        /// <param name="name"></param>
        /// <param name="thickness"></param>
        /// <param name="sideBorder"></param>
        internal static void IsNegativeSize(CommonProperties commonProperties, string name, double thickness, string sideBorder)
        {
            // Zero is allowed and only negative thickness fails. The error reports the item as a
            // text box and names the property as "BorderWidth" followed by the side suffix, such
            // as "BorderWidthLeft".
            if (thickness < 0)
            {
                throw ReportUtil.UpdateException(commonProperties, "RE0166", "text box", name, "BorderWidth" + sideBorder, null, null, "");
            }

        }
      
        /// <summary>
        /// To validate whether the model is Data Region Model or not
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        internal static bool IsDataRegionModel(IReportItemModeler model)
        {
            // Anything that is not a line, image, text box or rectangle counts as a data region. A
            // custom report item counts only when it carries CustomData.
            return (model.ModelType != ModelType.LineModel && model.ModelType != ModelType.ImageModel &&
              model.ModelType != ModelType.TextBoxModel && model.ModelType != ModelType.RectangleModel && (model.ModelType != ModelType.CustomReportItemModel || ((model as CustomReportItemModel).CustomData != null)));
        }
        /// <summary>
        /// To set Round Value base on parameter value
        /// </summary>
        /// <param name="roundLayoutMeasures"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static double GetRoundValue(bool roundLayoutMeasures, double value, int digits = 0)
        {
            // With layout rounding on, digits applies directly, so the default 0 gives whole
            // numbers. Otherwise the value is rounded to digits, or to 5 places when digits is 0:
            // 12.3456789 becomes 12, 12.34568, or 12.35 with digits 2. Math.Round rounds midpoints
            // to even, so 2.5 becomes 2.
            if (roundLayoutMeasures)
                value = Math.Round(value, digits);
            else
            {
                if (digits > 0)
                    value = Math.Round(value, digits);
                else
                    value = Math.Round(value, 5);
            }
            return value;
        }

        /// <summary>
        /// To write the content to file
        /// </summary>
        /// <param name="commonProperties"></param>
        /// <param name="filePath"></param>
        /// <param name="content"></param>
        internal static void WriteFileText(CommonProperties commonProperties, string filePath, string content)
        {
            try
            {
                // Any existing file is deleted before a new one is created in its place.
                if (File.Exists(filePath))
                    File.Delete(filePath);

                using (FileStream fileStream = new FileStream(filePath, FileMode.Create))
                {
                    // Encoding.UTF8 writes a byte order mark at the start of the file.
                    using (StreamWriter streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                    {
                        streamWriter.Write(content);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged through LogUnknownException and not rethrown, so the caller
                // cannot tell from the return whether the file was written.
                LogUnknownException(commonProperties, ex.Message, "Utils", ex, "WriteFileText", "ReportViewerCacheHelper");
            }
        }

        /// <summary>
        /// To create the directory when it does not exist
        /// </summary>
        /// <param name="tempDir"></param>
        internal static void CreateDirectory(CommonProperties commonProperties, string tempDir)
        {
            // Nothing happens when the directory already exists. Creation failures are logged and
            // swallowed, so callers should not assume the directory exists afterwards.
            if (!Directory.Exists(tempDir))
            {
                try
                {
                    Directory.CreateDirectory(tempDir);
                }
                catch (Exception ex)
                {
                    LogUnknownException(commonProperties, ex.Message, "Utils", ex, "CreateDirectory", "ReportViewerCacheHelper");
                }
            }
        }
        /// <summary>
        /// To Grant Access for the given Directory
        /// </summary>
        /// <param name="fullPath"></param>
        private static void GrantAccess(string fullPath)
        {
            DirectoryInfo dInfo = new DirectoryInfo(fullPath);
        }

        /// <summary>
        /// Get image data after rotating the image based on the specified angle.
        /// </summary>
        /// <param name="imagedata">The image data.</param>
        /// <param name="angle">The rotate angle value.</param>
        /// <returns></returns>
        internal static object GetRotateImage(object imagedata, int angle)
        {
            // Only raw byte arrays with a positive angle are rotated; any other input is returned
            // as given. An angle other than 90, 180 or 270, such as 45, applies no rotation but
            // still re-encodes the bytes.
            if (imagedata is byte[] bytes && angle > 0)
            {
                System.Drawing.RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
                // The GDI+ Rotate90, Rotate180 and Rotate270 values rotate clockwise.
                // GetImageRotateAngle supplies only 0, 90, 180 or 270.
                if (angle == 90)
                    rotateFlipType = RotateFlipType.Rotate90FlipNone;
                else if (angle == 180)
                    rotateFlipType = RotateFlipType.Rotate180FlipNone;
                else if (angle == 270)
                    rotateFlipType = RotateFlipType.Rotate270FlipNone;

                var imageConverter = new ImageConverter();
                using (System.Drawing.Image image = (Bitmap)imageConverter.ConvertFrom(bytes))
                {
                    image.RotateFlip(rotateFlipType);
                    return (byte[])imageConverter.ConvertTo(image, typeof(byte[]));
                }
            }
            return imagedata;
        }

        /// <summary>
        /// To get rotate angle based on the rotate value in image.
        /// </summary>
        /// <param name="angle">The rotate value angle.</param>
        /// <returns></returns>
        internal static int GetImageRotateAngle(string angle)
        {
            if (!string.IsNullOrEmpty(angle))
            {
                int intAngle = 0;
                // Non-numeric, decimal or negative input such as "90.0" or "-90" leaves or yields
                // a value outside the allowed set. The result is then 0, meaning no rotation.
                int.TryParse(angle, out intAngle);

                if (intAngle is 90 or 180 or 270)
                {
                    return intAngle;
                }
            }
            return 0;
        }

        /// <summary>
        /// Resizes the image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="newWidth">The width of the new image.</param>
        /// <param name="newHeight">The height of the new image.</param>
        /// <returns></returns>
        internal static System.Drawing.Image ResizeImage(System.Drawing.Image image, float newWidth, float newHeight)
        {
            // The stream is deliberately not disposed: an Image created by Image.FromStream needs
            // its stream to stay open for as long as the image is used.
            MemoryStream stream = new MemoryStream();
            // The float sizes are truncated to whole pixels for the bitmap, while DrawImage still
            // uses the exact floats. A size below 1 makes the Bitmap constructor throw.
            using (Bitmap originalPicture = new Bitmap((int)newWidth, (int)newHeight))
            {
                using (Graphics graphic = Graphics.FromImage(originalPicture))
                {
                    graphic.DrawImage(image, 0, 0, newWidth, newHeight);
                }
                System.Drawing.Image returnImage;
                // The picture is saved as BMP and reloaded, so the returned image no longer
                // depends on the disposed working bitmap. The caller owns the result and must
                // dispose it.
                originalPicture.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                stream.Position = 0;
                returnImage = System.Drawing.Image.FromStream(stream);
                return returnImage;
            }
        }
    }

}
