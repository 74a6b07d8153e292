/*
 * Holds the global values a report expression can read, such as execution time, page numbers and
 * totals, report name and folder, server URL and render format. Values are assigned only inside
 * the assembly and can be read either as typed properties or through a string indexer. Every
 * property is marked for JSON serialization.
 */
namespace BoldReports.Processing.ObjectModels
{
    #region Namespaces 

    using System;
    using Newtonsoft.Json;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    public class Globals
    {
        #region Constructor

        /// <summary>
        /// Starts with an empty ReportRenderFormat, so RenderFormat is an object rather than null
        /// right after construction.
        /// </summary>
        [JsonConstructor]
        internal Globals()
        {
            RenderFormat = new ReportRenderFormat();
        }

        #endregion

        #region Public Indexer Method

        /// <summary>
        /// Matches the key after lowering it, so "PageNumber" and "pagenumber" both return
        /// PageNumber. Integer and date values come back boxed as object, and a null or unknown key
        /// returns null instead of throwing.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (key == null)
                    return null;

                switch (key.ToLower())
                {
                    case "executiontime":
                        return ExecutionTime;
                    case "overallpagenumber":
                        return OverallPageNumber;
                    case "overalltotalpages":
                        return OverallTotalPages;
                    case "pagename":
                        return PageName;
                    case "pagenumber":
                        return PageNumber;
                    case "reportfolder":
                        return ReportFolder;
                    case "reportname":
                        return ReportName;
                    case "reportserverurl":
                        return ReportServerUrl;
                    case "totalpages":
                        return TotalPages;
                    case "renderformat":
                        return RenderFormat;
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region Properties

        [JsonProperty]
        public DateTime ExecutionTime { get; internal set; }

        [JsonProperty]
        public int OverallPageNumber { get; internal set; }

        [JsonProperty]
        public int OverallTotalPages { get; internal set; }

        [JsonProperty]
        public string PageName { get; internal set; }

        [JsonProperty]
        public int PageNumber { get; internal set; }

        [JsonProperty]
        public string ReportFolder { get; internal set; }

        [JsonProperty]
        public string ReportName { get; internal set; }

        [JsonProperty]
        [SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
        public string ReportServerUrl { get; internal set; }

        [JsonProperty]
        public int TotalPages { get; internal set; }

        [JsonProperty]
        public ReportRenderFormat RenderFormat { get; internal set; }

        #endregion
    }
}
