using BoldReports.Base.Utils;
using BoldReports.RDL.DOM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BoldReports.RDL.DOM
{
    #region CellDefinition

    /// <summary>
    /// Implements the CellDefinitions class 
    /// </summary>
    public class CellDefinitions : List<CellDefinition>
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the CellDefinitions class.
        /// </summary>
        public CellDefinitions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CellDefinitions class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public CellDefinitions(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CellDefinitions"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsElement("CellDefinition"))
                    this.Add(new CellDefinition(serializer));
            }
        }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CellDefinitions");
            foreach (CellDefinition item in this)
                item.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the CellDefinition class 
    /// </summary>
    public class CellDefinition
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the CellDefinition class.
        /// </summary>
        public CellDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the CellDefinition class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public CellDefinition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CellDefinition"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("ColumnIndex"))
                    this.ColumnIndex = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("RowIndex"))
                    this.RowIndex = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ParameterName"))
                    this.ParameterName = serializer.ReadValueElementValue();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the column index
        /// </summary>
        public int ColumnIndex { get; set; }

        /// <summary>
        /// Gets or sets the row index
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// Gets or sets the parameter name
        /// </summary>
        public string ParameterName { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CellDefinition");
            serializer.WriteElementString("ColumnIndex", ReportUtil.GetString(this.ColumnIndex));
            serializer.WriteElementString("RowIndex", ReportUtil.GetString(this.RowIndex));
            serializer.WriteElementString("ParameterName", this.ParameterName);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the GridLayoutDefinition class 
    /// </summary>
    public class GridLayoutDefinition
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the GridLayoutDefinition class.
        /// </summary>
        public GridLayoutDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GridLayoutDefinition class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public GridLayoutDefinition(ReportSerializer serializer)
        {
            this.CellDefinitions = new CellDefinitions();
            while (!serializer.IsEndElement("GridLayoutDefinition"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsValueElement("NumberOfColumns"))
                    this.NumberOfColumns = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("NumberOfRows"))
                    this.NumberOfRows = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsElement("CellDefinitions"))
                    this.CellDefinitions = new CellDefinitions(serializer);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the number of columns
        /// </summary>
        public int NumberOfColumns { get; set; }

        /// <summary>
        /// Gets or sets the number of rows
        /// </summary>
        public int NumberOfRows { get; set; }

        /// <summary>
        /// Gets or sets the cell definitions
        /// </summary>
        public CellDefinitions CellDefinitions { get; set;}
        #endregion
       
        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("GridLayoutDefinition");
            serializer.WriteElementString("NumberOfColumns", ReportUtil.GetString(this.NumberOfColumns));
            serializer.WriteElementString("NumberOfRows", ReportUtil.GetString(this.NumberOfRows));
            if (CellDefinitions != null && CellDefinitions.Count() > 0)
                this.CellDefinitions.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion

        #region Clone
        public GridLayoutDefinition Clone()
        {
            GridLayoutDefinition clone = new GridLayoutDefinition();
            clone.NumberOfColumns = this.NumberOfColumns;
            clone.NumberOfRows = this.NumberOfRows;
            if (this.CellDefinitions != null)
            {
                clone.CellDefinitions = new CellDefinitions();
                clone.CellDefinitions.AddRange(this.CellDefinitions.Clone());
            }
            return clone;
        }
        #endregion

        #region ShouldSerialize && Reset Methods

        /// <summary>
        /// Return CellDefinitions is not null and collection count is greater than zero
        /// </summary>
        public bool ShouldSerializeCellDefinitions()
        {
            return CellDefinitions != null && CellDefinitions.Count() > 0 ? true : false;
        }

        /// <summary>
        /// Reset CellDefinitions value
        /// </summary>
        public void ResetCellDefinitions()
        {
            CellDefinitions = new CellDefinitions();
        }
        #endregion
    }
    #endregion

    #region QueryDesignerState

    /// <summary>
    /// Implements the QueryDesignerState class 
    /// </summary>
    public class QueryDesignerState
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the QueryDesignerState class.
        /// </summary>
        public QueryDesignerState()
        {
        }

        /// <summary>
        /// Initializes a new instance of the QueryDesignerState class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public QueryDesignerState(ReportSerializer serializer)
        {
            this.Expressions = new List<Expression>();
            this.Filters = new List<QueryFilter>();
            this.Joins = new List<Join>();
            this.Tables = new List<Table>();

            while (!serializer.IsEndElement("QueryDesignerState"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Tables"))
                {
                    while (!serializer.IsEndElement("Tables"))
                    {
                        serializer.Read();
                        if (serializer.CanIgnore())
                            continue;

                        if (serializer.IsElement("Table"))
                            this.Tables.Add(new Table(serializer));
                    }
                }
                else if (serializer.IsElement("Joins"))
                {
                    while (!serializer.IsEndElement("Joins"))
                    {
                        serializer.Read();
                        if (serializer.CanIgnore())
                            continue;

                        if (serializer.IsElement("Join"))
                            this.Joins.Add(new Join(serializer));
                    }
                }
                else if (serializer.IsElement("Filters"))
                {
                    while (!serializer.IsEndElement("Filters"))
                    {
                        serializer.Read();
                        if (serializer.CanIgnore())
                            continue;

                        if (serializer.IsElement("QueryFilter"))
                            this.Filters.Add(new QueryFilter(serializer));
                    }
                }
                else if (serializer.IsElement("Expressions"))
                {
                    while (!serializer.IsEndElement("Expressions"))
                    {
                        serializer.Read();
                        if (serializer.CanIgnore())
                            continue;

                        if (serializer.IsElement("Expression"))
                            this.Expressions.Add(new Expression(serializer));
                    }
                }
                else if (serializer.IsElement("StoredProcedure"))
                    this.StoredProcedure = new StoredProcedure(serializer);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the list of tables for current dataset
        /// </summary>
        public List<Table> Tables { get; set; }

        /// <summary>
        /// Gets or sets the list of joins for current dataset
        /// </summary>
        public List<Join> Joins { get; set; }

        /// <summary>
        /// Gets or sets the list of filters for current dataset
        /// </summary>
        public List<QueryFilter> Filters { get; set; }

        /// <summary>
        /// Gets or sets the list of expressions for current dataset
        /// </summary>
        public List<Expression> Expressions { get; set; }

        /// <summary>
        /// Gets or sets the stored procedure for current dataset
        /// </summary>
        public StoredProcedure StoredProcedure { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("QueryDesignerState", "http://schemas.microsoft.com/ReportingServices/QueryDefinition/Relational");

            if (this.Tables != null && (this.Tables.Count > 0))
            {
                serializer.WriteStartElement("Tables");
                foreach (Table item in this.Tables)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.Joins != null && (this.Joins.Count > 0))
            {
                serializer.WriteStartElement("Joins");
                foreach (Join item in this.Joins)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.Filters != null && (this.Filters.Count > 0))
            {
                serializer.WriteStartElement("Filters");
                foreach (QueryFilter item in this.Filters)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.Expressions != null && (this.Expressions.Count > 0))
            {
                serializer.WriteStartElement("Expressions");
                foreach (Expression item in this.Expressions)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.StoredProcedure != null)
                this.StoredProcedure.WriteElement(serializer);

            serializer.WriteEndElement();
        }
        #endregion

        #region ShouldSerializeMethods

        /// <summary>
        /// Return whether to serialize Tables or not
        /// </summary>
        public bool ShouldSerializeTables()
        {
            return this.Tables != null && (this.Tables.Count > 0);
        }

        /// <summary>
        /// Return whether to serialize Joins or not
        /// </summary>
        public bool ShouldSerializeJoins()
        {
            return this.Joins != null && (this.Joins.Count > 0);
        }

        /// <summary>
        /// Return whether to serialize Filters or not
        /// </summary>
        public Boolean ShouldSerializeFilters()
        {
            return this.Filters != null && (this.Filters.Count > 0);
        }

        /// <summary>
        /// Return whether to serialize Expressions or not
        /// </summary>
        public bool ShouldSerializeExpressions()
        {
            return this.Expressions != null && (this.Expressions.Count > 0);
        }
        #endregion
    }

    /// <summary>
    /// Implements the Column class 
    /// </summary>
    public class Column
    {
        #region constructors
      
        /// <summary>
        /// Initializes a new instance of the Column class.
        /// </summary>
        public Column()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Column class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public Column(ReportSerializer serializer)
        {
            if (serializer.HasAttributes())
            {
                this.Name = serializer.GetAttribute("Name");
                this.AliasName = serializer.GetAttribute("AliasName");
                this.AggregateType = serializer.GetAttribute("AggregateType");
                this.IsDuplicate = serializer.GetAttribute("IsDuplicate");
                this.IsSelected = serializer.GetAttribute("IsSelected");
            }
        }
        #endregion

        #region WriteElements
        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Column");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("AliasName", this.AliasName);
            serializer.WriteAttributeString("AggregateType", this.AggregateType);
            serializer.WriteAttributeString("IsDuplicate", this.IsDuplicate);
            serializer.WriteAttributeString("IsSelected", this.IsSelected);
            serializer.WriteEndElement();
        }
        #endregion

        #region Properties 

        /// <summary>
        /// Gets the column name
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets the alias name of column
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("AliasName")]
        public string AliasName { get; set; }

        /// <summary>
        /// Gets the aggregate type of columns
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("AggregateType")]
        public string AggregateType { get; set; }

        /// <summary>
        /// Gets or sets wheter it has duplicate values or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsDuplicate")]
        public string IsDuplicate { get; set; }

        /// <summary>
        /// Gets or sets wheter it is selected or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsSelected")]
        public string IsSelected { get; set; }
        #endregion
    }

    /// <summary>
    /// Implements the Table class 
    /// </summary>
    public class Table
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the Table class.
        /// </summary>
        public Table()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Table class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public Table(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Table"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttributes())
                    {
                        this.Name = serializer.GetAttribute("Name");
                        this.Schema = serializer.GetAttribute("Schema");
                    }

                    if (serializer.IsElement("Columns"))
                    {
                        if (this.Columns == null)
                            this.Columns = new List<Column>();
                        while (!serializer.IsEndElement("Columns"))
                        {
                            serializer.Read();
                            if (serializer.CanIgnore())
                                continue;

                            this.Columns.Add(new Column(serializer));
                        }
                    }
                    else if (serializer.IsElement("SchemaLevels"))
                    {
                        if (this.SchemaLevels == null)
                            this.SchemaLevels = new List<SchemaInfo>();
                        while (!serializer.IsEndElement("SchemaLevels"))
                        {
                            serializer.Read();
                            if (serializer.CanIgnore())
                                continue;

                            this.SchemaLevels.Add(new SchemaInfo(serializer));
                        }
                    }
                }
                serializer.Read();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the table
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the schema of the table
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Schema")]
        public string Schema { get; set; }

        /// <summary>
        /// Gets the list of columns for the table
        /// </summary>
        public List<Column> Columns { get; set; }

        /// <summary>
        /// Gets the list of schema levels
        /// </summary>
        public List<SchemaInfo> SchemaLevels { get; set; }
        #endregion

        #region WriteElements
        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Table");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("Schema", this.Schema);

            if (Columns != null && Columns.Count > 0)
            {
                serializer.WriteStartElement("Columns");
                foreach (Column item in this.Columns)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.SchemaLevels != null && (this.SchemaLevels.Count > 0))
            {
                serializer.WriteStartElement("SchemaLevels");
                foreach (SchemaInfo item in this.SchemaLevels)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            serializer.WriteEndElement();
        }
        #endregion

        #region ShouldSerializeMethods

        /// <summary>
        /// Return whether to serialize Columns or not
        /// </summary>
        public bool ShouldSerializeColumns()
        {
            return this.Columns != null && this.Columns.Count > 0;
        }

        /// <summary>
        /// Return whether to serialize SchemaLevels or not
        /// </summary>
        public bool ShouldSerializeSchemaLevels()
        {
            return this.SchemaLevels != null && (this.SchemaLevels.Count > 0);
        }
        #endregion
    }

    /// <summary>
    /// Implements the Join class 
    /// </summary>
    public class Join
    {
        #region constructors
      
        /// <summary>
        /// Initializes a new instance of the Join class.
        /// </summary>
        public Join()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Join class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public Join(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Join"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("JoinFields"))
                    {
                        if (this.JoinFields == null)
                            this.JoinFields = new List<JoinField>();
                        while (!serializer.IsEndElement("JoinFields"))
                        {
                            serializer.Read();
                            if (!serializer.CanIgnore() && serializer.IsElement("JoinField"))
                            {
                                JoinField joinField = new JoinField();
                                joinField.LeftField = serializer.GetAttribute("LeftField");
                                joinField.RightField = serializer.GetAttribute("RightField");
                                joinField.OperatorType = serializer.GetAttribute("OperatorType");
                                this.JoinFields.Add(joinField);
                            }
                        }
                    }
                    else if (serializer.HasAttributes())
                    {
                        this.LeftTable = serializer.GetAttribute("LeftTable");
                        this.RightTable = serializer.GetAttribute("RightTable");
                        this.JoinType = serializer.GetAttribute("JoinType");
                        this.PrimaryKeyOwner = serializer.GetAttribute("PrimaryKeyOwner");
                    }
                }
                serializer.Read();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the left table
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("LeftTable")]
        public string LeftTable { get; set; }

        /// <summary>
        /// Gets or sets the name of the right table
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("RightTable")]
        public string RightTable { get; set; }

        /// <summary>
        /// Gets or sets the type of the join
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("JoinType")]
        public string JoinType { get; set; }

        /// <summary>
        /// Gets or sets the primary key owner
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("PrimaryKeyOwner")]
        public string PrimaryKeyOwner { get; set; }

        /// <summary>
        /// Gets or sets the list of join fields
        /// </summary>
        public List<JoinField> JoinFields { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Join");
            serializer.WriteAttributeString("LeftTable", this.LeftTable);
            serializer.WriteAttributeString("RightTable", this.RightTable);
            serializer.WriteAttributeString("JoinType", this.JoinType);
            serializer.WriteAttributeString("PrimaryKeyOwner", this.PrimaryKeyOwner);

            if (this.JoinFields != null && this.JoinFields.Count > 0)
            {
                serializer.WriteStartElement("JoinFields");
                foreach (JoinField item in this.JoinFields)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }

            serializer.WriteEndElement();
        }
        #endregion

        #region ShouldSerializeMethods

        /// <summary>
        /// Return whether to serialize JoinFields or not
        /// </summary>
        public bool ShouldSerializeJoinFields()
        {
            return this.JoinFields != null && (this.JoinFields.Count > 0);
        }
        #endregion
    }

    /// <summary>
    /// implements the JoinField class
    /// </summary>
    public class JoinField
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the JoinField class.
        /// </summary>
        public JoinField()
        {
        }

        /// <summary>
        /// Initializes a new instance of the JoinField class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public JoinField(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("JoinField"))
            {
                serializer.Read();
                if (serializer.HasAttributes() && !serializer.CanIgnore())
                {
                    this.LeftField = serializer.GetAttribute("LeftField");
                    this.RightField = serializer.GetAttribute("RightField");
                    this.OperatorType = serializer.GetAttribute("OperatorType");
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the left field
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("LeftField")]
        public string LeftField { get; set; }

        /// <summary>
        /// Gets or sets the name of the right field
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("RightField")]
        public string RightField { get; set; }

        /// <summary>
        /// Gets or sets the operator type of the field
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("OperatorType")]
        public string OperatorType { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("JoinField");
            serializer.WriteAttributeString("LeftField", this.LeftField);
            serializer.WriteAttributeString("RightField", this.RightField);
            serializer.WriteAttributeString("OperatorType", this.OperatorType);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the StoredProcedure class 
    /// </summary>
    public class StoredProcedure
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the StoredProcedure class.
        /// </summary>
        public StoredProcedure()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StoredProcedure class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public StoredProcedure(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("StoredProcedure"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttributes())
                    {
                        this.Name = serializer.GetAttribute("Name");
                        this.Schema = serializer.GetAttribute("Schema");
                    }
                    else if (serializer.IsElement("Parameters"))
                    {
                        if (this.Parameters == null)
                            this.Parameters = new List<SParameter>();
                        while (!serializer.IsEndElement("Parameters"))
                        {
                            serializer.Read();
                            if (!serializer.CanIgnore() && serializer.IsElement("SParameter"))
                                this.Parameters.Add(new SParameter(serializer));
                        }
                    }
                    else if (serializer.IsElement("SchemaLevels"))
                    {
                        if (this.SchemaLevels == null)
                            this.SchemaLevels = new List<SchemaInfo>();
                        while (!serializer.IsEndElement("SchemaLevels"))
                        {
                            serializer.Read();
                            if (!serializer.CanIgnore() && serializer.IsElement("SchemaInfo"))
                                this.SchemaLevels.Add(new SchemaInfo(serializer));
                        }
                    }
                } serializer.Read();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the Stored Procedure
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the schema name of the Stored Procedure
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Schema")]
        public string Schema { get; set; }

        /// <summary>
        /// Gets the list of the parameters in the Stored Procedure
        /// </summary>
        public List<SParameter> Parameters { get; set; }

        /// <summary>
        /// Gets the list of schema levels
        /// </summary>
        public List<SchemaInfo> SchemaLevels { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("StoredProcedure");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("Schema", this.Schema);

            if (this.Parameters != null && (this.Parameters.Count > 0))
            {
                serializer.WriteStartElement("Parameters");
                foreach (SParameter item in this.Parameters)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            if (this.SchemaLevels != null && (this.SchemaLevels.Count > 0))
            {
                serializer.WriteStartElement("SchemaLevels");
                foreach (SchemaInfo item in this.SchemaLevels)
                    item.WriteElement(serializer);
                serializer.WriteEndElement();
            }
            serializer.WriteEndElement();
        }
        #endregion

        #region ShouldSerializeMethods

        /// <summary>
        /// Return whether to serialize Parameters or not
        /// </summary>
        public bool ShouldSerializeParameters()
        {
            return this.Parameters != null && this.Parameters.Count > 0;
        }

        /// <summary>
        /// Return whether to serialize SchemaLevels or not
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeSchemaLevels()
        {
            return this.SchemaLevels != null && (this.SchemaLevels.Count > 0);
        }
        #endregion
    }

    /// <summary>
    /// Implements the SParameter class 
    /// </summary>
    public class SParameter
    {
        #region constructor

        /// <summary>
        /// Initializes a new instance of the SParameter class.
        /// </summary>
        public SParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SParameter class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public SParameter(ReportSerializer serializer)
        {
            if (serializer.HasAttributes() && !serializer.CanIgnore())
            {
                this.Name = serializer.GetAttribute("Name");
                this.DataType = serializer.GetAttribute("DataType");
                this.IsNull = ReportUtil.GetBoolean(serializer.GetAttribute("IsNull"));
                this.Value = serializer.GetAttribute("Value");
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the name of the parameter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the parameter is null or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsNull")]
        public bool IsNull { get; set; }

        /// <summary>
        /// Gets or sets the data type of the parameter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("DataType")]
        public string DataType { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("SParameter");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("IsNull", ReportUtil.GetString(this.IsNull));
            serializer.WriteAttributeString("DataType", this.DataType);
            serializer.WriteAttributeString("Value", ReportUtil.GetString(Value));
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the Expression class 
    /// </summary>
    public class Expression
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the Expression class.
        /// </summary>
        public Expression()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Expression class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public Expression(ReportSerializer serializer)
        {
            if (serializer.HasAttributes() && !serializer.CanIgnore())
            {
                this.Name = serializer.GetAttribute("Name");
                this.QueryExp = serializer.GetAttribute("QueryExp");
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the expression
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the query expression
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("QueryExp")]
        public string QueryExp { get; set; }
        #endregion

        #region WriteElements
        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Expression");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("QueryExp", this.QueryExp);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the QueryFilter class 
    /// </summary>
    public class QueryFilter
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the QueryFilter class.
        /// </summary>
        public QueryFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the QueryFilter class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public QueryFilter(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("QueryFilter"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttributes())
                    {
                        this.Name = serializer.GetAttribute("Name");
                        this.DataType = serializer.GetAttribute("DataType");
                        this.Operator = serializer.GetAttribute("Operator");
                        this.Condition = serializer.GetAttribute("Condition");
                        this.TableName = serializer.GetAttribute("TableName");
                        this.Schema = serializer.GetAttribute("Schema");
                        this.IsQueryParameter = ReportUtil.GetBoolean(serializer.GetAttribute("IsQueryParameter"));
                    }
                    else if (serializer.IsElement("Value"))
                        this.Value = new QueryFilterValue(serializer);
                    else if (serializer.IsElement("ParameterName"))
                        this.ParameterName = new QueryParameterName(serializer);
                }
                serializer.Read();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the query filter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data type of the query filter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("DataType")]
        public string DataType { get; set; }

        /// <summary>
        /// Gets or sets the condition of the query filter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Condition")]
        public string Condition { get; set; }

        /// <summary>
        /// Gets or sets the operator of the query filter
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Operator")]
        public string Operator { get; set; }

        /// <summary>
        /// Gets or sets the value of the query filter
        /// </summary>
        public QueryFilterValue Value { get; set; }

        /// <summary>
        /// Gets or sets whether it is a query parameter or not
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("IsQueryParameter")]
        public bool IsQueryParameter { get; set; }

        /// <summary>
        /// Gets or sets the parameter name
        /// </summary>
        public QueryParameterName ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the table name
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("TableName")]
        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets the schema
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Schema")]
        public string Schema { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("QueryFilter");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("DataType", this.DataType);
            serializer.WriteAttributeString("Operator", this.Operator);
            if (!string.IsNullOrEmpty(this.Condition))
                serializer.WriteAttributeString("Condition", this.Condition);
            serializer.WriteAttributeString("TableName", this.TableName);
            serializer.WriteAttributeString("Schema", this.Schema);
            serializer.WriteAttributeString("IsQueryParameter", ReportUtil.GetString(this.IsQueryParameter));
            if (this.Value != null)
                this.Value.WriteElement(serializer);
            if (this.ParameterName != null)
                this.ParameterName.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the QueryFilterValue class 
    /// </summary>
    public class QueryFilterValue
    {
        #region constructors
      
        /// <summary>
        /// Initializes a new instance of the QueryFilterValue class.
        /// </summary>
        public QueryFilterValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the QueryFilterValue class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public QueryFilterValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Value"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("Value1"))
                    this.Value1 = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Value2"))
                    this.Value2 = serializer.ReadValueElementValue();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value 1
        /// </summary>
        public object Value1 { get; set; }

        /// <summary>
        /// Gets or sets the value 2
        /// </summary>
        public object Value2 { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Value");
            
            if (this.Value1 != null)
            {
                serializer.WriteStartElement("Value1");
                serializer.WriteAttributeString("xmlns", "xt", null, "http://www.w3.org/2001/XMLSchema");
                serializer.WriteAttributeString("xi", "type", "http://www.w3.org/2001/XMLSchema-instance", "xt:string");
                serializer.WriteAttributeString("xmlns", "xi", null, "http://www.w3.org/2001/XMLSchema-instance");
                serializer.WriteValue(ReportUtil.GetString(this.Value1));
                serializer.WriteEndElement();
            }
            if (this.Value2 != null)
            {
                serializer.WriteStartElement("Value2");
                serializer.WriteAttributeString("xmlns", "xt", null, "http://www.w3.org/2001/XMLSchema");
                serializer.WriteAttributeString("xi", "type", "http://www.w3.org/2001/XMLSchema-instance", "xt:string");
                serializer.WriteAttributeString("xmlns", "xi", null, "http://www.w3.org/2001/XMLSchema-instance");
                serializer.WriteValue(ReportUtil.GetString(this.Value2));
                serializer.WriteEndElement();
            }
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the QueryParameterName class 
    /// </summary>
    public class QueryParameterName
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the QueryParameterName class.
        /// </summary>
        public QueryParameterName()
        {
        }

        /// <summary>
        /// Initializes a new instance of the QueryParameterName class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public QueryParameterName(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ParameterName"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsValueElement("Parameter1"))
                    this.Parameter1 = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Parameter2"))
                    this.Parameter2 = serializer.ReadValueElementValue();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the parameter 1
        /// </summary>
        public string Parameter1 { get; set; }

        /// <summary>
        /// Gets or sets the parameter 2
        /// </summary>
        public string Parameter2 { get; set; }
        #endregion

        #region WriteElements
        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ParameterName");
            if (this.Parameter1 != null)
                serializer.WriteElementString("Parameter1", this.Parameter1);
            if (this.Parameter2 != null)
                serializer.WriteElementString("Parameter2", this.Parameter2);
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the SchemaInfo class 
    /// </summary>
    public class SchemaInfo
    {
        #region constructors
        /// <summary>
        /// Initializes a new instance of the SchemaInfo class.
        /// </summary>
        public SchemaInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SchemaInfo class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public SchemaInfo(ReportSerializer serializer)
        {
            if (serializer.HasAttributes())
            {
                this.Name = serializer.GetAttribute("Name");
                this.SchemaType = ReportEnumConverter.GetSchemaType(serializer.GetAttribute("SchemaType"));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the database schema
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the database schema type
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("SchemaType")]
        public SchemaType SchemaType { get; set; }
        #endregion

        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("SchemaInfo");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteAttributeString("SchemaType", ReportUtil.GetString(this.SchemaType));
            serializer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Implements the ReportParametersLayout class 
    /// </summary>
    public class ReportParametersLayout
    {
        #region constructors
        
        /// <summary>
        /// Initializes a new instance of the ReportParametersLayout class.
        /// </summary>
        public ReportParametersLayout()
        {
            this.GridLayoutDefinition = new GridLayoutDefinition();
        }

        /// <summary>
        /// Initializes a new instance of the ReportParametersLayout class.
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        public ReportParametersLayout(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportParametersLayout"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsElement("GridLayoutDefinition"))
                    this.GridLayoutDefinition = new GridLayoutDefinition(serializer);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the grid layout definition for report parameters layout
        /// </summary>
        public GridLayoutDefinition GridLayoutDefinition { get; set; }
        #endregion
        
        #region WriteElements

        /// <summary>
        /// Write object content to RDL Format
        /// </summary>
        /// <param name="serializer">ReportSerializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportParametersLayout");
             if (this.GridLayoutDefinition != null)
                this.GridLayoutDefinition.WriteElement(serializer);
            serializer.WriteEndElement();
        }
        #endregion

        #region Clone
        public ReportParametersLayout Clone()
        {
            ReportParametersLayout clone = new ReportParametersLayout();
            if (this.GridLayoutDefinition != null)
                clone.GridLayoutDefinition = this.GridLayoutDefinition.Clone();
            return clone;
        }
        #endregion

    }
    #endregion
}
