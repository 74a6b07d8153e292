using System.Collections.Generic;

namespace BoldReports
{
    /// <summary>
    /// Represents a route value dictionary built from an object or a dictionary
    /// </summary>
    public class RouteValueDictionary : Microsoft.AspNetCore.Routing.RouteValueDictionary
    {
        public RouteValueDictionary(object attributes)
            : base(attributes)
        {
        }

        public RouteValueDictionary(IDictionary<string, object> dictionary)
            : base(dictionary)
        {
        }

        public RouteValueDictionary()
        {
        }
    }
}
