// Stand-in for SQL Server Compact's SqlCeEngine: Upgrade rewrites the database file in the running
// engine's format, which for SQLite (Microsoft.Data.Sqlite) is VACUUM. Own code, written from 001's
// SqlCeDataExtension.
namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Maintenance of a database file.
    /// </summary>
    public class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        /// <summary>
        /// Initializes a new instance of the SqlCeEngine class for the database file of the connection string.
        /// </summary>
        /// <param name="connectionString">Connection string that names the database file</param>
        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Rewrites the database file in the format of the running engine.
        /// </summary>
        public void Upgrade()
        {
            using (SqlCeConnection connection = new SqlCeConnection(this.connectionString))
            {
                connection.Open();
                using (SqlCeCommand command = new SqlCeCommand("VACUUM", connection))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Releases the engine; it holds no open connection between calls.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
