/*
 * Defines the objects a data extension exchanges with the report designer and viewer, plus a base
 * class for extensions. DataExtensionEnumConvertor turns configuration strings into SecurityType,
 * CommandType and SchemaTypes values. ConnectionProperties and Command carry connection and query
 * settings. QueryBuilderDesignInfo, Join, QueryFilter and the schema classes describe a visual
 * query design, and Join, JoinField and TableInfo can copy themselves. DataExtensionBase
 * implements IDataExtension with overridable members. Its constructor pre-creates
 * ConnectionProperties and Command, so a caller can set their fields straight away before calling
 * data or schema methods on a derived extension.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using System.Linq;
namespace BoldReports.Windows.Data
{
   /// <summary>
   /// Each method lowercases its input before matching, so matching ignores case, and any unmatched
   /// string gives a fixed default instead of throwing. A null input throws, because ToLower is
   /// called on it.
   /// </summary>
   internal class DataExtensionEnumConvertor
    {
        /// <summary>
        /// For example, "Windows" becomes "windows" and gives SecurityType.Windows, while an
        /// unknown value such as "kerberos" gives None, the same result as an explicit "none".
        /// </summary>
        public static SecurityType GetSecurityType(string type)
        {
            switch(type.ToLower())
            {
                case "database":
                    return SecurityType.DataBase;
                case "integrated":
                    return SecurityType.Integrated;
                case "none":
                    return SecurityType.None;
                case "windows":
                    return SecurityType.Windows;
            }
            return SecurityType.None;
        }
        /// <summary>
        /// "StoredProcedure" lowercases to "storedprocedure" and matches, while an unrecognised
        /// value such as "sql" falls through to Text.
        /// </summary>
        public static CommandType GetCommandType(string type)
        {
            switch (type.ToLower())
            {
                case "text":
                    return CommandType.Text;
                case "tabledirect":
                    return CommandType.TableDirect;
                case "storedprocedure":
                    return CommandType.StoredProcedure;
            }
            return CommandType.Text;
        }

        /// <summary>
        /// An unrecognised string returns Schema, so a result of Schema does not show whether the
        /// input was actually "schema".
        /// </summary>
        public static SchemaTypes GetSchemaTypes(string type)
        {
            switch (type.ToLower())
            {
                case "schema":
                    return SchemaTypes.Schema;
                case "field":
                    return SchemaTypes.Field;
                case "method":
                    return SchemaTypes.Method;
                case "procedure":
                    return SchemaTypes.Procedure;
                case "table":
                    return SchemaTypes.Table;
            }
            return SchemaTypes.Schema;
        }
    }

    /// <summary>
    /// Plain settings bag with no validation. Every property stays at its type default (null,
    /// false, 0) until assigned.
    /// </summary>
    public class ConnectionProperties
    {
        public string ConnectionString { get; set; }

        public bool IntegratedSecurity { get; set; }

        public string Impersonate { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Stays 0 unless set. No range check is applied here.
        /// </summary>
        public int ConnectionTimeout { get; set; }

        public string DataProvider { get; set; }

        public CustomProperties CustomProperties { get; set; }

        public SecurityType SecurityType { get; set; }

        public EmbeddedData EmbeddedData { get; set; }

        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        public SSLConnectionSettings SSLConnectionSettings { get; set; }
    }

    public class Command
    {
        public string Text { get; set; }

        public int Timeout { get; set; }

        public CommandType CommandType { get; set; }

        /// <summary>
        /// Not created by DataExtensionBase's constructor, so it is null until a list is assigned.
        /// </summary>
        public List<Parameter> Parameters { get; set; }
    }

    /// <summary>
    /// Carries three groups of input for GetCommandText: the query-builder tables, expressions,
    /// joins and filters, a stored procedure call, and a single command expression.
    /// </summary>
    public class QueryBuilderDesignInfo
    {
        // Query Builder Information.
        public List<Table> Tables { get; set; }
        public List<Expression> Expressions { get; set; }
        public List<Join> Joins { get; set; }
        public List<QueryFilter> Filters { get; set; }
        public bool IsPreview { get; set; }
        // Call Procedure Information.
        public StoredProcedure StoredProcedure { get; set; }
        // Command Information
        public Expression Expression { get; set; }
    }

    /// <summary>
    /// Value and ParameterName each have two slots, so one filter can carry up to two operands,
    /// either as literal values or as parameter names.
    /// </summary>
    public class QueryFilter
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        public string Operator { get; set; }
        public QueryFilterValue Value { get; set; }
        public bool IsQueryParameter { get; set; }
        public QueryParameterName ParameterName { get; set; }
        public List<TableInfo> TableInfo { get; set; }
        public string Condition { get; set; }
    }

    public class QueryFilterValue
    {
        /// <summary>
        /// Typed as object, so any boxed value can be stored. No conversion or type check happens
        /// in this class.
        /// </summary>
        public object Value1 { get; set; }
    
        public object Value2 { get; set; }
    }

    public class QueryParameterName
    {
        public string Parameter1 { get; set; }

        public string Parameter2 { get; set; }
    }

   

    public class Join
    {
        public List<TableInfo> LeftTableInfo { get; set; }
        public List<TableInfo> RightTableInfo { get; set; }
        public JoinType JoinType { get; set; }
        public string RelationKey { get; set; }
        public List<JoinField> JoinFields { get; set; }

        /// <summary>
        /// ConvertAll builds new lists and clones each element, so changing the copy's lists or
        /// their TableInfo and JoinField items leaves the original untouched. A null list stays
        /// null in the copy. The return type is object, so callers must cast back to Join.
        /// </summary>
        public object Clone()
        {
            Join join = new Join();
            join.JoinType = this.JoinType;
            if (this.LeftTableInfo != null)
                join.LeftTableInfo = this.LeftTableInfo.ConvertAll((field)=> field.Clone() as TableInfo);
            if (this.RightTableInfo != null)
                join.RightTableInfo = this.RightTableInfo.ConvertAll((field) => field.Clone() as TableInfo);
            join.RelationKey = this.RelationKey;
            if (this.JoinFields != null)
                join.JoinFields = this.JoinFields.ConvertAll((field)=> field.Clone() as JoinField);
            return join;
        }
    }

    public class JoinField
    {
        public string LeftField { get; set; }
        public string RightField { get; set; }
        public string OperatorType { get; set; }
        public bool IsValueChecked { get; set; }
        public string FieldValue { get; set; }

        /// <summary>
        /// Copies all five properties. Strings are immutable and the bool is a value, so the copy
        /// shares no mutable state with the source.
        /// </summary>
        public object Clone()
        {
            return new JoinField()
            {
            LeftField = this.LeftField,
            RightField = RightField,
            OperatorType = OperatorType,
            IsValueChecked = IsValueChecked,
            FieldValue = FieldValue
            };
        }
    }

    public class Expression
    {
        public string Name { get; set; }
        public string QueryExp { get; set; }
    }

    public class TableInfo
    {
        public string Name { get; set; }
        public SchemaTypes SchemaTypes { get; set; }

        /// <summary>
        /// Returns a new instance with the same Name and SchemaTypes. Join.Clone uses this to copy
        /// its table lists.
        /// </summary>
        public object Clone()
        {
            return new TableInfo()
            {
                Name = this.Name,
                SchemaTypes = this.SchemaTypes
            };
            
        }
    }

    public class Table
    {
        public string Name { get; set; }
        public List<TableInfo> TableInfo { get; set; }
        public List<Field> Columns { get; set; }
        /// <summary>
        /// Values are typed object, so anything can be stored per key, and callers must cast on
        /// read.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> CustomProperties { get; set; }
    }

    public class Field
    {
        public string Name { get; set; }
        public string AliasName { get; set; }
        public string AggregateType { get; set; }
        public bool IsDuplicate { get; set; }
        public bool IsSelected {get;set;}
        public System.Collections.Generic.Dictionary<string, object> CustomProperties { get; set; }
    }

    /// <summary>
    /// A schema tree node. Data holds child nodes of the same type, and Field or Parameter carry
    /// column or procedure-parameter details for that node.
    /// </summary>
    public class SchemaData
    {
        public SchemaTypes SchemaType { get; set; }

        public string Name { get; set; }

        public List<SchemaData> Data { get; set; }

        public Column Field { get; set; }
        
        public ProcParameter Parameter { get; set; }

        public bool hasChildLoaded { get; set; }
        public System.Collections.Generic.Dictionary<string, object> CustomProperties { get; set; }
    }

    /// <summary>
    /// Request shape taken by GetDataSourceSchema and, as a list, by GetTableColumns. QueryingType
    /// selects the schema level, and SchemaData carries string key/value details.
    /// </summary>
    public class SchemaDataInfo
    {
        public SchemaTypes QueryingType { get; set; }

        public Dictionary<string, string> SchemaData { get; set; }
    }

    /// <summary>
    /// Input to RemoveQueryTable, which answers with a RemoveTableData listing dependent tables and
    /// joins.
    /// </summary>
    public class QueryJoinerInfo
    {
        public List<string> TableNames { get; set; }
        public string TableName { get; set; }
        public List<Joiner> Joins { get; set; }  
    }

    public class RemoveTableData
    {
        public List<string> DependentTables { get; set; }
        public List<Joiner> Joins { get; set; }
    }

    /// <summary>
    /// The join shape passed to and returned from ValidateTableRelations, and returned by
    /// ValidateAutoJoin.
    /// </summary>
    public class Joiner
    {
        public string LeftTable { get; set; }
        public string RightTable { get; set; }
        public string RightSchema { get; set; }
        public string LeftSchema { get; set; }
        public JoinType JoinType { get; set; }
        public List<JoinField> JoinFields { get; set; }
        public string Key { get; set; }
    }

    public class ProcParameter
    {

        public bool IsInput { get; set; }

        public string DataType { get; set; }
    }

    public class Column
    {

        public bool IsPrimaryKey { get; set; }

        public bool IsForeignKey { get; set; }
        public ForeignKey ForeignKey { get; set; }
        public bool IsNullable { get; set; }
        public string DataType { get; set; }
    }

    /// <summary>
    /// Records both ends of a foreign-key link: Table, Schema and Field on one side, and
    /// RelationTable, RelationSchema and RelationField on the other.
    /// </summary>
    public class ForeignKey
    {
        public string Table { get; set; }
        public string Schema { get; set; }
        public string Field { get; set; }
        public string Constraint { get; set; }
        public string RelationTable { get; set; }
        public string RelationSchema { get; set; }
        public string RelationField { get; set; }
    }

    /// <summary>
    /// Element type of Command.Parameters. SParameter is the separate shape used in
    /// StoredProcedure.Parameters.
    /// </summary>
    public class Parameter
    {
        public string Name { get; set; }
        public bool IsNullValue { get; set; }
        public object Value { get; set; }
        public string DataType { get; set; }
        public string ActualName { get; set; }
        public bool IsMultivalue { get; set; }
    }

    public class SParameter
    {
        public string Name { get; set; }
        public object Value { get; set; }
        public bool IsNull { get; set; }
        public string DataType { get; set; }
    }

    /// <summary>
    /// ProcedureInfo identifies the procedure as a list of TableInfo entries, and Parameters
    /// supplies the argument values for the call.
    /// </summary>
    public class StoredProcedure
    {
        public List<TableInfo> ProcedureInfo { get; set; }
        public List<SParameter> Parameters { get; set; }
        public System.Collections.Generic.Dictionary<string, object> CustomProperties { get; set; }
    }

    public class DataExtensionBase:IDataExtension
    {
        /// <summary>
        /// Only ConnectionProperties and Command are created here. QueryBuilderModel, DataSource,
        /// DataSet, Helper and CustomProperties remain null until assigned.
        /// </summary>
        public DataExtensionBase()
        {
            this.ConnectionProperties = new ConnectionProperties();
            this.Command = new Command();
        }
        public ConnectionProperties ConnectionProperties {get;set;}
        public QueryBuilderModel QueryBuilderModel { get; set; }
        public Command Command {get;set;}

        public BoldReports.RDL.DOM.DataSource DataSource { get; set; }

        public BoldReports.RDL.DOM.DataSet DataSet { get; set; }

        public ExtensionHelper Helper { get; set; }

        public event ParseExpressionEventHandler ParseExpression;
        public event EvaluateExpressionEventHandler EvaluateExpression;

        public Dictionary<string, object> CustomProperties
        {
            get;
            set;
        }

        public bool IsDesignerMode { get; set; }

        /// <summary>
        /// This and the other members that throw NotImplementedException do nothing useful in the
        /// base class. A derived extension must override each operation it supports, or calls to it
        /// throw. The out string parameters are the channel through which overrides report error
        /// text.
        /// </summary>
        public virtual string GetCommandText(QueryBuilderDesignInfo designInfo, out string errorMessage)
        {
            throw new NotImplementedException();
        }

        public virtual string GenerateQuery(QueryBuilderModel queryBuilderModel)
        {
            throw new NotImplementedException();
        }

        public virtual object GetData(out string error)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both batch arguments default to 0 when omitted. How 0 is treated is left to the
        /// overriding extension.
        /// </summary>
        public virtual object GetDataOnDemand(out string error, long batchStartRowNumber = 0, long maxRowsPerBatch = 0)
        {
            throw new NotImplementedException();
        }

        public virtual Dictionary<string, SchemaData> GetTableColumns(List<SchemaDataInfo> schemaData, out string errorMessage)
        {
            throw new NotImplementedException();
        }

        public virtual SchemaData GetDataSourceSchema(SchemaDataInfo schemaData, out string errorMessage)
        {
            throw new NotImplementedException();
        }

        public virtual List<Joiner> ValidateAutoJoin(List<string> tableNames, out string error)
        {
            throw new NotImplementedException();
        }

        public virtual RemoveTableData RemoveQueryTable(QueryJoinerInfo joinerInfo, out string error)
        {
            throw new NotImplementedException();
        }

        public virtual List<Joiner> ValidateTableRelations(List<Joiner> joins, out string error)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestConnection(out string error)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetDatabases(out string error)
        {
            throw new NotImplementedException();
        }

        public virtual object GetQuerySchema(out string error)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike the other virtual members, this one and GetDataSource return null instead of
        /// throwing, so callers must check for null.
        /// </summary>
        public virtual BoldReports.RDL.DOM.DataSet GetDataSet(string name)
        {
            return null;
        }

        public virtual BoldReports.RDL.DOM.DataSource GetDataSource(string name)
        {
            return null;
        }

        public virtual object GetDesignerState(out string error)
        {
            throw new NotImplementedException();
        }
    }
}
