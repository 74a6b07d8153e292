/*
 * The attribute table of a shape file: one DBFValues row per shape record, in record order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BoldReports.Util.Shape
{
    /// <summary>
    /// Attribute rows of a shape file.
    /// </summary>
    [DataContract]
    internal class ShapeFileDBFData
    {
        /// <summary>
        /// One row of field names and values per shape record.
        /// </summary>
        [DataMember]
        public List<DBFValues> DBFFields { get; set; }
    }
}
