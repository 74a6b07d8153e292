/*
 * Holds one sort key, a property name paired with an ascending or descending direction, as a
 * mutable value type whose two fields are read and written through its properties. Equality
 * compares both fields, and the == and != operators route through Equals.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;

namespace BoldReports.Linq
{
    /// <summary>
    /// Provides the direction and property name to sort an IEnumerable source with the methods in the OrderByClauseHelper class.
    /// </summary>                            
    public struct SortDescription
    {
        /// <summary>
        /// A default instance has a null property name and Ascending, the enum's zero value.
        /// </summary>
        private ListSortDirection direction;
        private string propertyName;

        public SortDescription(string propertyName, ListSortDirection direction)
        {
            this.direction = direction;
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Each operator boxes its arguments by calling the object overload of Equals.
        /// </summary>
        public static bool operator !=(SortDescription sd1, SortDescription sd2)
        {
            return !sd1.Equals(sd2);
        }

        public static bool operator ==(SortDescription sd1, SortDescription sd2)
        {
            return sd1.Equals(sd2);
        }

        public ListSortDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                direction = value;
            }
        }

        public string PropertyName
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

        public override bool Equals(object obj)
        {
            // A null argument or an object of any other type returns false.
            if (!(obj is SortDescription))
                return false;
            SortDescription other = (SortDescription)obj;
            // String == is ordinal and case-sensitive, so "Name" and "name" differ, while two null
            // names are equal.
            return other.propertyName == propertyName && other.direction == direction;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
