/*
 * Each collection's serializer constructor loops over nodes until its own end tag and hands every
 * matching child start element to that child type's serializer constructor. The child constructor
 * consumes nodes up to its own end tag, so the collection's next Read moves past the child. The
 * WriteElement methods mirror this: the collection writes its start tag, each child writes itself,
 * and the collection writes its end tag. The XmlSerializer attributes on the properties serve a
 * separate path, in which the XmlIgnore members are left out and the ShouldSerialize/Reset pair
 * decides whether UserDefined is emitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains the report parameters of a report.
    /// </summary>
    public class Parameters : List<Parameter>
    {
        #region Constructor

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and code that builds a report in
        /// memory uses this one too; the list starts empty.
        /// </summary>
        public Parameters()
            : base()
        {
        }

        #endregion//Constructor

        #region Internal Methods

        /// <summary>
        /// Reads the parameters element in an rdl report
        /// </summary>
        /// <param name="serializer"></param>
        public Parameters(ReportSerializer serializer)
        {
            // The loop stops when the reader sits on the closing Parameters tag, so the caller
            // resumes right after this element.
            while (!serializer.IsEndElement("Parameters"))
            {
                // Read comes before the check, so the first pass moves off the opening Parameters
                // tag itself and never treats it as a child.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("Parameter"))
                {
                    // The Parameter constructor leaves the reader on the closing Parameter tag,
                    // and the next Read at the top of this loop steps past it.
                    this.Add(new Parameter(serializer));
                }
            }
        }
        /// <summary>
        /// Writes the parameters to the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Parameters");
            foreach (Parameter parameter in this)
            {
                // Each parameter writes its own start and end tags, so the order of the list is
                // the order in the output.
                parameter.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion//Internal Methods
    }
    /// <summary>
    /// Represents a report parameter.
    /// </summary>
    public class Parameter
    {

        #region Constructors

        public Parameter()
        {
        }

        #endregion//Constructors

        #region Internal Methods

        /// <summary>
        /// Reads a Parameter object from the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        public Parameter(ReportSerializer serializer)
        {
            // Unlike the collection loops, this loop inspects the current node before reading. The
            // first pass therefore sees the opening Parameter tag, where the Name attribute lives.
            while (!serializer.IsEndElement("Parameter"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test comes first, so on a node that reports a Name attribute
                    // the element branches below are not tried.
                    if (serializer.HasAttribute("Name"))
                    {
                        this.Name = serializer.GetAttribute("Name");
                    }
                    else if (serializer.IsValueElement("Value"))
                    {
                        this.Value = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Omit"))
                    {
                        this.Omit = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("IsMultiValue"))
                    {
                        // The text is converted with ReportUtil.GetBoolean, so IsMultiValue holds
                        // a bool instead of the raw string.
                        this.IsMultiValue = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Label"))
                    {
                        this.Label = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Count"))
                    {
                        this.Count = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    }
                }
                // Read sits at the bottom and runs for every node, matched or not. Without it the
                // loop would stay on the same node forever.
                serializer.Read();
            }
        }
        /// <summary>
        /// Writes a Parameter object to the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Only Name, Value and Omit are written here. IsMultiValue, Count and Label are filled
            // by the reader but have no counterpart in this method.
            serializer.WriteStartElement("Parameter");
            serializer.WriteAttributeString("Name", this.Name);
            // IsNullOrEmpty treats null and "" alike. A parameter with Value "" and Omit null
            // writes only the Name attribute inside an empty Parameter element.
            if (!string.IsNullOrEmpty(this.Value))
            {
                serializer.WriteElementString("Value", this.Value);
            }
            if (!string.IsNullOrEmpty(this.Omit))
            {
                serializer.WriteElementString("Omit", this.Omit);
            }
            serializer.WriteEndElement();
        }

        #endregion//Internal Methods

        #region Properties

        /// <summary>
        /// Gets or Sets Name to the Parameter
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Value to the Parameter
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Omit value to the Parameter
        /// </summary>
        public string Omit { get; set; }

        /// <summary>
        /// Gets or Sets IsMultiValue to the Parameter
        /// </summary>
        [XmlIgnore]
        public bool IsMultiValue { get; set; }
        /// <summary>
        /// Gets or Sets Count to the Parameter
        /// </summary>
        [XmlIgnore]
        public int Count { get; set; }
        /// <summary>
        /// Gets or Sets Label to the Parameter
        /// </summary>
        [XmlIgnore]
        public string Label { get; set; }
        #endregion//Properties
    }
    /// <summary>
    /// List of parameter values for the report.
    /// </summary>
    public class ParameterValues : List<ParameterValue>
    {
        #region Constructor

        /// <summary>
        /// Clone uses this constructor to start an empty copy before adding the cloned items.
        /// </summary>
        public ParameterValues() : base()
        {
        }

        #endregion//Constructor

        #region Internal Methods

        /// <summary>
        /// Reads the parameter values of a report definition.
        /// </summary>
        /// <param name="serializer"></param>
        public ParameterValues(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ParameterValues"))
            {
                // As in Parameters, reading first moves off the opening ParameterValues tag before
                // any child check.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ParameterValue"))
                {
                    // ParameterValue also reads before checking, so it starts by moving off the
                    // ParameterValue start tag this line has just matched.
                    this.Add(new ParameterValue(serializer));
                }
            }
        }
        /// <summary>
        /// Writes the parameter values to the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ParameterValues");
            foreach (ParameterValue value in this)
            {
                value.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion//Internal Methods

        #region Clone

        /// <summary>
        /// The new list holds new ParameterValue objects, so adding to, removing from or editing
        /// the copy's items leaves this list untouched.
        /// </summary>
        public object Clone()
        {
            ParameterValues newValues = new ParameterValues();
            foreach (ParameterValue value in this)
            {
                // The as-cast always succeeds because ParameterValue.Clone always returns a
                // ParameterValue.
                newValues.Add(value.Clone() as ParameterValue);
            }
            return newValues;
        }
        #endregion//Clone
    }
    /// <summary>
    /// Represents the default value for a particular report parameter.
    /// </summary>
    public class ParameterValue
    {
        #region Constructors

        /// <summary>
        /// Clone creates its copy through this constructor and then assigns Label and Value.
        /// </summary>
        public ParameterValue()
        {
        }
        #endregion//Constructors

        #region Internal Methods

        /// <summary>
        /// Reads a ParameterValue object from the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        public ParameterValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ParameterValue"))
            {
                // Reading at the top of the loop skips the ParameterValue start tag, which carries
                // no attributes this reader needs.
                serializer.Read(); 
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Value"))
                    {
                        // When several Value elements appear, each one overwrites the last, so the
                        // final one wins.
                        Value = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Label"))
                    {
                        this.Label = serializer.ReadValueElementValue();
                    }
                }
            }
        }
        /// <summary>
        /// Writes a ParameterValue object to the given serializer.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ParameterValue");
            // Value is written unconditionally, while Label is written only when non-empty. A
            // value with Label "" therefore produces only a Value element.
            serializer.WriteElementString("Value", Value);
            if (!string.IsNullOrEmpty(Label))
            {
                serializer.WriteElementString("Label", Label);
            }
            serializer.WriteEndElement();
        }

        #endregion//Internal Methods

        #region Properties

        /// <summary>
        /// Gets or Sets Value to the ParameterValue
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets Label to the ParameterValue
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Duplicates an existing instance
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Both properties are strings, which are immutable. Copying the references gives an
            // independent copy.
            ParameterValue parameterValue = new ParameterValue();
            parameterValue.Label = this.Label;
            parameterValue.Value = this.Value;
            return parameterValue;

        }
        #endregion//Properties
    }

    /// <summary>
    /// A List to hold QueryParameter objects referenced in the query text
    /// </summary>
    public class QueryParameters : List<QueryParameter>
    {
        /// <summary>
        /// The list starts empty. Items are added in code or by the serializer constructor.
        /// </summary>
        public QueryParameters()
            : base()
        {
        }

        /// <summary>
        /// Reads the query parameters element in an rdl report
        /// </summary>
        /// <param name="serializer"></param>
        public QueryParameters(ReportSerializer serializer)
        {
            // This follows the same read-then-check loop as Parameters: the first Read leaves the
            // opening QueryParameters tag, and each child is consumed up to its own end tag.
            while (!serializer.IsEndElement("QueryParameters"))
            {
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("QueryParameter"))
                {                
                    this.Add(new QueryParameter(serializer));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("QueryParameters");
            // Items are written by index in list order, just like the foreach loops in the other
            // collections.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

    }

    // Summary
    //    Represents a query parameter within a DataSet
    public class QueryParameter
    {
        //Constructor
        public QueryParameter()
        {

        }

        /// <summary>
        /// Reads the parameter of the given query in an rdl report
        /// </summary>
        /// <param name="serializer"></param>
        public QueryParameter(ReportSerializer serializer)
        {
            // This loop checks the current node before reading, as Parameter does, so the Name
            // attribute on the opening QueryParameter tag is seen on the first pass.
            while (!serializer.IsEndElement("QueryParameter"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                    {
                        this.Name = serializer.GetAttribute("Name");
                    }
                    else if (serializer.IsValueElement("Value"))
                    {
                        this.Value = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:Type"))
                    {
                        this.Type = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("rd:UserDefined"))
                    {
                        this.UserDefined = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                }
                // Read sits at the bottom so that every node, including those skipped or
                // unmatched, moves the reader forward.
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("QueryParameter");
            serializer.WriteAttributeString("Name", Name);
            // Value is written even when empty. Only the designer elements that follow are
            // conditional.
            serializer.WriteElementString("Value", Value);
            if (!string.IsNullOrEmpty(this.Type))
            {
                // Type goes into the rd-prefixed report designer namespace, the same namespace the
                // XmlElement attributes on Type and UserDefined declare.
                serializer.WriteElementString("rd", "Type", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Type);
            }
            // UserDefined is written only when true, so false and absent look the same to a
            // reader. This matches ShouldSerializeUserDefined on the XmlSerializer path.
            if (UserDefined)
            {
                serializer.WriteElementString("rd", "UserDefined", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString((object)UserDefined));
            }
            serializer.WriteEndElement();
        }

        #region Properties
        /// <summary>
        /// Gets or Sets a Name attribute for the QueryParameter
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets a Value attribute for the QueryParameter
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or Sets a Type attribute for the QueryParameter
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }

        /// <summary>
        /// Gets or Sets a User defined attribute for the QueryParameter - if the parameter is user defined, it will not be auto-updated
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public bool UserDefined { get; set; }
        #endregion

        #region Clone

        /// <summary>
        /// All four properties are copied, Type included.
        /// </summary>
        public object Clone()
        {
            QueryParameter p = new QueryParameter();
            p.Name = this.Name;
            p.Value = this.Value;
            p.UserDefined = this.UserDefined;
            p.Type = this.Type;
            return p;
        }

        #endregion
        //The below two methods are required to prevent inclusion of UserDefined value to the serialized output, when it has a value false.
        public bool ShouldSerializeUserDefined()
        {
            // XmlSerializer calls ShouldSerialize followed by the property name before writing
            // that property. Returning false for false leaves the UserDefined element out.
            return UserDefined;
        }
        /// <summary>
        /// Reset followed by the property name is the component-model convention for restoring a
        /// default. False here is also the value that ShouldSerializeUserDefined omits.
        /// </summary>
        public void ResetUserDefined()
        {
            UserDefined = false;
        }
    }
}
