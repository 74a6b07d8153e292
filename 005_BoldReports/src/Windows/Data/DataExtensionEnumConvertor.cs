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
   internal class DataExtensionEnumConvertor
    {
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

    public class ConnectionProperties
    {
        public string ConnectionString { get; set; }

        public bool IntegratedSecurity { get; set; }

        public string Impersonate { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public int ConnectionTimeout { get; set; }

        public string DataProvider { get; set; }

        public CustomProperties CustomProperties { get; set; }

        public SecurityType SecurityType { get; set; }

        public EmbeddedData EmbeddedData { get; set; }

        public SSHConnectionSettings SSHConnectionSettings { get; set; }

        public SSLConnectionSettings SSLConnectionSettings { get; set; }
    }

    public class QueryBuilderModel : IDisposable
    {
        public QueryBuilderModel()
        {
            this.Query = null;
            this.AggregationFields = new List<AggregationField>();
            this.GroupExpressions = new List<GroupInformation>();
            this.ToggleInformation = new ToggleInformation();
            this.ChartInformation = new ChartInformation();
        }
        public string Query { get; set; }
        public List<AggregationField> AggregationFields { get; set; }
        public List<GroupInformation> GroupExpressions { get; set; }
        public ToggleInformation ToggleInformation { get; set; }
        public Dictionary<string, string> DataSetFieldTypes { get; set; }
        public ChartInformation ChartInformation { get; set; }
        public ModelType ItemType { get; set; }

        /// <summary>
        /// Add model based on group
        /// </summary>
        public void AddGroupModel<T>(T member, List<GroupInformation> groupInformation, bool isChildGroup)
        {
            // Access the Group property using reflection
            var groupProperty = typeof(T).GetProperty("Group");
            var group = groupProperty?.GetValue(member);

            // Access the GroupExpressions property using reflection
            var groupExpProperty = group?.GetType().GetProperty("GroupExpressions");
            var groupExpression = groupExpProperty?.GetValue(group) as IEnumerable<object>;
            if (groupExpression == null)
                return;

            // Check if the GroupExpressions is of type List<Expression> or List<GroupExpression>
            var isExpressionsGroup = groupExpression is BoldReports.RDL.DOM.GroupExpressions;

            // Create a regex pattern to match fields in group expressions
            Regex regex = new Regex(@"(?<=Fields!)\w+(?=\.Value)");

            // Convert the enumerable to a list of objects
            var groupExpressionList = groupExpression.ToList();
                
            bool isToggleVisibilityHidden = false;

            var groupTablixMembersProperty = typeof(T).GetProperty("TablixMembers");
            var groupTablixMembers = groupTablixMembersProperty?.GetValue(member) as IList;

            if (groupTablixMembers != null && groupTablixMembers.Count > 0)
            {
                var tablixMember = groupTablixMembers[0];
                var visibilityProp = tablixMember.GetType().GetProperty("Visibility");
                var visibility = visibilityProp?.GetValue(tablixMember);
                var hiddenValue = visibility?.GetType().GetProperty("Hidden")?.GetValue(visibility) as string;

                if (string.Equals(hiddenValue, "true", StringComparison.OrdinalIgnoreCase))
                {
                    isToggleVisibilityHidden = true;
                }
            }

            foreach (var exp in groupExpressionList)
            {
                // Get the sort direction and value using reflection
                var sortDirection = exp.GetType().GetProperty("Direction")?.GetValue(exp);
                string expValue = exp.GetType().GetProperty("Value")?.GetValue(exp) as string
                                ?? exp.GetType().GetProperty("Expression")?.GetValue(exp) as string;
                if (!string.IsNullOrEmpty(expValue))
                {
                    Match match = regex.Match(expValue);
                    if (match.Success)
                    {
                        // Update the existing group information if the group field name matches
                        if (!isExpressionsGroup && groupInformation.Count > 0)
                        {
                            var grp = groupInformation.FirstOrDefault(g => g.GroupFieldName == match.Value);
                            if (grp != null)
                            {
                                grp.SortField = match.Value;
                                grp.SortDirection = sortDirection as string;
                                grp.IsToggleHidden = isToggleVisibilityHidden;
                            }
                        }
                        // Add new group information if it does not exist
                        else if (groupInformation != null && !groupInformation.Any(g => g.GroupFieldName == match.Value))
                        {
                            groupInformation.Add(new GroupInformation
                            {
                                GroupName = (group as Group).Name,
                                GroupFieldName = match.Value,
                                GroupExpressions = expValue,
                                IsChildGroup = isChildGroup,
                                IsToggleHidden = isToggleVisibilityHidden
                            });
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Query = string.Empty;
            if (AggregationFields != null)
            {
                foreach (AggregationField aggregationField in AggregationFields)
                {
                    aggregationField.Dispose();
                }
                AggregationFields.Clear();
                AggregationFields = null;
            }
            if (GroupExpressions != null)
            {
                foreach (GroupInformation groupExpr in GroupExpressions)
                {
                    groupExpr.Dispose();
                }
                GroupExpressions.Clear();
                GroupExpressions = null;
            }
            if (ToggleInformation != null)
            {
                ToggleInformation = null;
            }
            if (ChartInformation != null)
            {
                ChartInformation = null;
            }
        }
    }

    public class ChartInformation
    {
        public List<string> CategoryFields { get; set; }
        public List<string> ValueFields { get; set; }
        public List<AggregationField> ChartPropertyFields { get; set; }
        public List<AggregationField> AggregationFields { get; set; }

        public void Dispose()
        {
            CategoryFields = null;
            ValueFields = null;
            ChartPropertyFields = null;
            AggregationFields = null;
        }
    }

    public class ToggleInformation
    {
        public Dictionary<string, bool> ToggleGroupsState { get; set; }
        public bool HasToggle { get; set; }
        public string CurrentToggleGroupKey { get; set; }
    }

    public class AggregationField
    {
        public AggregationField()
        {
            FieldName = string.Empty;
            Scope = string.Empty;
        }
        public string FieldName { get; set; }
        public AggregationType AggregationType { get; set; }
        public string Scope { get; set; }
        public void Dispose()
        {
            FieldName = string.Empty;
        }
    }

    public class GroupInformation
    {
        public GroupInformation()
        {
            GroupName = string.Empty;
            GroupFieldName = string.Empty;
            GroupExpressions = string.Empty;
            IsChildGroup = false;
        }
        public string GroupFieldName { get; set; }
        public string GroupName { get; set; }
        public string GroupExpressions { get; set; }
        public bool IsChildGroup { get; set; }

        public string SortField { get; set; }

        public string SortDirection { get; set; }

        public bool IsToggleHidden { get; set; }
        public void Dispose()
        {
            GroupName = string.Empty;
            GroupFieldName = string.Empty;
            GroupExpressions = string.Empty;
            IsChildGroup = false;
            SortField = string.Empty;
            SortDirection = string.Empty;
        }
    }

    public class Command
    {
        public string Text { get; set; }

        public int Timeout { get; set; }

        public CommandType CommandType { get; set; }

        public List<Parameter> Parameters { get; set; }
    }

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

    public class SchemaDataInfo
    {
        public SchemaTypes QueryingType { get; set; }

        public Dictionary<string, string> SchemaData { get; set; }
    }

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

    public class StoredProcedure
    {
        public List<TableInfo> ProcedureInfo { get; set; }
        public List<SParameter> Parameters { get; set; }
        public System.Collections.Generic.Dictionary<string, object> CustomProperties { get; set; }
    }

    public class DataExtensionBase:IDataExtension
    {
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

    public class ExtensionUtil
    {
        public static List<string> GetDataSetNamesInQuery(string commandText)
        {
            var regexPatten = @"\$BR(?<Name>\w+)\$";
            var dataSetNames = new List<string>();
            try
            {
                while (true)
                {
                    Match match = Regex.Match(commandText, regexPatten);
                    if (!match.Success)
                    {
                        break;
                    }
                    var d = match.Groups["Name"].ToString();
                    dataSetNames.Add(d);
                    commandText = commandText.Replace("$BR" + d + "$", "");
                }
            }
            catch
            {
            }
            return dataSetNames;
        }

        public static string GetCustomProperty(string key,ConnectionProperties connectionProperties)
        {
            string value = string.Empty;
            if (connectionProperties != null && connectionProperties.CustomProperties != null)
            {
                value = connectionProperties.CustomProperties.FirstOrDefault(prop => prop.Name == key)?.Value;
            }
            return value;
        }

        public static IDataExtension GetDataExtensionObject(string dataProvider)
        {
            if (dataProvider.ToLower() == "sql" || dataProvider.ToLower() == "sqlazure" || dataProvider.ToLower() == "amazonrds_sqlserver")
            {
                return new SqlDataExtension();
            }
            else if (dataProvider.ToLower() == "odbc")
            {
                return new OdbcDataExtension();
            }
            else if (dataProvider.ToLower() == "oledb")
            {
                return new OleDbDataExtension();
            }
            else
            {
                return ReportExtensionHelper.GetExtensionObject(dataProvider, ExtensionType.Datasource) as IDataExtension;
            }
        }

        public static string GetDesignStateProperty(System.Collections.Generic.IDictionary<string, object> properties, string key, string defaultValue)
        {
            if (properties != null && properties.TryGetValue(key, out var value) && value != null)
            {
                return value.ToString();
            }
            return defaultValue;
        }
    }
}
