using System;
using System.Collections.Generic;
using System.Data;
using BoldReports.RDL.DOM;
using BoldReports.Processing;
using BoldReports.Web;

namespace BoldReports.Data 
{
    /// <summary>
    /// Instance to store the data from database
    /// </summary>
    public interface IDataExtension
    {
        /// <summary>
        /// Connection related properties
        /// </summary>
        ConnectionProperties ConnectionProperties { get; set; }
        
        /// <summary>
        /// Determines whether to call the method for preview purpose
        /// </summary>
        bool IsDesignerMode { get; set; }

        /// <summary>
        /// Contains the commnd for the query execution
        /// </summary>
        Command Command { get; set; }

        /// <summary>
        /// Details about the database of the report
        /// </summary>
        BoldReports.RDL.DOM.DataSource DataSource { get; set; }

        /// <summary>
        /// Information about the dataset of the report
        /// </summary>
        BoldReports.RDL.DOM.DataSet DataSet { get; set; }

        /// <summary>
        /// Instance to access the extension helper
        /// </summary>
        ExtensionHelper Helper { get; set; } 

        /// <summary>
        /// Contains the custom parameters from the designer, view points to provide the custom parameters
        /// </summary>
        Dictionary<string, object> CustomProperties { get; set; }

        /// <summary>
        /// Check whether the connection is available
        /// </summary>
        /// <param name="errorMessage">Error message if the connection is not available</param>
        /// <returns>Boolean value returns whether the connection is available or not</returns>
        bool TestConnection(out string errorMessage);

        /// <summary>
        /// Get the list of database from server
        /// </summary>
        /// <param name="errorMessage">Error message if the database is not listed</param>
        /// <returns>Data teble has the list of database</returns>
        DataTable GetDatabases(out string errorMessage);

        /// <summary>
        /// Get the data from the database
        /// </summary>
        /// <param name="errorMessage">Error message if the data is not populated</param>
        /// <returns>Dataset or DataTable object has the data</returns>
        object GetData(out string errorMessage);

        /// <summary>
        /// Get the structure of the table
        /// </summary>
        /// <param name="schemaData">All selected table info</param>
        /// <param name="errorMessage">Error message if the structure is not populated</param>
        /// <returns>Dictionary returns the table name and structure</returns>
        Dictionary<string, SchemaData> GetTableColumns(List<SchemaDataInfo> schemaData, out string errorMessage);

        /// <summary>
        /// Get the table structure
        /// </summary>
        /// <param name="schemaData">Details about the table needed to process</param>
        /// <param name="errorMessage">Error message if there is issue to process</param>
        /// <returns>Structure of the table</returns>
        SchemaData GetDataSourceSchema(SchemaDataInfo schemaData, out string errorMessage);

        /// <summary>
        /// Get join for the tables
        /// </summary>
        /// <param name="tableNames">List of table name needed to find the joins</param>
        /// <param name="errorMessage">Error message if there is issue to process</param>
        /// <returns>List of joins for the tables</returns>
        List<Joiner> ValidateAutoJoin(List<string> tableNames, out string errorMessage);

        /// <summary>
        /// Remove the table from query builder
        /// </summary>
        /// <param name="joinerInfo">Query joiner</param>
        /// <param name="error">Error message if the join is removed</param>
        /// <returns>Details about the join table</returns>
        RemoveTableData RemoveQueryTable(QueryJoinerInfo joinerInfo, out string error);

        /// <summary>
        /// Validate the relationship between the tables and update the currect relation if needed
        /// </summary>
        /// <param name="joins">List of joins</param>
        /// <param name="errorMessage">Error message if there is issue to process</param>
        /// <returns>List of corrected joins for the tables</returns> 
        List<Joiner> ValidateTableRelations(List<Joiner> joins, out string errorMessage);

        /// <summary>
        /// Get the command text for the query
        /// </summary>
        /// <param name="designInfo">Details about the query</param>
        /// <param name="errorMessage">Error message if text is constructed for the query</param>
        /// <returns>Query constructed</returns>
        string GetCommandText(QueryBuilderDesignInfo designInfo, out string errorMessage);

        /// <summary>
        /// Get the structure of the parsed query
        /// </summary>
        /// <param name="errorMessage">Error message if there is issue to process</param>
        /// <returns>Structure of the query</returns>
        object GetQuerySchema(out string errorMessage);

        /// <summary>
        /// Executes an expression that has been defined as part of the RDL file
        /// </summary>
        event ParseExpressionEventHandler ParseExpression;

        /// <summary>
        /// Executes an expression that has been defined as part of the RDL file
        /// </summary>
        event EvaluateExpressionEventHandler EvaluateExpression;
    }
}
