/*
 * A single filter value: the element's text plus an optional DataType attribute, which
 * ReportEnumConverter converts to the DataTypes enum. Unlike the other readers it has no loop. It
 * reads the attribute and then the value from the element the serializer is on.
 */
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements FilterValue element of RDL.
    /// </summary>
    public class FilterValue
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FilterValue element of RDL.
        /// </summary>
        public FilterValue()
        {
        }
        /// <summary>
        /// Initializes a new instance of the FilterValue element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public FilterValue(ReportSerializer serializer)
        {
            // The attribute is read before the value, while the serializer is still on the
            // FilterValue start tag. If the attribute is absent, DataType keeps its default.
            if (serializer.HasAttribute("DataType"))
                this.DataType = ReportEnumConverter.GetDataTypes(serializer.GetAttribute("DataType"));
            this.Value = serializer.ReadValueElementValue();
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the FilterValue element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("FilterValue");
            // The attribute is omitted when DataType is zero, the enum's default, so a value
            // parsed without a DataType is written back without one.
            if (this.DataType!=0)
            serializer.WriteAttributeString("DataType", this.DataType.GetString());
            serializer.WriteValue(this.Value);
            serializer.WriteEndElement();
        }


        #region Properties

        /// <summary>
        /// Gets or sets the Value of the Filter.
        /// </summary>
        [XmlText()]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the DataType of the Filter.
        /// </summary>
        [XmlAttribute("DataType")]
        public DataTypes DataType { get; set; }
        #endregion
        #region Methods
        public object Clone()
        {
            FilterValue filterValue = new FilterValue();
            filterValue.DataType = this.DataType;
            filterValue.Value = this.Value;
            return filterValue;
        }
        #endregion
        #region To Support Silverlight confilict naming for ReportParameter

        /// <summary>
        /// Uses the same default-value test as WriteElement, so the attribute is left out on either
        /// serialization path.
        /// </summary>
        public bool ShouldSerializeDataType()
        {
            return DataType != default(DataTypes);
        }

        #endregion
    }
}
