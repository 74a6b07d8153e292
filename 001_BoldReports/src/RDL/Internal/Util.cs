/*
 * Small shared helpers. Extension methods turn doubles and ints into whole pixels and "px"
 * strings. Reflection wrappers read or write a public field or property by name and report whether
 * it exists. The file also holds a chart group node with its collection and three attribute types,
 * one of which carries a property name.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using BoldReports.RDL.ItemModel;
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using BoldReports.RDL.Data;

namespace BoldReports.RDL.Internal
{
    [JsonObject]
    internal static class PixelUtil
    {
        /// <summary>
        ///Returns an integer from a double value.
        /// </summary>
        public static int GetPixel(this double value)
        {
            // The cast truncates toward zero rather than rounding: 12.9 gives 12 and -3.7 gives
            // -3.
            int temp = (int)(value);
            return temp;
        }

        /// <summary>
        /// Returns a string from a double value.
        /// </summary>
        public static string GetPixelString(this double value)
        {
            // Uses the same truncation, so 12.9 gives "12px".
            return ((int)(value)).ToString() + "px";
        }

        /// <summary>
        /// Returns a string from a integer value.
        /// </summary>
        public static string GetIntPixelString(this int value)
        {
            return value.ToString() + "px";
        }
    }

    [JsonObject]
    internal class ReflectionHelper
    {
        public static object GetValue(Type type, string propertyName)
        {
            // The read passes a null target, so only a static property yields a value. GetProperty
            // without binding flags finds public members only, and a missing property gives null.
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            if (propertyInfo != null)
            {
                object objValue = propertyInfo.GetValue(null, null);
                return objValue;
            }
            return null;
        }

        /// <summary>
        /// The hasField flag tells a missing field apart from a field whose value is null, since
        /// both return null.
        /// </summary>
        public static object GetFieldValue(Type type, object obj, string fieldName, out bool hasField)
        {
            FieldInfo fieldInfo = type.GetField(fieldName);
            if (fieldInfo != null)
            {
                hasField = true;
                object objValue = fieldInfo.GetValue(obj);
                return objValue;
            }
            hasField = false;
            return null;
        }

        public static object GetPropertyValue(Type type, object obj, string propertyName, out bool hasField)
        {
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            if (propertyInfo != null)
            {
                hasField = true;
                object objValue = propertyInfo.GetValue(obj, null);
                return objValue;
            }
            hasField = false;
            return null;
        }

        /// <summary>
        /// Like SetPropertyValue below, this returns false without writing anything when the type
        /// has no public member of that name.
        /// </summary>
        public static bool SetFieldValue(Type type, object obj, string fieldName, object value)
        {
            FieldInfo fieldInfo = type.GetField(fieldName);
            if (fieldInfo != null)
            {
                fieldInfo.SetValue(obj, value);
                return true;
            }
            return false;
        }

        public static bool SetPropertyValue(Type type, object obj, string propertyName, object value)
        {
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(obj, value, null);
                return true;
            }
            return false;
        }
    }

    [JsonArray]
    internal class ChartGroupInfoCollection : List<ChartGroupInfo>
    {
        public ChartGroupInfoCollection()
            : base()
        {
        }
    }

    [JsonObject]
    internal class ChartGroupInfo : BaseGroupInfo, IReportClone
    {
        [JsonProperty]
        public ChartMemberExp ChartMember { get; set; }
        [JsonProperty]
        public ChartGroupInfoCollection Groups { get; set; }
        [JsonProperty]
        public ChartGroupInfoCollection CatagoryGroups { get; set; }
        [JsonProperty]
        public ChartGroupType GroupType { get; set; }

        /// <summary>
        /// Builds a new list from Groups alone on every read; CatagoryGroups is not included.
        /// Changing the returned list therefore does not change Groups.
        /// </summary>
        [JsonProperty]
        public override List<BaseGroupInfo> BasicGroups
        {
            get
            {
                List<BaseGroupInfo> groups = new List<BaseGroupInfo>();
                foreach (var tGroup in Groups)
                {
                    groups.Add(tGroup);
                }
                return groups;
            }
        }

        public ChartGroupInfo()
        {
            // Only Groups is created, and CatagoryGroups stays null until assigned.
            Groups = new ChartGroupInfoCollection();
        }

        /// <summary>
        /// Groups and CatagoryGroups are assigned by reference, so the clone and its source share
        /// the same collections, and adding a child through one shows up in the other.
        /// </summary>
        public object Clone()
        {
            ChartGroupInfo newChartGroup = new ChartGroupInfo();
            newChartGroup.ChartMember = ChartMember;
            newChartGroup.Type = Type;
            newChartGroup.GroupExpressions = GroupExpressions;
            newChartGroup.SortExpressions = SortExpressions;
            newChartGroup.Groups = this.Groups;
            newChartGroup.CatagoryGroups = this.CatagoryGroups;
            newChartGroup.GroupType = this.GroupType;
            return newChartGroup;
        }
    }
}

namespace BoldReports.RDL.Internal
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1813: Avoid unsealed attributes")]
    internal class CssPropertiesAttribute : Attribute
    {
        internal string PropertyName
        {
            get
            {
                return propertyName;
            }
            set
            {
                propertyName = value;
            }
        }

        /// <summary>
        /// Stays an empty string when the parameterless constructor is used.
        /// </summary>
        private string propertyName = string.Empty;

        internal CssPropertiesAttribute() { }

        internal CssPropertiesAttribute(string name)
        {
            propertyName = name;
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1813: Avoid unsealed attributes")]
    internal class HTMLNotInheritable : Attribute
    {
        /// <summary>
        /// Has no members, so applying it adds only a marker.
        /// </summary>
        internal HTMLNotInheritable()
        {

        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1813: Avoid unsealed attributes")]
    internal class CssPropertyInherited : Attribute
    {
        /// <summary>
        /// Has no members, so applying it adds only a marker.
        /// </summary>
        public CssPropertyInherited()
        {

        }
    }
}
