/*
 * Builds an in-memory model of a shared dataset from report-definition XML and writes it back out.
 * Each class has a constructor that takes a ReportSerializer and consumes nodes until its own end
 * element is reached. Nested elements are handed to the child class's constructor, so a
 * constructor must be called with the reader on its element's start, and it returns with the
 * reader on that element's end. Writing runs the other way: each WriteElement opens its element,
 * asks its children to write themselves, then closes it. Many optional values left at their
 * defaults are omitted from the output.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml.Serialization;
using BoldReports.Base.Utils;
using System.Windows;


namespace BoldReports.RDL.DOM.Server
{
    /// <summary>
    /// Root of a shared dataset document, holding one DataSet plus a ReportServerUrl that lives in
    /// the report-designer namespace.
    /// </summary>
    public class SharedDataSet
    {
        private string m_reportServerUrl;

        #region Properties

        /// <summary>
        /// Stays null until a DataSet child element is read, and WriteElement then writes nothing
        /// for it.
        /// </summary>
        public DataSet DataSet
        {
            get;
            set;
        }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
        public string ReportServerUrl
        {
            get
            {
                return m_reportServerUrl;
            }
            set
            {
                m_reportServerUrl = value;
            }
        }
        #endregion

        #region Constructor Methods.

        /// <summary>
        /// Creates an empty instance for building a definition in code; with nothing set,
        /// WriteElement emits only the wrapper element and its namespace declarations.
        /// </summary>
        public SharedDataSet()
        {
        }
        /// <summary>
        /// Reads before testing, so the start element itself is passed over and the first node
        /// examined is its first child. Children may appear in any order, a repeated DataSet or
        /// ReportServerUrl overwrites the earlier one, and nodes matching no test are stepped over
        /// one at a time.
        /// </summary>
        public SharedDataSet(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement(ReportElementConstants.SharedDataSet))//Xsd Sequence
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsValueElement("rd:ReportServerUrl"))
                    this.ReportServerUrl = serializer.ReadValueElementValue();
                else if (serializer.IsElement(ReportElementConstants.DataSet))
                    this.DataSet = new DataSet(serializer);
            }
        }
        #endregion


        #region Internal Methods
        internal void WriteElement(ReportSerializer serializer)
        {
            string name;
            string nameSpace;
            // GetNamespaces supplies this object's element name and namespace through the out
            // parameters, along with a prefix-to-URI map that may be null.
            IDictionary<string, string> namespaces = serializer.GetNamespaces(this, out name, out nameSpace);

            serializer.WriteStartElement(name, nameSpace);

            // Each non-empty URI is declared as an attribute on the start element before any child
            // is written, because attributes cannot follow child content in the writer.
            if (namespaces != null)
            {
                foreach (string key in namespaces.Keys)
                {
                    if (!string.IsNullOrEmpty(namespaces[key]))
                        serializer.WriteAttributeString(DesignerConstants.XmlNamespacePrefix, key, null, namespaces[key]);
                }
            }
            // DataSet is written first and ReportServerUrl second, whatever order they had in the
            // source; ReportServerUrl is dropped when null or empty.
            if (this.DataSet != null)
                this.DataSet.WriteElement(serializer);

            if (!string.IsNullOrEmpty(this.ReportServerUrl))
                serializer.WriteElementString(DesignerConstants.RdPrefix, ReportElementConstants.ReportServerUrl, "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.ReportServerUrl);

            serializer.WriteEndElement();
        }
        #endregion

    }

    /// <summary>
    /// Dataset body holding the query, the field and filter collections, and collation options,
    /// each option a BooleanOptions where Auto means the setting is not written out.
    /// </summary>
    public class DataSet
    {
        #region Properties
        [XmlAttribute(AttributeName.Name)]
        public string Name { get; set; }

        [XmlElement(ReportElementConstants.Query)]
        public SharedQuery Query { get; set; }

        public Fields Fields { get; set; }

        public Filters Filters { get; set; }

        /// <summary>
        /// DefaultValue attributes only describe Auto as the default to tools that read them and do
        /// not set anything; the reading constructor assigns Auto to CaseSensitivity itself.
        /// </summary>
        [System.ComponentModel.DefaultValue(BooleanOptions.Auto)]
        public BooleanOptions CaseSensitivity { get; set; }
        public string Collation { get; set; }

        [System.ComponentModel.DefaultValue(BooleanOptions.Auto)]
        public BooleanOptions AccentSensitivity { get; set; }


        [System.ComponentModel.DefaultValue(BooleanOptions.Auto)]
        public BooleanOptions KanatypeSensitivity { get; set; }

        [System.ComponentModel.DefaultValue(BooleanOptions.Auto)]
        public BooleanOptions WidthSensitvity { get; set; }

        [System.ComponentModel.DefaultValue(BooleanOptions.Auto)]
        public BooleanOptions InterpretSubtotalsAsDetails { get; set; }

        #endregion //Properties

        #region Constructor Methods

        /// <summary>
        /// Leaves every option at the enum's default value, unlike the reading constructor, which
        /// sets CaseSensitivity to Auto.
        /// </summary>
        public DataSet()
        {
        }
        /// <summary>
        /// Unlike the loops that advance first, this one inspects the current node before calling
        /// Read, so the opening DataSet element, which carries the Name attribute, is examined on
        /// the first pass. CaseSensitivity starts at Auto, so a file without that element leaves it
        /// at the value WriteElement omits.
        /// </summary>
        public DataSet(ReportSerializer serializer)
        {
            CaseSensitivity = BooleanOptions.Auto;
            while (!serializer.IsEndElement(ReportElementConstants.DataSet))
            {
                if (serializer.CanIgnore())
                {
                    serializer.Read();
                    continue;
                }

                // The attribute test comes first in the chain, so a node that reports a Name
                // attribute is taken as the name source and is not tested as any element.
                if (serializer.HasAttribute(AttributeName.Name))
                    this.Name = serializer.GetAttribute(AttributeName.Name);
                else if (serializer.IsValueElement(ReportElementConstants.CaseSensitivity))
                    this.CaseSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.AccentSensitivity))
                    this.AccentSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.Collation))
                    this.Collation = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.KanatypeSensitivity))
                    this.KanatypeSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.WidthSensitvity))
                    this.WidthSensitvity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());

                else if (serializer.IsValueElement(ReportElementConstants.InterpretSubtotalsAsDetails))
                    this.InterpretSubtotalsAsDetails = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                else if (serializer.IsElement(ReportElementConstants.Filters))
                    this.Filters = new Filters(serializer);
                else if (serializer.IsElement(ReportElementConstants.Fields))
                    this.Fields = new Fields(serializer);
                else if (serializer.IsElement(ReportElementConstants.Query))
                    this.Query = new SharedQuery(serializer);
                // Once a child constructor has returned on its own end element, this Read moves
                // past it so the next pass looks at the following sibling.
                serializer.Read();//Move to next

            }
        }
        #endregion //Constructor Methods

        #region Internal Methods
        /// <summary>
        /// Output order is fixed (Query, Fields, Filters, then the collation options) regardless of
        /// the read order; Fields and Filters are skipped when null or empty, so no empty wrapper
        /// element is produced.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(ReportElementConstants.DataSet);
            serializer.WriteAttributeString(AttributeName.Name, this.Name);

            if (this.Query != null)
                this.Query.WriteElement(serializer);

            if (this.Fields != null && this.Fields.Count > 0)
                this.Fields.WriteElement(serializer);

            if (this.Filters != null && this.Filters.Count > 0)
                this.Filters.WriteElement(serializer);

            // Each sensitivity option is written only when it differs from Auto; for example, a
            // file with no CaseSensitivity element reads as Auto and writes back with none.
            if (this.CaseSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString(ReportElementConstants.CaseSensitivity, ReportUtil.GetString(this.CaseSensitivity));

            // Collation is omitted when it is null, empty or the literal string Default, so a
            // Collation of Default read from a file is not written back.
            if (!string.IsNullOrEmpty(this.Collation) && this.Collation != "Default")
                serializer.WriteElementString(ReportElementConstants.Collation, Collation);

            if (this.AccentSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString(ReportElementConstants.AccentSensitivity, ReportUtil.GetString(this.AccentSensitivity));

            if (this.KanatypeSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString(ReportElementConstants.KanatypeSensitivity, ReportUtil.GetString(this.KanatypeSensitivity));

            if (this.WidthSensitvity != BooleanOptions.Auto)
                serializer.WriteElementString(ReportElementConstants.WidthSensitvity, ReportUtil.GetString(this.WidthSensitvity));

            if (this.InterpretSubtotalsAsDetails != BooleanOptions.Auto)
                serializer.WriteElementString(ReportElementConstants.InterpretSubtotalsAsDetails, ReportUtil.GetString(this.InterpretSubtotalsAsDetails));

            serializer.WriteEndElement();
        }
        #endregion //Internal Methods


    }

    /// <summary>
    /// Holds the command, its parameters and designer state for the dataset's query.
    /// </summary>
    public class SharedQuery
    {

        #region Properties

        public string DataSourceReference { get; set; }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/ReportingServices/QueryDefinition/Relational")]
        public QueryDesignerState QueryDesignerState { get; set; }

        public DataSetParameters DataSetParameters { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public bool UseGenericDesigner { get; set; }

        public int Timeout { get; set; }
        #endregion//Properties

        #region Constructor Methods.
        public SharedQuery()
        {
        }
        /// <summary>
        /// Advances before testing like SharedDataSet, accepting children in any order;
        /// QueryDesignerState is recognised under either of two element names, and both load into
        /// the same property.
        /// </summary>
        public SharedQuery(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement(ReportElementConstants.Query))//Xsd Sequence for Element.
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsElement(ReportElementConstants.DataSetParameters))
                    this.DataSetParameters = new DataSetParameters(serializer);
                else if (serializer.IsValueElement(ReportElementConstants.CommandType))
                    this.CommandType = ReportEnumConverter.GetCommandType(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.DataSourceReference))
                    this.DataSourceReference = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:UseGenericDesigner"))
                    this.UseGenericDesigner = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.CommandText))
                    this.CommandText = serializer.ReadValueElementValue();
                else if (serializer.IsElement(ReportElementConstants.QueryDesignerState) || serializer.IsElement(ReportElementConstants.RdQueryDesignerState))
                    this.QueryDesignerState = new QueryDesignerState(serializer);
                else if (serializer.IsValueElement(ReportElementConstants.Timeout))
                    this.Timeout = ReportUtil.GetInt(serializer.ReadValueElementValue());
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// DataSourceReference, CommandText and CommandType are always written, even when they were
        /// never set.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(ReportElementConstants.Query);

            //Mandatory Attributes and Elements
            serializer.WriteElementString(ReportElementConstants.DataSourceReference, this.DataSourceReference);
            serializer.WriteElementString(ReportElementConstants.CommandText, this.CommandText);
            serializer.WriteElementString(ReportElementConstants.CommandType, ReportUtil.GetString(this.CommandType));

            // Optional parts follow: designer state when present, parameters only when the list
            // has items, and UseGenericDesigner only when true.
            if (this.QueryDesignerState != null)
                this.QueryDesignerState.WriteElement(serializer);

            if (this.DataSetParameters != null && this.DataSetParameters.Count > 0)
                this.DataSetParameters.WriteElement(serializer);

            if (this.UseGenericDesigner)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "UseGenericDesigner", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString(this.UseGenericDesigner));

            // Timeout is written only when positive, so 0 or a negative value produces no element;
            // an absent Timeout reads back as 0 because the constructor never assigns it.
            if (this.Timeout > 0)
                serializer.WriteElementString(ReportElementConstants.Timeout, ReportUtil.GetString(this.Timeout));

            serializer.WriteEndElement();
        }
        #endregion //Internal Methods
    }

    /// <summary>
    /// List of DataSetParameter items, read from and written as a single DataSetParameters wrapper
    /// element.
    /// </summary>
    public class DataSetParameters : List<DataSetParameter>
    {
        #region Constructor Methods


        public DataSetParameters()
        {
        }
        /// <summary>
        /// Only DataSetParameter children are added, in document order; any other node inside the
        /// wrapper is stepped over.
        /// </summary>
        public DataSetParameters(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement(ReportElementConstants.DataSetParameters))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsElement(ReportElementConstants.DataSetParameter))
                    this.Add(new DataSetParameter(serializer));
            }
        }
        #endregion//Constructor Methods

        #region Internal Methods
        /// <summary>
        /// Writes the wrapper even when the list is empty; SharedQuery avoids that case by checking
        /// Count before calling.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(ReportElementConstants.DataSetParameters);
            foreach (DataSetParameter param in this)
                param.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One query parameter: its name attribute, default value and flags, plus designer-only details
    /// kept in the rd namespace.
    /// </summary>
    public class DataSetParameter
    {

        #region Constructor Methods

        public DataSetParameter()
        {
        }
        /// <summary>
        /// Uses the same inspect-then-advance loop as DataSet, so the Name attribute on the opening
        /// element is picked up before its child value elements.
        /// </summary>
        public DataSetParameter(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement(ReportElementConstants.DataSetParameter))//Xsd Sequence.
            {
                if (serializer.CanIgnore())
                {
                    serializer.Read();
                    continue;
                }

                if (serializer.HasAttribute(AttributeName.Name))
                    this.Name = serializer.GetAttribute(AttributeName.Name);
                else if (serializer.IsValueElement(ReportElementConstants.DefaultValue))
                    this.DefaultValue = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(ReportElementConstants.ReadOnly))
                    this.ReadOnly = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.Nullable))
                    this.Nullable = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(ReportElementConstants.OmitFromQuery))
                    this.OmitFromQuery = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("rd:UserDefined"))
                    this.UserDefined = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("rd:DbType"))
                    this.DbType = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:IsMultiValued"))
                    this.IsMultiValued = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                serializer.Read();//Move to next
            }
        }
        #endregion //Constructor Methods

        #region Internal Methods
        /// <summary>
        /// ReadOnly, Nullable and OmitFromQuery are always written, false included. DefaultValue
        /// and DbType are omitted when empty, and UserDefined and IsMultiValued are omitted when
        /// false, so a parameter read without the designer elements writes back without them.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(ReportElementConstants.DataSetParameter);
            serializer.WriteAttributeString(AttributeName.Name, this.Name);
            if (!string.IsNullOrEmpty(this.DefaultValue))
                serializer.WriteElementString(ReportElementConstants.DefaultValue, this.DefaultValue);
            serializer.WriteElementString(ReportElementConstants.ReadOnly, ReportUtil.GetString(this.ReadOnly));
            serializer.WriteElementString(ReportElementConstants.Nullable, ReportUtil.GetString(this.Nullable));
            serializer.WriteElementString(ReportElementConstants.OmitFromQuery, ReportUtil.GetString(this.OmitFromQuery));

            if (!string.IsNullOrEmpty(this.DbType))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "DbType", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.DbType);

            if (UserDefined)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "UserDefined", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString(UserDefined));

            if (IsMultiValued)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "IsMultiValued", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString(this.IsMultiValued));
            serializer.WriteEndElement();
        }
        #endregion //Internal Methods


        #region Properties

        /// <summary>
        /// Taken from the element's Name attribute rather than from a child element.
        /// </summary>
        [XmlAttribute(AttributeName.Name)]
        public string Name { get; set; }

        public string DefaultValue { get; set; }

        public bool ReadOnly { get; set; }

        public bool Nullable { get; set; }

        public bool OmitFromQuery { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string DbType { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public bool UserDefined { get; set; }

        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public bool IsMultiValued { get; set; }
        #endregion

    }
}
