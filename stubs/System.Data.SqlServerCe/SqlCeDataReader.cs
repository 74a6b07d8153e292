// Stand-in for SQL Server Compact's SqlCeDataReader: reads the rows SQLite (Microsoft.Data.Sqlite)
// returns. Own code, written from 001's SqlCeDataExtension.
namespace System.Data.SqlServerCe
{
    using System.Collections;
    using System.Data.Common;

    /// <summary>
    /// Reader of the rows of a statement.
    /// </summary>
    public class SqlCeDataReader : DbDataReader
    {
        /// <summary>
        /// In this stub every value, field type and type name comes straight from the wrapped
        /// Microsoft.Data.Sqlite reader, so results follow SQLite's storage classes (an INTEGER
        /// column reads as Int64 and GetFieldType gives long), unlike SQL Server Compact's
        /// SqlCeDataReader, which returns each column's declared SQL Server Compact type (an int
        /// column reads as Int32).
        /// </summary>
        private readonly DbDataReader reader;

        internal SqlCeDataReader(DbDataReader reader)
        {
            this.reader = reader;
        }

        /// <inheritdoc />
        public override int Depth { get { return this.reader.Depth; } }

        /// <inheritdoc />
        public override int FieldCount { get { return this.reader.FieldCount; } }

        /// <inheritdoc />
        public override bool HasRows { get { return this.reader.HasRows; } }

        /// <inheritdoc />
        public override bool IsClosed { get { return this.reader.IsClosed; } }

        /// <inheritdoc />
        public override int RecordsAffected { get { return this.reader.RecordsAffected; } }

        /// <inheritdoc />
        public override object this[int ordinal] { get { return this.reader[ordinal]; } }

        /// <inheritdoc />
        public override object this[string name] { get { return this.reader[name]; } }

        /// <inheritdoc />
        public override bool Read() { return this.reader.Read(); }

        /// <inheritdoc />
        public override bool NextResult() { return this.reader.NextResult(); }

        /// <inheritdoc />
        public override void Close() { this.reader.Close(); }

        /// <inheritdoc />
        public override DataTable GetSchemaTable() { return this.reader.GetSchemaTable(); }

        /// <inheritdoc />
        public override string GetName(int ordinal) { return this.reader.GetName(ordinal); }

        /// <inheritdoc />
        public override int GetOrdinal(string name) { return this.reader.GetOrdinal(name); }

        /// <inheritdoc />
        public override string GetDataTypeName(int ordinal) { return this.reader.GetDataTypeName(ordinal); }

        /// <inheritdoc />
        public override Type GetFieldType(int ordinal) { return this.reader.GetFieldType(ordinal); }

        /// <inheritdoc />
        public override object GetValue(int ordinal) { return this.reader.GetValue(ordinal); }

        /// <inheritdoc />
        public override int GetValues(object[] values) { return this.reader.GetValues(values); }

        /// <inheritdoc />
        public override bool IsDBNull(int ordinal) { return this.reader.IsDBNull(ordinal); }

        /// <inheritdoc />
        public override bool GetBoolean(int ordinal) { return this.reader.GetBoolean(ordinal); }

        /// <inheritdoc />
        public override byte GetByte(int ordinal) { return this.reader.GetByte(ordinal); }

        /// <inheritdoc />
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return this.reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }

        /// <inheritdoc />
        public override char GetChar(int ordinal) { return this.reader.GetChar(ordinal); }

        /// <inheritdoc />
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return this.reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }

        /// <inheritdoc />
        public override DateTime GetDateTime(int ordinal) { return this.reader.GetDateTime(ordinal); }

        /// <inheritdoc />
        public override decimal GetDecimal(int ordinal) { return this.reader.GetDecimal(ordinal); }

        /// <inheritdoc />
        public override double GetDouble(int ordinal) { return this.reader.GetDouble(ordinal); }

        /// <inheritdoc />
        public override float GetFloat(int ordinal) { return this.reader.GetFloat(ordinal); }

        /// <inheritdoc />
        public override Guid GetGuid(int ordinal) { return this.reader.GetGuid(ordinal); }

        /// <inheritdoc />
        public override short GetInt16(int ordinal) { return this.reader.GetInt16(ordinal); }

        /// <inheritdoc />
        public override int GetInt32(int ordinal) { return this.reader.GetInt32(ordinal); }

        /// <inheritdoc />
        public override long GetInt64(int ordinal) { return this.reader.GetInt64(ordinal); }

        /// <inheritdoc />
        public override string GetString(int ordinal) { return this.reader.GetString(ordinal); }

        /// <inheritdoc />
        public override IEnumerator GetEnumerator() { return this.reader.GetEnumerator(); }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.reader.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
