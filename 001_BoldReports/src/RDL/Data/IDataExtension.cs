/*
 * A flat contract for a data source that carries credentials, impersonation, connection string,
 * timeout, provider, query text and parameters as settable properties. It is marked Obsolete, so
 * using it draws a compiler warning rather than an error. ValidateConnection receives the
 * connection string to test, but GetData and GetSchemaData take no arguments, so the properties
 * set beforehand are their only inputs under this contract. It shares its name with
 * BoldReports.Data.IDataExtension, so code importing both namespaces must qualify it.
 */
using System;
using System.Collections.Generic;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Instance to store the data from database
    /// </summary>
    [Obsolete("IDataExtension")]
    public interface IDataExtension
    {
        /// <summary>
        /// username of the db server
        /// </summary>
        string Username
        {
            get;
            set;
        }

        /// <summary>
        /// password of the db server
        /// </summary>
        string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Impersonation user name 
        /// </summary>
        string Impersonate
        {
            get;
            set;
        }
        /// <summary>
        /// Define whether integrated security is enabled or not
        /// </summary>
        bool IntegratedSecurity
        {
            get;
            set;
        }
        /// <summary>
        /// Connection string calculated based on the properties
        /// </summary>
        string ConnectionString
        {
            get;
            set;
        }
        /// <summary>
        /// Connection time out for server
        /// </summary>
        int ConnectionTimeout
        {
            get;
            set;
        }
        /// <summary>
        /// Query to be executed in database
        /// </summary>
        string CommandText
        {
            get;
            set;
        }
        /// <summary>
        /// Type of the connection to be created
        /// </summary>
        string DataProvider
        {
            get;
            set;
        }
        /// <summary>
        /// List of parameters to be supplied for query execution
        /// </summary>
        Dictionary<string, object> QueryParameters
        {
            // Keys are parameter names as strings and values are untyped objects; the contract
            // does not say how they bind to the command text.
            get;
            set;
        }
        /// <summary>
        /// Define whether the conenction to server is successful or not
        /// </summary>
        /// <param name="connectionString">Connection string to be tested</param>
        /// <returns>bool value to check whether the connection is valid or not</returns>
        bool ValidateConnection(string connectionString);
        /// <summary>
        /// Get the data from the query executed in database
        /// </summary>
        /// <returns>Find the data from the database</returns>
        object GetData();
        /// <summary>
        /// Get the schema of the query from database
        /// </summary>
        /// <returns>Find the structure of the query from the database</returns>
        object GetSchemaData();
    }
}
