/*
 * Defines one attribute row as a list of key/text pairs. Each DBFFieldValues holds a column name
 * and the value as a string, and DBFValues collects them for one shape record. The converter
 * copies each Key and Value into that feature's GeoJSON properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace BoldReports.Util.Shape
{
    /// <summary>
    /// ShapeFieldValue Definition
    /// </summary>
    [DataContract]
    internal class DBFFieldValues
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object"/> class => Default Construction
        /// </summary>
        public DBFFieldValues()
        { }

        #endregion

        #region public properties

        /// <summary>
        /// Column, key or property name; it becomes a properties key, so a repeated key in one row
        /// makes the converter's Dictionary.Add throw.
        /// </summary>
        [DataMember]
        public string Key { get; set; }

        /// <summary>
        /// Stored as text, since the engine calls ToString on each source value.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        #endregion
    }

    /// <summary>
    /// DBFValues valuelist collection class
    /// </summary>
    [DataContract]
    internal class DBFValues : List<DBFFieldValues>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Object"/> class => Default Constructor
        /// </summary>
        public DBFValues()
        { }

        #endregion
    }
}
