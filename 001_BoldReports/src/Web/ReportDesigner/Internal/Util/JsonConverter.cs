namespace BoldReports.Web.ReportDesigner.Internal.Util
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Web;
    using System.Web.Script.Serialization;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.Data;
    using BoldReports.Utilities;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;
    using CustomReportItem = BoldReports.RDL.DOM.CustomReportItem;
    using DataRow = System.Data.DataRow;

    #pragma warning disable SA1650
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1650:ElementDocumentationMustBeSpelledCorrectly", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Reviewed.")]
    internal static class JsonConverter
    {
        internal static string SerializeObject(object value)
        {
            var setting = new JsonSerializerSettings();
            setting.ContractResolver = new DefaultContractResolver();
            return JsonConvert.SerializeObject(value, setting);
        }

        internal static string RDLTypeSerializeObject(object value)
        {
            var js = new JavaScriptSerializer(new RDLTypeResolver());
            js.MaxJsonLength = int.MaxValue;
            js.RecursionLimit = int.MaxValue;
            return js.Serialize(value);
        }

        public static T Deserialize<T>(this string jsonstr)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            js.MaxJsonLength = int.MaxValue;
            js.RecursionLimit = int.MaxValue;
            return js.Deserialize<T>(jsonstr);
        }

        /// <summary>
        /// Reads the "__type" JSON of the report object model. Newtonsoft.Json reads it, as "$type" through
        /// <see cref="ReportUtil.GetJSONWithAssembly"/>: Mono's JavaScriptSerializer finds no constructor of
        /// a list class such as DataSources and cannot fill one.
        /// </summary>
        internal static T RDLTypeDeSerializeObject<T>(string jsonData)
        {
            var setting = new JsonSerializerSettings();
            setting.TypeNameHandling = TypeNameHandling.Objects;
            setting.MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead;
            setting.SerializationBinder = new RDLTypeBinder();
            return JsonConvert.DeserializeObject<T>(ReportUtil.GetJSONWithAssembly(jsonData), setting);
        }

        public static CustomReportItem DeSerializeCustomReportItem(this string jsonData)
        {
            return RDLTypeDeSerializeObject<CustomReportItem>(jsonData);
        }

        public static DataSource DeSerializeDataSourceDOM(string jsonData)
        {
            return RDLTypeDeSerializeObject<DataSource>(jsonData);
        }

        public static MapPolygonLayer DeSerializePolygonLayerDOM(string jsonData)
        {
            return RDLTypeDeSerializeObject<MapPolygonLayer>(jsonData);
        }

        public static Dictionary<string, object> DeSerializeGeoJson(string jsonData)
        {
            var JsonDictionary = JsonConvert.DeserializeObject<Dictionary<string, Object>>(jsonData);
            var Dictionary = JsonDictionary.ToDictionary(x => x.Key, x => x.Value == null ? x.Value :
            x.Value.GetType() == typeof(string) || x.Value.GetType() == typeof(JValue) ? x.Value.ToString() :
            x.Value.GetType() == typeof(JObject) ? DeSerializeGeoJson(x.Value.ToString()) :
            x.Value.GetType() == typeof(JArray) ? JArrayConversion(x.Value).Values.ToArray() : x.Value);
            return Dictionary;
        }

        static Dictionary<string, object> JArrayConversion(object jValue)
        {
            var jArray = JArray.FromObject(jValue);
            var dictionary = new Dictionary<string, object>();
            for (int i = 0; i < jArray.Count; i++)
            {
                if (jArray[i].GetType() == typeof(JArray))
                {

                    dictionary.Add(i.ToString(), JArrayConversion(jArray[i]).Values.ToArray());
                }
                else if (jArray[i].GetType() == typeof(JObject))
                {
                    dictionary.Add(i.ToString(), DeSerializeGeoJson(jArray[i].ToString()));
                }
                else
                {
                    dictionary.Add(i.ToString(), jArray[i]);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// This method is used to convert into JSON from a datatable.
        /// </summary>
        /// <param name="table">DataTable object containing the data as DataTable</param>
        /// <returns>JSON string.</returns>
        public static string Serialize(this DataTable table)
        {
            System.Text.StringBuilder jsonString = new System.Text.StringBuilder();
            if (table.Rows.Count > 0)
            {
                jsonString.Append("[");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    jsonString.Append("{");
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        if (j < table.Columns.Count - 1)
                        {
                            jsonString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\",");
                        }
                        else if (j == table.Columns.Count - 1)
                        {
                            jsonString.Append("\"" + table.Columns[j].ColumnName.ToString() + "\":" + "\"" + table.Rows[i][j].ToString() + "\"");
                        }
                    }

                    if (i == table.Rows.Count - 1)
                    {
                        jsonString.Append("}");
                    }
                    else
                    {
                        jsonString.Append("},");
                    }
                }

                jsonString.Append("]");
            }

            return jsonString.ToString();
        }

        /// <summary>
        /// This method is used to convert into JSON from a list of report data.
        /// </summary>
        /// <param name="reportData">List containing the report data.</param>
        /// <returns>JSON string.</returns>
        public static string SerializeJSON(this List<ReportData> reportData)
        {
            List<Dictionary<string, object>> reportDataSet = new List<Dictionary<string, object>>();
            foreach (var datum in reportData)
            {
                reportDataSet.Add(datum.Data);
            }

            return JsonConverter.SerializeObject(reportDataSet);
        }


        /// <summary>
        /// This method is used to convert into JSON from a list of dictionaries.
        /// </summary>
        /// <param name="reportData">List containing the data as dictionaries.</param>
        /// <returns>JSON string.</returns>
        public static string SerializeJSON(this List<Dictionary<string, object>> reportData)
        {
            List<Dictionary<string, object>> reportDataSet = new List<Dictionary<string, object>>();
            foreach (var datum in reportData)
            {
                reportDataSet.Add(datum);
            }

            return JsonConverter.SerializeObject(reportDataSet);
        }

        /// <summary>
        /// This method is used to convert into JSON from a datatable.
        /// </summary>
        /// <param name="table">DataTable object containing the data as DataTable</param>
        /// <returns>JSON string.</returns>
        public static string SerializeJSON(this DataTable table)
        {
            var rows = new List<Dictionary<string, object>>();

            Dictionary<string, object> row;
            foreach (DataColumn column in table.Columns)
            {
                column.Caption = ReportUtil.EscapeSpecialChar(column.ColumnName);                
            }
            foreach (DataRow dr in table.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                    row.Add(col.Caption, IsUnsupportedType(col.DataType) ? Convert.ToString(dr[col]) : dr[col]);
                }

                rows.Add(row);
            }
            return JsonConverter.SerializeObject(rows);
        }

        /// <summary>
        ///  This method is used to convert the fields to supported type.
        /// </summary>
        /// <param name="fieldType">string containing values as unsupported type.</param>
        /// <returns>A value indicating whether the specified type is unsupported or not.</returns>
        private static bool IsUnsupportedType(Type fieldType)
        {
            var fieldTypename = fieldType.Name.ToLower();
            if (fieldTypename == "sqlgeography" || fieldTypename == "sqlgeometry")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Binds the "$type" names of the report object model to its types through <see cref="RDLTypeResolver"/>,
        /// with the assembly name (Mono's Type.GetType fails on a bare name when an assembly resolver is given).
        /// </summary>
        private class RDLTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                return new RDLTypeResolver().ResolveType(typeName + ", " + assemblyName);
            }
        }
    }
}
