// Stand-in for SQL Server Compact's SqlCeCommand, SqlCeParameterCollection and SqlCeDataAdapter:
// the statement runs on SQLite (Microsoft.Data.Sqlite). Own code, written from 001's SqlCeDataExtension.
namespace System.Data.SqlServerCe
{
    using System.Data.Common;
    using Microsoft.Data.Sqlite;

    /// <summary>
    /// SQL statement to run on a database file.
    /// </summary>
    public class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand command = new SqliteCommand();

        private SqlCeConnection connection;

        /// <summary>
        /// Initializes a new instance of the SqlCeCommand class with the statement.
        /// </summary>
        /// <param name="commandText">SQL statement</param>
        public SqlCeCommand(string commandText)
        {
            this.command.CommandText = commandText;
            this.Parameters = new SqlCeParameterCollection(this.command.Parameters);
        }

        /// <summary>
        /// Initializes a new instance of the SqlCeCommand class with the statement and its connection.
        /// </summary>
        /// <param name="commandText">SQL statement</param>
        /// <param name="connection">Connection to run the statement on</param>
        public SqlCeCommand(string commandText, SqlCeConnection connection) : this(commandText)
        {
            this.Connection = connection;
        }

        /// <inheritdoc />
        public override string CommandText
        {
            get { return this.command.CommandText; }
            set { this.command.CommandText = value; }
        }

        /// <inheritdoc />
        public override int CommandTimeout
        {
            get { return this.command.CommandTimeout; }
            set { this.command.CommandTimeout = value; }
        }

        /// <inheritdoc />
        public override CommandType CommandType
        {
            get { return this.command.CommandType; }
            set { this.command.CommandType = value; }
        }

        /// <summary>
        /// Gets or sets the connection the statement runs on.
        /// </summary>
        public new SqlCeConnection Connection
        {
            get
            {
                return this.connection;
            }

            set
            {
                this.connection = value;
                this.command.Connection = value != null ? value.Inner : null;
            }
        }

        /// <summary>
        /// Gets the parameters of the statement.
        /// </summary>
        public new SqlCeParameterCollection Parameters { get; private set; }

        /// <inheritdoc />
        public override bool DesignTimeVisible { get; set; }

        /// <inheritdoc />
        public override UpdateRowSource UpdatedRowSource
        {
            get { return this.command.UpdatedRowSource; }
            set { this.command.UpdatedRowSource = value; }
        }

        /// <inheritdoc />
        protected override DbConnection DbConnection
        {
            get { return this.Connection; }
            set { this.Connection = (SqlCeConnection)value; }
        }

        /// <inheritdoc />
        protected override DbParameterCollection DbParameterCollection
        {
            get { return this.command.Parameters; }
        }

        /// <inheritdoc />
        protected override DbTransaction DbTransaction
        {
            get { return this.command.Transaction; }
            set { this.command.Transaction = (SqliteTransaction)value; }
        }

        /// <summary>
        /// Runs the statement and reads its rows.
        /// </summary>
        /// <returns>Reader of the rows</returns>
        public new SqlCeDataReader ExecuteReader()
        {
            return this.ExecuteReader(CommandBehavior.Default);
        }

        /// <summary>
        /// Runs the statement and reads its rows.
        /// </summary>
        /// <param name="behavior">Behavior of the reader</param>
        /// <returns>Reader of the rows</returns>
        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new SqlCeDataReader(this.command.ExecuteReader(behavior));
        }

        /// <inheritdoc />
        public override void Cancel()
        {
            this.command.Cancel();
        }

        /// <inheritdoc />
        public override int ExecuteNonQuery()
        {
            return this.command.ExecuteNonQuery();
        }

        /// <inheritdoc />
        public override object ExecuteScalar()
        {
            return this.command.ExecuteScalar();
        }

        /// <inheritdoc />
        public override void Prepare()
        {
            this.command.Prepare();
        }

        /// <inheritdoc />
        protected override DbParameter CreateDbParameter()
        {
            return this.command.CreateParameter();
        }

        /// <inheritdoc />
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return this.ExecuteReader(behavior);
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.command.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Parameters of a statement.
    /// </summary>
    public class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection parameters;

        internal SqlCeParameterCollection(SqliteParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Adds a parameter with its value.
        /// </summary>
        /// <param name="parameterName">Name of the parameter, as the statement names it</param>
        /// <param name="value">Value of the parameter</param>
        /// <returns>Parameter added</returns>
        public DbParameter AddWithValue(string parameterName, object value)
        {
            return this.parameters.AddWithValue(parameterName, value ?? DBNull.Value);
        }
    }

    /// <summary>
    /// Fills a data set with the rows of a statement.
    /// </summary>
    public class SqlCeDataAdapter : DbDataAdapter
    {
        /// <summary>
        /// Initializes a new instance of the SqlCeDataAdapter class with the statement that selects the rows.
        /// </summary>
        /// <param name="selectCommand">Statement that selects the rows</param>
        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            this.SelectCommand = selectCommand;
        }
    }
}
