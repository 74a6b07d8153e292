/*
 * One field: a Name attribute, DataField and Value strings, and the designer-namespace TypeName
 * and UserDefined flag. The parser sets these from whatever it meets inside the element.
 * WriteElement always writes Name and writes each other part only when it carries a value, so a
 * part that is unset or false leaves no element. Clone copies the serialized properties into a new
 * Field, and the ShouldSerialize/Reset pair expose the UserDefined rule to serializers.
 */
using System.Collections.Generic;
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Field element of RDL.
    /// </summary>
    public class Field
    {
        #region ConstructField

        /// <summary>
        /// Initializes a new instance of the Field element of RDL.
        /// </summary>
        public Field()
        {
        }


        /// <summary>
        /// Initializes a new instance of the Field element of RDL
        /// </summary>
        /// <param name="serializer"></param>
        public Field(ReportSerializer serializer)
        {
            // The node under the serializer is examined before Read, so the Field start tag itself
            // is checked first and its Name attribute is taken from it.
            while (!serializer.IsEndElement("Field"))
            {
                if (!serializer.CanIgnore())
                {
                    // HasAttribute is tested before any element name, so a node with a Name
                    // attribute is never also read as a child value. The text of rd:UserDefined is
                    // converted to bool with GetBoolean.
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("DataField"))
                        this.DataField = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Value"))
                        this.Value =serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("rd:TypeName"))
                        this.TypeName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("rd:UserDefined"))
                        this.UserDefined = serializer.ReadValueElementValue().GetBoolean();
                }
                serializer.Read();
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the Field element to the output.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Field");
            serializer.WriteAttributeString("Name", this.Name);
            // Value is written before DataField, and each is skipped when null or empty.
            if (!string.IsNullOrEmpty(Value))
            serializer.WriteElementString("Value", this.Value);
            if (!string.IsNullOrEmpty(DataField))
            serializer.WriteElementString("DataField", this.DataField);
            if (!string.IsNullOrEmpty(TypeName))
                serializer.WriteElementString("rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.TypeName);
            // UserDefined is written only when true, so a false value, which is the default,
            // produces the same output as an absent element.
            if (this.UserDefined)
                serializer.WriteElementString("rd", "UserDefined", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.UserDefined.GetString());

            serializer.WriteEndElement();
        }

        #region Properties


        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the DataField.
        /// </summary>
        public string DataField { get; set; }

        internal List<string> DependentFields { get; set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the TypeName.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets the UserDefined.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public bool UserDefined { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Copies Name, TypeName, Value, DataField and UserDefined one by one. DependentFields is
        /// left unset on the copy.
        /// </summary>
        public object Clone()
        {
            Field field = new Field();
            field.Name = this.Name;
            field.TypeName = this.TypeName;
            field.Value = this.Value;
            field.DataField = this.DataField;
            field.UserDefined = this.UserDefined;
            return field;
        }
        #endregion

        #region To Support Silverlight confilict naming for ReportParameter
        /// <summary>
        /// Returns UserDefined itself, which matches WriteElement omitting the element when the
        /// flag is false.
        /// </summary>
        public bool ShouldSerializeUserDefined()
        {
            return UserDefined;
        }

        /// <summary>
        /// Restores false, the value for which nothing is serialized.
        /// </summary>
        public void ResetUserDefined()
        {
            UserDefined = false;
        }
        #endregion
    }
}
