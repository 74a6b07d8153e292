namespace BoldReports.RDL.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using BoldReports.Data;

    /// <summary>
    /// Reads the schema of a SQL Server database for the query designer: the tables, views and stored
    /// procedures by database schema, the columns of a table or view and the parameters of a procedure.
    /// </summary>
    internal class SqlSchema
    {
        /// <summary>
        /// Gets the tables, views and stored procedures of the database, grouped by database schema.
        /// </summary>
        /// <param name="extension">Extension connected to the database</param>
        /// <returns>Schema of the database; the columns and parameters load on demand</returns>
        internal SchemaData GetSchemaList(SqlDataExtension extension)
        {
            return this.GetSchema(extension, null);
        }

        /// <summary>
        /// Gets the schema items whose name contains the text of the "Name" entry.
        /// </summary>
        /// <param name="schemaData">Search text under "Name"</param>
        /// <param name="extension">Extension connected to the database</param>
        /// <returns>Schema of the database with the matching items</returns>
        internal SchemaData GetFilteredSchema(Dictionary<string, string> schemaData, SqlDataExtension extension)
        {
            string filter;
            return this.GetSchema(extension, schemaData != null && schemaData.TryGetValue("Name", out filter) ? filter ?? string.Empty : string.Empty);
        }

        /// <summary>
        /// Gets the children of a schema item: the columns of a table or view, the parameters of a procedure.
        /// </summary>
        /// <param name="schemaType">Type of the schema item</param>
        /// <param name="schemaData">Database schema of the item under "RootSchema" and its name under "Name"</param>
        /// <param name="extension">Extension connected to the database</param>
        /// <returns>Schema item with its children</returns>
        internal SchemaData GetLazySchema(SchemaTypes schemaType, Dictionary<string, string> schemaData, SqlDataExtension extension)
        {
            if (schemaType != SchemaTypes.Table && schemaType != SchemaTypes.View && schemaType != SchemaTypes.Procedure)
            {
                return this.GetSchemaList(extension);
            }

            string owner, name;
            schemaData.TryGetValue("RootSchema", out owner);
            schemaData.TryGetValue("Name", out name);
            SchemaData item = new SchemaData() { SchemaType = schemaType, Name = name, Data = new List<SchemaData>(), hasChildLoaded = true };
            using (SqlConnection connection = new SqlConnection(extension.GetConnectionString()))
            {
                connection.Open();
                if (schemaType == SchemaTypes.Procedure)
                {
                    foreach (DataRow row in connection.GetSchema(SqlConstant.PROCEDUREPARAMETERS, new string[] { null, owner, name, null }).Rows.Cast<DataRow>().OrderBy(row => Convert.ToInt32(row["ORDINAL_POSITION"])))
                    {
                        item.Data.Add(new SchemaData()
                        {
                            SchemaType = SchemaTypes.Method,
                            Name = row["PARAMETER_NAME"].ToString(),
                            Parameter = new ProcParameter() { IsInput = row["PARAMETER_MODE"].ToString() == "IN", DataType = row["DATA_TYPE"].ToString() },
                            hasChildLoaded = true
                        });
                    }
                }
                else
                {
                    foreach (DataRow row in connection.GetSchema(SqlConstant.COLUMNS, new string[] { null, owner, name, null }).Rows.Cast<DataRow>().OrderBy(row => Convert.ToInt32(row["ORDINAL_POSITION"])))
                    {
                        item.Data.Add(new SchemaData()
                        {
                            SchemaType = SchemaTypes.Field,
                            Name = row["COLUMN_NAME"].ToString(),
                            Field = new Column() { DataType = row["DATA_TYPE"].ToString(), IsNullable = row["IS_NULLABLE"].ToString() == "YES" },
                            hasChildLoaded = true
                        });
                    }
                }
            }

            return item;
        }

        private SchemaData GetSchema(SqlDataExtension extension, string filter)
        {
            using (SqlConnection connection = new SqlConnection(extension.GetConnectionString()))
            {
                connection.Open();
                SchemaData database = new SchemaData() { SchemaType = SchemaTypes.All, Name = connection.Database, Data = new List<SchemaData>(), hasChildLoaded = true };
                DataTable tables = connection.GetSchema(SqlConstant.TABLES);
                database.Data.Add(this.GetItems(SqlConstant.TABLES, SchemaTypes.Table, tables.Rows.Cast<DataRow>().Where(row => row["TABLE_TYPE"].ToString() == "BASE TABLE"), "TABLE_SCHEMA", "TABLE_NAME", filter));
                database.Data.Add(this.GetItems(SqlConstant.VIEWS, SchemaTypes.View, connection.GetSchema(SqlConstant.VIEWS).Rows.Cast<DataRow>(), "TABLE_SCHEMA", "TABLE_NAME", filter));
                DataTable procedures = connection.GetSchema(SqlConstant.PROCEDURES);
                database.Data.Add(this.GetItems(SqlConstant.PROCEDURES, SchemaTypes.Procedure, procedures.Rows.Cast<DataRow>().Where(row => row["ROUTINE_TYPE"].ToString() == "PROCEDURE"), "ROUTINE_SCHEMA", "ROUTINE_NAME", filter));
                return database;
            }
        }

        /// <summary>
        /// Groups the items of one kind by their database schema.
        /// </summary>
        private SchemaData GetItems(string groupName, SchemaTypes itemType, IEnumerable<DataRow> rows, string ownerColumn, string nameColumn, string filter)
        {
            SchemaData group = new SchemaData() { SchemaType = SchemaTypes.Schema, Name = groupName, Data = new List<SchemaData>(), hasChildLoaded = true };
            foreach (IGrouping<string, DataRow> owner in rows.Where(row => string.IsNullOrEmpty(filter) || row[nameColumn].ToString().IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                .GroupBy(row => row[ownerColumn].ToString()).OrderBy(item => item.Key))
            {
                group.Data.Add(new SchemaData()
                {
                    SchemaType = SchemaTypes.DataBase,
                    Name = owner.Key,
                    Data = owner.Select(row => new SchemaData() { SchemaType = itemType, Name = row[nameColumn].ToString(), hasChildLoaded = false }).OrderBy(item => item.Name).ToList(),
                    hasChildLoaded = true
                });
            }

            return group;
        }
    }
}
