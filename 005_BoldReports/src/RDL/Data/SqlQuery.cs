/*
 * Holds fixed strings for SQL Server metadata work: the names of schema-object categories, and a
 * catalog query that lists foreign-key links between named tables.
 */
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Category names kept as plain string constants. Because they are const, their values are
    /// copied into any code that uses them at compile time.
    /// </summary>
    [JsonObject]
    internal class SqlConstant
    {
        public const string DATABASES = "Databases";
        public const string TABLES = "Tables";
        public const string COLUMNS = "Columns";
        public const string VIEWS = "Views";
        public const string PROCEDURES = "Procedures";
        public const string PROCEDUREPARAMETERS = "ProcedureParameters";
        public const string FOREIGNKEYS = "ForeignKeys";
        public const string INDEXCOL = "IndexColumns";
    }
    internal class SqlQuery
    {
        /// <summary>
        /// Composite format string in which {0} is filled once but used twice, so both the
        /// referencing and the referenced table must appear in the same list. Each row gives the
        /// referenced side as Left and the referencing side as Right, with a fixed InnerJoin, and
        /// self-references are excluded.
        /// </summary>
        public const string TABLE_RELATION = @"select schema_name(t2.schema_id) AS LeftSchema, object_name(f.referenced_object_id) AS LeftTable,
                                Col_name(fc.referenced_object_id, fc.referenced_column_id) AS 'LeftFields',
                                'InnerJoin' as RelationShip,
                                schema_name(f.schema_id) AS RightSchema, object_name(f.parent_object_id) AS RightTable,
                                Col_name(fc.parent_object_id, fc.parent_column_id) As 'RightFields'
                                from sys.foreign_keys f
                                inner join sys.foreign_key_columns as fc
                                on f.object_id = fc.constraint_object_id
                                JOIN sys.tables t2
                                ON t2.object_id = f.referenced_object_id
                                where object_name(f.parent_object_id) in ({0})
                                and object_name(f.referenced_object_id) in ({0})
                                and f.parent_object_id <> f.referenced_object_id";
    }
}
