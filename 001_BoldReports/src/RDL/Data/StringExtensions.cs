/*
 * Adds a substring test to strings that takes a StringComparison mode.
 */
using System;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    public static class StringExtensions
    {
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // A null source gives false instead of throwing; an empty toCheck gives true, because
            // IndexOf finds it at 0.
            if (source == null)
            {
                return false;
            }
            return source.IndexOf(toCheck, comp) >= 0;
        }
    }
}
