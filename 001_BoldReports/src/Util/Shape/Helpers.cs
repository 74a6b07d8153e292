/*
 * Array slicing helpers for shape drawing. Split copies the half-open range from start up to end
 * into a new array, and SplitReverse copies the same range in reverse order.
 */
using System.Runtime.Serialization;


namespace BoldReports.Util.Shape
{
    [DataContract]
    internal static class Helpers
    {
        public static T[] Split<T>(this T[] source, int start, int end)
        {
            if (end < 0)
            {
                // A negative end counts back from the length: with five items and start 1, an end
                // of -1 becomes 4, so three items are copied, at indexes 1, 2 and 3.
                end = source.Length + end;
            }
            int len = end - start;
            T[] res = new T[len];
            for (int i = 0; i < len; i++)
            {
                res[i] = source[i + start];
            }
            return res;
        }

        public static T[] SplitReverse<T>(this T[] source, int start, int end)
        {
            if (end < 0)
            {
                end = source.Length + end;
            }
            int len = end - start;
            T[] res = new T[len];
            int k = 0;
            for (int i = len-1; i >= 0; i--)
            {
                res[k] = source[i + start];
                k++;
            }
            return res;
        }
    }
}
