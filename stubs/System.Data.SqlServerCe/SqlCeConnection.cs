// Stand-in for SQL Server Compact's SqlCeConnection: opens the .sdf file named by "Data Source" as a
// SQLite database (Microsoft.Data.Sqlite). Own code, written from 001's SqlCeDataExtension. A SQLite
// file holds no password, so the "Password" of the connection string is not passed on; a file that
// does not exist is not created (SQL Server Compact fails to open it too).
namespace System.Data.SqlServerCe
{
    using System.Data.Common;
    using Microsoft.Data.Sqlite;

    /// <summary>
    /// Connection to a database file.
    /// </summary>
    public class SqlCeConnection : DbConnection
    {
        private string connectionString;

        /// <summary>
        /// Initializes a new instance of the SqlCeConnection class with the connection string.
        /// </summary>
        /// <param name="connectionString">Connection string that names the database file by "Data Source"</param>
        public SqlCeConnection(string connectionString)
        {
            this.Inner = new SqliteConnection();
            this.ConnectionString = connectionString;
        }

        internal SqliteConnection Inner { get; private set; }

        /// <inheritdoc />
        public override string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            set
            {
                this.connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder() { ConnectionString = value };
                object dataSource;
                this.Inner.ConnectionString = new SqliteConnectionStringBuilder()
                {
                    DataSource = builder.TryGetValue("Data Source", out dataSource) ? Convert.ToString(dataSource) : string.Empty,
                    Mode = SqliteOpenMode.ReadWrite
                }.ToString();
            }
        }

        /// <inheritdoc />
        public override string Database
        {
            get { return this.Inner.Database; }
        }

        /// <inheritdoc />
        public override string DataSource
        {
            get { return this.Inner.DataSource; }
        }

        /// <inheritdoc />
        public override string ServerVersion
        {
            get { return this.Inner.ServerVersion; }
        }

        /// <inheritdoc />
        public override ConnectionState State
        {
            get { return this.Inner.State; }
        }

        /// <summary>
        /// Creates a command on this connection.
        /// </summary>
        /// <returns>Command of this connection</returns>
        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        /// <inheritdoc />
        public override void ChangeDatabase(string databaseName)
        {
            this.Inner.ChangeDatabase(databaseName);
        }

        /// <inheritdoc />
        public override void Open()
        {
            this.Inner.Open();
        }

        /// <inheritdoc />
        public override void Close()
        {
            this.Inner.Close();
        }

        /// <inheritdoc />
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return this.Inner.BeginTransaction(isolationLevel);
        }

        /// <inheritdoc />
        protected override DbCommand CreateDbCommand()
        {
            return this.CreateCommand();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Inner.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
