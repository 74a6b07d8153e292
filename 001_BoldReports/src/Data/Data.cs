using System;
using System.Linq;
using BoldReports.Processing;
using System.Data;

namespace BoldReports.Data
{
    /// <summary>
    /// Command type to execute the query
    /// </summary>
    public enum CommandType
    {
        /// <summary>
        /// Text needs to be executed as single text
        /// </summary>
        Text = 0,

        /// <summary>
        /// Stored procedure to be executed from database
        /// </summary>
        StoredProcedure = 1,

        /// <summary>
        /// Table to be executed as a whole
        /// </summary>
        TableDirect = 2
    }

    /// <summary>
    /// Tye of the type for join to be created
    /// </summary>
    public enum JoinType
    {
        /// <summary>
        /// Inner join
        /// </summary>
        Inner = 0,

        /// <summary>
        /// Left join
        /// </summary>
        LeftOuter = 1,

        /// <summary>
        /// Right join
        /// </summary>
        RightOuter = 2,

        /// <summary>
        /// Full join
        /// </summary>
        FullOuter = 3
    }

    /// <summary>
    /// Type of the authentication to connect to server
    /// </summary>
    public enum SecurityType
    {
        /// <summary>
        /// No authentication needed
        /// </summary>
        None = 0,

        /// <summary>
        /// Authentication based on Windows domain only
        /// </summary>
        Integrated = 1,

        /// <summary>
        /// Authentication based on database only
        /// </summary>
        DataBase = 2,

        /// <summary>
        /// Authentication based on Windows and database
        /// </summary>
        Windows = 3
    }

    /// <summary>
    /// Type of the schema item listed by the data source
    /// </summary>
    public enum SchemaTypes
    {
        /// <summary>
        /// Group of schema items such as tables, views or procedures
        /// </summary>
        Schema = 0,

        /// <summary>
        /// Database schema that owns the tables
        /// </summary>
        DataBase = 1,

        /// <summary>
        /// Table of the database
        /// </summary>
        Table = 2,

        /// <summary>
        /// View of the database
        /// </summary>
        View = 3,

        /// <summary>
        /// Stored procedure of the database
        /// </summary>
        Procedure = 4,

        /// <summary>
        /// Column of a table or view
        /// </summary>
        Field = 5,

        /// <summary>
        /// Parameter of a stored procedure
        /// </summary>
        Method = 6,

        /// <summary>
        /// Schema items filtered by a search text
        /// </summary>
        Filter = 7,

        /// <summary>
        /// Whole schema of the data source
        /// </summary>
        All = 8
    }
}
