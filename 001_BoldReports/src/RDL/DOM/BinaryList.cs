/*
 * A list of keys kept in sorted order by its users: they look a key up with BinarySearch and, when
 * it is missing, insert it at the complement of the result, so the list stays ordered by the keys'
 * own comparison and each search takes logarithmic time.
 */
using System;
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A sorted list of comparable keys searched by binary search.
    /// </summary>
    internal class BinaryList : List<IComparable>
    {
    }
}
