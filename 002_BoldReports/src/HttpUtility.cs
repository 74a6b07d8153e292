/*
 * Encodes text for HTML content and attribute values, and adds reflection and date helpers as
 * extension methods on System.Type and DateTime. HtmlAttributeEncode uses
 * IndexOfHtmlAttributeEncodingChars to find each quote, apostrophe, less-than or ampersand, copies
 * the plain run before it and writes the matching entity instead. The Type helpers all go through
 * Utils.GetTypeInfo.
 */
using global::System;
using global::System.Globalization;
using global::System.Reflection;
using global::System.Text;
using System.Linq;

namespace BoldReports
{
	/// <summary>
	/// Provides methods for encoding, decoding URLs when processing Web requests.
	/// </summary>
	internal static class HttpUtility
	{
		internal static string HtmlEncode(string value)
		{
			 // This delegates to System.Net.WebUtility, which also encodes characters that
			 // HtmlAttributeEncode leaves as they are, such as '>'.
			 return System.Net.WebUtility.HtmlEncode(value);
		}

		internal static string HtmlAttributeEncode(string value)
		{
			StringBuilder b = new StringBuilder();
			int index = IndexOfHtmlAttributeEncodingChars(value, 0);
			if (index == -1)
			{
				b.Append(value);
			}
			else
			{
				int length = value.Length;
				int startPos = 0;
				do
				{
					// For "a<b", "a" is appended, then "&lt;". The scan resumes at index 2, finds
					// nothing, the loop ends and "b" is appended, giving "a&lt;b".
					if (index > startPos) b.Append(value, startPos, index - startPos);
					switch (value[index])
					{
						case '"':
							b.Append("&quot;");
							break;
						case '&':
							b.Append("&amp;");
							break;
						case '\'':
							b.Append("&#39;");
							break;
						case '<':
							b.Append("&lt;");
							break;
					}
					startPos = index + 1;
					// This returns early when the special character was the last one. For example,
					// "x&" yields "x&amp;" without a further scan.
					if (startPos >= length) return b.ToString();
					index = IndexOfHtmlAttributeEncodingChars(value, startPos);
				} while (index != -1);
				b.Append(value, startPos, length - startPos);
			}

			return b.ToString();
		}

		static int IndexOfHtmlAttributeEncodingChars(string s, int startPos)
		{
			char[] chArray = s.ToCharArray();
			for (int i = startPos; i < chArray.Length; i++)
			{
				switch (chArray[i])
				{
					case '\'':
					case '"':
					case '<':
					case '&':
						return i;
				}
			}
			return -1;
		}
		internal static MethodInfo GetMethod(this System.Type type, string method)
		{
			// GetDeclaredMethod looks only at methods declared on this type, not inherited ones,
			// and throws if several overloads share the name.
			return Utils.GetTypeInfo(type).GetDeclaredMethod(method);
		}

		internal static System.Type GetInterface(this System.Type type, string value)
		{
			// Matches on the simple Name only and returns the first implemented interface with
			// that name, or null when none matches.
			return Utils.GetTypeInfo(type).ImplementedInterfaces.FirstOrDefault(t => t.Name == value);
		}

		internal static object[] GetCustomAttributes(this System.Type type, bool inherit)
		{
			return Utils.GetTypeInfo(type).GetCustomAttributes(inherit).Cast<object>().ToArray();
		}

		internal static string ToShortDateString(this DateTime date)
		{
			// Format "d" is the short date pattern of the current culture.
			return date.ToString("d", DateTimeFormatInfo.CurrentInfo);
		}


		internal static bool IsAssignableFrom(this System.Type type, System.Type fromType)
		{
			return Utils.GetTypeInfo(type).IsAssignableFrom(Utils.GetTypeInfo(fromType));
		}
	}
}
