/*
 * Extension forms of the ReportUtil value helpers, so a reader can write
 * serializer.ReadValueElementValue().GetBoolean() and a writer this.Operator.GetString(), and the
 * Clone of the object model's lists. A list clone is a new list holding a copy of each item: an
 * item's own Clone method is used where it has one, and other items are copied member by member.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Value conversion and list copy helpers of the RDL object model.
    /// </summary>
    internal static class ReportDOMExtensions
    {
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Returns true when the text is "true" in any letter case.
        /// </summary>
        internal static bool GetBoolean(this string value)
        {
            return ReportUtil.GetBoolean(value);
        }

        /// <summary>
        /// Returns the integer the text holds, or 0 when it holds none.
        /// </summary>
        internal static int GetInt(this string value)
        {
            return ReportUtil.GetInt(value);
        }

        /// <summary>
        /// Returns the text written for a value: bools in lower case, numbers in the invariant culture.
        /// </summary>
        internal static string GetString(this object value)
        {
            return ReportUtil.GetString(value);
        }

        /// <summary>
        /// Returns "True" or "False" for a Boolean value or its text, and any other text unchanged.
        /// </summary>
        internal static string GetBoolString(this object value)
        {
            return ReportUtil.GetBoolString(value);
        }

        /// <summary>
        /// Returns a new list holding a copy of each item, in the same order.
        /// </summary>
        internal static List<T> Clone<T>(this List<T> list)
        {
            List<T> clone = new List<T>();
            if (list != null)
            {
                foreach (T item in list)
                {
                    clone.Add(CloneItem(item));
                }
            }
            return clone;
        }

        private static T CloneItem<T>(T item)
        {
            if (item == null || item is ValueType || item is string)
                return item;
            if (item is IReportClone)
                return (T)(item as IReportClone).Clone();
            MethodInfo cloneMethod = item.GetType().GetMethod("Clone", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            if (cloneMethod != null)
                return (T)cloneMethod.Invoke(item, null);
            return (T)memberwiseClone.Invoke(item, null);
        }
    }
}
