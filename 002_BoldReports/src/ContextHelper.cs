using System.Collections.Generic;
using Microsoft.AspNetCore.Http;

namespace BoldReports
{
    /// <summary>
    /// Holds the per-request items and headers the controls register their scripts in.
    /// </summary>
    public class ContextHelper
    {
        /// <summary>
        /// Gets or sets the items of the request; the registered control scripts are kept here.
        /// </summary>
        public IDictionary<object, object> Items { get; set; }

        /// <summary>
        /// Gets or sets the headers of the request.
        /// </summary>
        public IHeaderDictionary Headers { get; set; }
    }
}
