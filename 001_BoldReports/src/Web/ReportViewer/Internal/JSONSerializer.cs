/*
 * Static JSON helpers: two Serialize overloads, and deserializers that turn request strings into
 * report model types. The two-argument Serialize uses Newtonsoft.Json only when asked by name and
 * JavaScriptSerializer otherwise; the one-argument overload always uses Newtonsoft and omits
 * nulls. The typed Get methods return null for null or empty input and size MaxJsonLength from the
 * input itself. Deserialize and GetDictionary skip the empty check and allow int.MaxValue
 * characters.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using BoldReports.ItemModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace BoldReports.Web.ReportViewer.Internal
{
    [JsonObject]
    internal class JSONSerializer
    {
        #region Methods
        /// <summary>
        /// Only the exact string "NewtonsoftJSONSerializer" selects Newtonsoft, with null
        /// properties kept; null or any other value, as ExportComponentConverter passes, gives
        /// JavaScriptSerializer output with no practical length limit.
        /// </summary>
        internal static string Serialize(object value,string serializerType)
        {
             if(serializerType=="NewtonsoftJSONSerializer")
                return Newtonsoft.Json.JsonConvert.SerializeObject(value, new Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver() });
            else
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = int.MaxValue;

                return js.Serialize(value);
            }
        }
        /// <summary>
        /// Unlike the two-argument overload, this always uses Newtonsoft and leaves out properties
        /// whose value is null.
        /// </summary>
        internal static string Serialize(object value)
        {   
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        internal static List<ReportParameterExpVal> GetReportParameterExpVal(string jsonString)
        {
            // MaxJsonLength is set from the input length plus 3, so a 100-character string gets a
            // limit of 103; the limit is always above the input length, so the length check does
            // not reject it.
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<List<ReportParameterExpVal>>(jsonString);
            }
            else
                return null;
        }

        internal static List<DataSource> GetDataSource(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<List<DataSource>>(jsonString);
            }
            else
                return null;
        }

        internal static List<ReportParameter> GetReportParameter(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<List<ReportParameter>>(jsonString);
            }
            else
                return null;
        }

        internal static DrillDownClientModel GetDrillDownClientModel(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<DrillDownClientModel>(jsonString);
            }
            else
                return null;
        }

        internal static SortingModel GetSortingModel(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<SortingModel>(jsonString);
            }
            else
                return null;
        }
        internal static LocaleSettings GetLocaleSettings(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<LocaleSettings>(jsonString);
            }
            else
                return null;
        }

        internal static PageSetup GetpageSetup(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<PageSetup>(jsonString);
            }
            else
                return null;
        }

        internal static UpdateParameter GetUpdateParameter(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<UpdateParameter>(jsonString);
            }
            else
                return null;
        }

        internal static IList<object> GetJsonList(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                // DeserializeObject returns object[] for a JSON array, which the cast accepts; a
                // root object or scalar gives null instead of throwing.
                return js.DeserializeObject(jsonString) as IList<object>;
            }
            else
                return null;
        }

        /// <summary>
        /// Unlike the typed Get methods, this has no null or empty check; the limit is int.MaxValue
        /// for large payloads such as the image map read back from the export hosts.
        /// </summary>
        internal static T Deserialize<T>(string jsonString)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;
            return js.Deserialize<T>(jsonString);
        }

        internal static List<int> GetJsonListInt(string jsonString)
        {
            if (!string.IsNullOrEmpty(jsonString))
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                js.MaxJsonLength = jsonString.Length + 3;
                return js.Deserialize<List<int>>(jsonString);
            }
            else
                return null;
        }

        internal static Dictionary<string, object> GetDictionary(string jsonString)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;           
            // A root that is not a JSON object makes the as cast give null.
            return js.DeserializeObject(jsonString)as Dictionary<string, object>;
        }
        #endregion
    }
}
