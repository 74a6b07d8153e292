// Part of the SQL Server stand-in (see Program.cs): one client connection speaking TDS 7.4. Each login opens a
// PostgreSQL session with the login's user, password and database; batches and RPC calls run there and their
// rows go back as TDS column metadata and rows.
namespace SqlServer
{
    using System.Data.SqlTypes;
    using System.Globalization;
    using System.Net.Sockets;
    using System.Text;
    using Npgsql;
    using NpgsqlTypes;

    /// <summary>
    /// One client connection: reads TDS messages and answers them.
    /// </summary>
    internal class TdsSession
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;

        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        /// <summary>SQL_Latin1_General_CP1_CI_AS</summary>
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient client;

        private readonly NetworkStream stream;

        private readonly string postgres;

        private int packetSize = 4096;

        private NpgsqlConnection connection;

        /// <summary>
        /// Initializes a new instance of the TdsSession class.
        /// </summary>
        /// <param name="client">Accepted client connection</param>
        /// <param name="postgres">Npgsql connection string of the PostgreSQL server (its database is the default one)</param>
        internal TdsSession(TcpClient client, string postgres)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.postgres = postgres;
        }

        /// <summary>
        /// Answers the client's messages until it closes the connection.
        /// </summary>
        internal void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = this.ReadMessage(out type)) != null)
                {
                    byte[] response;
                    try
                    {
                        // An attention is only acknowledged: each request has run to its end
                        // before the next message is read, so nothing is cancelled, whereas SQL
                        // Server stops the running batch.
                        response = type == PreLogin ? PreLoginResponse() : type == Login7 ? this.Login(message) : type == SqlBatch ? this.Batch(message)
                            : type == Rpc ? this.Call(message) : type == Attention ? Done(0xFD, DoneAttention, 0, 0)
                            : Failure(0xFD, 50000, "The stand-in answers no TDS messages of type " + type + ".");
                    }
                    catch (Exception ex) when (!(ex is IOException))
                    {
                        response = Failure(0xFD, 50000, ex.Message);
                    }

                    this.Send(response);
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                this.connection?.Dispose();
                this.client.Dispose();
            }
        }

        private byte[] ReadMessage(out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!this.ReadFully(header))
                {
                    return null;
                }

                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!this.ReadFully(body))
                {
                    return null;
                }

                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                {
                    return message.ToArray();
                }
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = this.stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }

                read += count;
            }

            return true;
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packet = 1;
            do
            {
                int count = Math.Min(this.packetSize - 8, payload.Length - offset);
                bool last = offset + count >= payload.Length;
                int length = count + 8;
                // The SPID bytes of the header are always 51 here, whereas SQL Server gives each
                // session its own SPID.
                this.stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)(length >> 8), (byte)length, 0, 51, packet++, 0 }, 0, 8);
                this.stream.Write(payload, offset, count);
                offset += count;
            }
            while (offset < payload.Length);
        }

        /// <summary>
        /// Version 16.0.1000, encryption not supported, no instance check, no MARS.
        /// </summary>
        private static byte[] PreLoginResponse()
        {
            // Encryption is answered as not supported, so the client goes on without a TLS
            // handshake, whereas SQL Server can negotiate TLS at this step.
            byte[][] options = { new byte[] { 16, 0, 0x03, 0xE8, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
            var response = new List<byte>();
            int offset = options.Length * 5 + 1;
            for (int index = 0; index < options.Length; index++)
            {
                response.AddRange(new byte[] { (byte)index, (byte)(offset >> 8), (byte)offset, (byte)(options[index].Length >> 8), (byte)options[index].Length });
                offset += options[index].Length;
            }

            response.Add(0xFF);
            foreach (byte[] option in options)
            {
                response.AddRange(option);
            }

            return response.ToArray();
        }

        /// <summary>
        /// Logs in to PostgreSQL with the LOGIN7 record's user, password and database.
        /// </summary>
        private byte[] Login(byte[] login)
        {
            this.packetSize = Math.Clamp(BitConverter.ToInt32(login, 8), 512, 32767);
            string user = LoginString(login, 40, false);
            string password = LoginString(login, 44, true);
            string database = LoginString(login, 68, false);
            var builder = new NpgsqlConnectionStringBuilder(this.postgres) { Username = user, Password = password, SearchPath = "dbo,public" };
            if (!string.IsNullOrEmpty(database))
            {
                builder.Database = database;
            }

            this.connection = new NpgsqlConnection(builder.ConnectionString);
            try
            {
                this.connection.Open();
            }
            catch (Exception ex)
            {
                this.connection.Dispose();
                this.connection = null;
                return ex is PostgresException && ((PostgresException)ex).SqlState == "3D000"
                    ? Failure(0xFD, 4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11)
                    : Failure(0xFD, 18456, "Login failed for user '" + user + "'.", 14);
            }

            var tokens = new TokenWriter();
            tokens.EnvChange(1, builder.Database, "master");
            tokens.Byte(0xE3).UShort(8).Byte(7).Byte(5).Bytes(Collation).Byte(0);
            string program = "Microsoft SQL Server";
            // The login acknowledgement always names TDS 7.4, whatever version the client asked
            // for, while SQL Server answers with a version the client can use.
            tokens.Byte(0xAD).UShort(1 + 4 + 1 + program.Length * 2 + 4).Byte(1).Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }).BVarChar(program).Bytes(new byte[] { 16, 0, 0x03, 0xE8 });
            tokens.EnvChange(4, this.packetSize.ToString(CultureInfo.InvariantCulture), "4096");
            tokens.Done(0xFD, 0, 0, 0);
            return tokens.ToArray();
        }

        private static string LoginString(byte[] login, int position, bool password)
        {
            int offset = BitConverter.ToUInt16(login, position);
            int length = BitConverter.ToUInt16(login, position + 2) * 2;
            var bytes = new byte[length];
            Array.Copy(login, offset, bytes, 0, length);
            if (password)
            {
                for (int index = 0; index < length; index++)
                {
                    int value = bytes[index] ^ 0xA5;
                    bytes[index] = (byte)(((value & 0x0F) << 4) | (value >> 4));
                }
            }

            return Encoding.Unicode.GetString(bytes);
        }

        private static int SkipHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private byte[] Batch(byte[] message)
        {
            int start = SkipHeaders(message);
            string text = Encoding.Unicode.GetString(message, start, message.Length - start);
            var tokens = new TokenWriter();
            this.Execute(tokens, text, new List<NpgsqlParameter>(), false);
            return tokens.ToArray();
        }

        /// <summary>
        /// Runs an RPC call: sp_executesql (statement, declarations, values) or a stored procedure by name.
        /// </summary>
        private byte[] Call(byte[] message)
        {
            var reader = new TdsReader(message, SkipHeaders(message));
            int nameLength = reader.UShort();
            // A procedure given by an ID other than sp_executesql's becomes the name "#", so such
            // a call (sp_prepare and the like, which SQL Server runs) fails when PostgreSQL parses
            // the SELECT built for it below.
            string procedure = nameLength == 0xFFFF ? (reader.UShort() == 10 ? "sp_executesql" : "#") : reader.UnicodeString(nameLength);
            reader.UShort();
            var values = new List<KeyValuePair<string, object>>();
            var parameters = new List<NpgsqlParameter>();
            while (!reader.End && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
            {
                string name = reader.UnicodeString(reader.Byte());
                // The status flags are skipped, so output parameters are taken as input only and
                // never come back in the RETURNVALUE tokens that SQL Server sends for them.
                reader.Byte();
                NpgsqlParameter parameter = reader.Parameter();
                values.Add(new KeyValuePair<string, object>(name, parameter.Value));
                parameter.ParameterName = name.TrimStart('@');
                parameters.Add(parameter);
            }

            string text;
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                text = values.Count > 0 ? values[0].Value as string : string.Empty;
                parameters = parameters.Skip(2).ToList();
            }
            else
            {
                // A stored procedure becomes a call of a PostgreSQL function with its arguments in
                // the order they were sent, whereas SQL Server matches named parameters by name.
                text = "SELECT * FROM " + procedure + "(" + string.Join(", ", parameters.Select(parameter => "@" + parameter.ParameterName)) + ")";
            }

            var tokens = new TokenWriter();
            this.Execute(tokens, text, parameters, true);
            return tokens.ToArray();
        }

        private void Execute(TokenWriter tokens, string text, List<NpgsqlParameter> parameters, bool procedure)
        {
            byte done = procedure ? (byte)0xFF : (byte)0xFD;
            string translated = TSql.Translate(text);
            long affected = 0;
            try
            {
                using (var command = new NpgsqlCommand(translated, this.connection))
                {
                    command.Parameters.AddRange(parameters.ToArray());
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                int rows = this.WriteResult(tokens, reader, text, translated);
                                tokens.Done(done, DoneMore | DoneCount, 0xC1, rows);
                            }
                        }
                        while (reader.NextResult());
                        affected = Math.Max(reader.RecordsAffected, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every PostgreSQL error is reported as number 50000 with severity 16, not with
                // the number and severity SQL Server would give the same failure.
                tokens.Error(50000, ex is PostgresException ? ((PostgresException)ex).MessageText : ex.Message, 16);
                if (procedure)
                {
                    tokens.Byte(0x79).Int(-6);
                }

                tokens.Done(procedure ? (byte)0xFE : (byte)0xFD, DoneError, 0, 0);
                return;
            }

            if (procedure)
            {
                // The return status is always 0, whatever the procedure did, whereas SQL Server
                // sends the procedure's RETURN value here.
                tokens.Byte(0x79).Int(0);
                tokens.Done(0xFE, DoneCount, 0xE0, affected);
            }
            else
            {
                tokens.Done(0xFD, DoneCount, 0, affected);
            }
        }

        private static byte[] Failure(byte done, int number, string message, byte severity = 16)
        {
            var tokens = new TokenWriter();
            tokens.Error(number, message, severity);
            tokens.Done(done, DoneError, 0, 0);
            return tokens.ToArray();
        }

        /// <summary>
        /// Writes the column metadata and the rows of the reader's current result.
        /// </summary>
        /// <returns>Number of rows</returns>
        private int WriteResult(TokenWriter tokens, NpgsqlDataReader reader, string text, string translated)
        {
            var columns = new List<Column>();
            var schema = reader.GetColumnSchema();
            for (int index = 0; index < reader.FieldCount; index++)
            {
                columns.Add(new Column(TSql.ColumnName(reader.GetName(index), text, translated), reader.GetFieldType(index), reader.GetDataTypeName(index), schema[index].NumericScale));
            }

            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                for (int index = 0; index < row.Length; index++)
                {
                    row[index] = reader.IsDBNull(index) ? null : columns[index].Value(reader.GetValue(index));
                }

                rows.Add(row);
            }

            tokens.Byte(0x81).UShort(columns.Count);
            for (int index = 0; index < columns.Count; index++)
            {
                columns[index].Measure(rows.Select(row => row[index]));
                // Every column goes out with user type 0 and the nullable flag set, whatever its
                // definition, whereas SQL Server reports each column's real nullability.
                tokens.Int(0).UShort(0x0001);
                columns[index].WriteType(tokens);
                tokens.BVarChar(columns[index].Name);
            }

            foreach (object[] row in rows)
            {
                tokens.Byte(0xD1);
                for (int index = 0; index < columns.Count; index++)
                {
                    columns[index].WriteValue(tokens, row[index]);
                }
            }

            return rows.Count;
        }

        private static byte[] Done(byte token, ushort status, ushort command, long rows)
        {
            var tokens = new TokenWriter();
            tokens.Done(token, status, command, rows);
            return tokens.ToArray();
        }

        /// <summary>
        /// A result column with its TDS type, chosen from the PostgreSQL column's .NET type.
        /// </summary>
        private class Column
        {
            private readonly Type type;

            private readonly string typeName;

            private int scale;

            private bool large;

            internal Column(string name, Type type, string typeName, int? scale)
            {
                this.Name = name;
                this.type = type == typeof(uint) ? typeof(long) : type;
                this.typeName = typeName;
                this.scale = scale ?? -1;
            }

            internal string Name { get; }

            private bool IsText
            {
                get { return !(this.IsInteger || this.type == typeof(bool) || this.type == typeof(float) || this.type == typeof(double) || this.type == typeof(decimal) || this.type == typeof(DateTime) || this.IsTime || this.type == typeof(Guid) || this.type == typeof(byte[])); }
            }

            private bool IsInteger
            {
                get { return this.type == typeof(short) || this.type == typeof(int) || this.type == typeof(long); }
            }

            private bool IsTime
            {
                get { return this.type == typeof(TimeSpan) && this.typeName.StartsWith("time", StringComparison.Ordinal); }
            }

            internal object Value(object value)
            {
                return this.type == typeof(long) && value is uint ? (long)(uint)value
                    : this.IsText ? Convert.ToString(value is Array ? string.Join(",", ((Array)value).Cast<object>()) : value, CultureInfo.InvariantCulture)
                    : value;
            }

            /// <summary>
            /// Chooses the decimal scale (when PostgreSQL gave none) and the text and binary widths from the rows.
            /// </summary>
            internal void Measure(IEnumerable<object> values)
            {
                if (this.type == typeof(decimal) && this.scale < 0)
                {
                    this.scale = values.Where(value => value != null).Select(value => (decimal.GetBits((decimal)value)[3] >> 16) & 0xFF).DefaultIfEmpty(0).Max();
                }

                this.large = values.Any(value => (value as string)?.Length > 4000 || (value as byte[])?.Length > 8000);
            }

            internal void WriteType(TokenWriter tokens)
            {
                if (this.IsInteger)
                {
                    tokens.Byte(0x26).Byte((byte)this.Size());
                }
                else if (this.type == typeof(bool))
                {
                    tokens.Byte(0x68).Byte(1);
                }
                else if (this.type == typeof(float) || this.type == typeof(double))
                {
                    tokens.Byte(0x6D).Byte((byte)this.Size());
                }
                else if (this.type == typeof(decimal))
                {
                    // Decimals always go out with precision 38 and, when PostgreSQL gave no scale,
                    // the largest scale among the rows, not the precision and scale SQL Server
                    // would report for the column.
                    tokens.Byte(0x6C).Byte(17).Byte(38).Byte((byte)Math.Min(this.scale, 38));
                }
                else if (this.type == typeof(DateTime))
                {
                    tokens.Byte(this.typeName == "date" ? (byte)0x28 : (byte)0x2A);
                    if (this.typeName != "date")
                    {
                        tokens.Byte(7);
                    }
                }
                else if (this.IsTime)
                {
                    tokens.Byte(0x29).Byte(7);
                }
                else if (this.type == typeof(Guid))
                {
                    tokens.Byte(0x24).Byte(16);
                }
                else if (this.type == typeof(byte[]))
                {
                    tokens.Byte(0xA5).UShort(this.large ? 0xFFFF : 8000);
                }
                else
                {
                    // Every other type, varchar and char included, is described as nvarchar(4000),
                    // or nvarchar(max) when any value in the result is longer, instead of the
                    // declared type and length that SQL Server reports; binary columns likewise
                    // get varbinary(8000) or varbinary(max).
                    tokens.Byte(0xE7).UShort(this.large ? 0xFFFF : 8000).Bytes(Collation);
                }
            }

            private int Size()
            {
                return this.type == typeof(short) ? 2 : this.type == typeof(int) || this.type == typeof(float) ? 4 : 8;
            }

            internal void WriteValue(TokenWriter tokens, object value)
            {
                if (this.IsText || this.type == typeof(byte[]))
                {
                    byte[] bytes = value == null ? null : value as byte[] ?? Encoding.Unicode.GetBytes((string)value);
                    if (this.large)
                    {
                        tokens.Long(bytes == null ? -1 : bytes.Length);
                        if (bytes != null)
                        {
                            if (bytes.Length > 0)
                            {
                                tokens.Int(bytes.Length).Bytes(bytes);
                            }

                            tokens.Int(0);
                        }
                    }
                    else
                    {
                        tokens.UShort(bytes == null ? 0xFFFF : bytes.Length);
                        if (bytes != null)
                        {
                            tokens.Bytes(bytes);
                        }
                    }

                    return;
                }

                if (value == null)
                {
                    tokens.Byte(0);
                }
                else if (this.IsInteger)
                {
                    long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                    tokens.Byte((byte)this.Size()).Bytes(BitConverter.GetBytes(number).Take(this.Size()).ToArray());
                }
                else if (this.type == typeof(bool))
                {
                    tokens.Byte(1).Byte((bool)value ? (byte)1 : (byte)0);
                }
                else if (this.type == typeof(float))
                {
                    tokens.Byte(4).Bytes(BitConverter.GetBytes((float)value));
                }
                else if (this.type == typeof(double))
                {
                    tokens.Byte(8).Bytes(BitConverter.GetBytes((double)value));
                }
                else if (this.type == typeof(decimal))
                {
                    SqlDecimal number = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)value), 38, Math.Min(this.scale, 38));
                    tokens.Byte(17).Byte(number.IsPositive ? (byte)1 : (byte)0);
                    foreach (int part in number.Data)
                    {
                        tokens.Int(part);
                    }
                }
                else if (this.type == typeof(DateTime))
                {
                    var date = (DateTime)value;
                    if (this.typeName != "date")
                    {
                        tokens.Byte(8).Bytes(BitConverter.GetBytes(date.TimeOfDay.Ticks).Take(5).ToArray());
                    }
                    else
                    {
                        tokens.Byte(3);
                    }

                    tokens.Bytes(BitConverter.GetBytes((date.Date - DateTime.MinValue).Days).Take(3).ToArray());
                }
                else if (this.IsTime)
                {
                    tokens.Byte(5).Bytes(BitConverter.GetBytes(((TimeSpan)value).Ticks).Take(5).ToArray());
                }
                else
                {
                    tokens.Byte(16).Bytes(((Guid)value).ToByteArray());
                }
            }
        }

        /// <summary>
        /// Builds a message of TDS tokens (little endian).
        /// </summary>
        private class TokenWriter
        {
            private readonly MemoryStream buffer = new MemoryStream();

            internal TokenWriter Byte(byte value)
            {
                this.buffer.WriteByte(value);
                return this;
            }

            internal TokenWriter Bytes(byte[] value)
            {
                this.buffer.Write(value, 0, value.Length);
                return this;
            }

            internal TokenWriter UShort(int value)
            {
                return this.Bytes(BitConverter.GetBytes((ushort)value));
            }

            internal TokenWriter Int(int value)
            {
                return this.Bytes(BitConverter.GetBytes(value));
            }

            internal TokenWriter Long(long value)
            {
                return this.Bytes(BitConverter.GetBytes(value));
            }

            internal TokenWriter BVarChar(string value)
            {
                return this.Byte((byte)value.Length).Bytes(Encoding.Unicode.GetBytes(value));
            }

            internal TokenWriter EnvChange(byte type, string newValue, string oldValue)
            {
                return this.Byte(0xE3).UShort(3 + (newValue.Length + oldValue.Length) * 2).Byte(type).BVarChar(newValue).BVarChar(oldValue);
            }

            internal TokenWriter Error(int number, string message, byte severity)
            {
                string server = "127.0.0.1";
                return this.Byte(0xAA).UShort(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4)
                    .Int(number).Byte(1).Byte(severity).UShort(message.Length).Bytes(Encoding.Unicode.GetBytes(message)).BVarChar(server).Byte(0).Int(1);
            }

            internal TokenWriter Done(byte token, ushort status, ushort command, long rows)
            {
                return this.Byte(token).UShort(status).UShort(command).Long(rows);
            }

            internal byte[] ToArray()
            {
                return this.buffer.ToArray();
            }
        }

        /// <summary>
        /// Reads the parameters of an RPC message as PostgreSQL parameters.
        /// </summary>
        private class TdsReader
        {
            private readonly byte[] data;

            private int position;

            internal TdsReader(byte[] data, int position)
            {
                this.data = data;
                this.position = position;
            }

            internal bool End
            {
                get { return this.position >= this.data.Length; }
            }

            internal byte Peek()
            {
                return this.data[this.position];
            }

            internal byte Byte()
            {
                return this.data[this.position++];
            }

            internal ushort UShort()
            {
                this.position += 2;
                return BitConverter.ToUInt16(this.data, this.position - 2);
            }

            internal byte[] Bytes(int count)
            {
                var bytes = new byte[count];
                Array.Copy(this.data, this.position, bytes, 0, count);
                this.position += count;
                return bytes;
            }

            internal string UnicodeString(int length)
            {
                return Encoding.Unicode.GetString(this.Bytes(length * 2));
            }

            /// <summary>
            /// Reads a TYPE_INFO and its value. Text goes as PostgreSQL's "unknown" type, so that the server
            /// converts it to the type it is compared with, as SQL Server converts it.
            /// </summary>
            internal NpgsqlParameter Parameter()
            {
                byte type = this.Byte();
                switch (type)
                {
                    case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                        {
                            int size = this.UShort();
                            bool text = type != 0xA5 && type != 0xAD;
                            if (text)
                            {
                                this.Bytes(5);
                            }

                            byte[] bytes = size == 0xFFFF ? this.PartlyLengthPrefixed() : this.Counted(this.UShort(), 0xFFFF);
                            // Non-Unicode text is decoded as Latin-1, while SQL Server decodes it
                            // with the code page of the collation sent with it (Windows-1252 for
                            // SQL_Latin1_General_CP1 collations), which differs from Latin-1 in
                            // bytes 0x80 to 0x9F.
                            object value = bytes == null ? DBNull.Value : !text ? bytes : type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                            return text ? new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Unknown, Value = value } : new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Bytea, Value = value };
                        }

                    case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                        {
                            this.Byte();
                            byte[] bytes = this.Counted(this.Byte(), 0);
                            return bytes == null ? new NpgsqlParameter { Value = DBNull.Value } : new NpgsqlParameter { Value = Fixed(type, bytes) };
                        }

                    case 0x6A: case 0x6C:
                        {
                            this.Byte();
                            byte precision = this.Byte(), scale = this.Byte();
                            byte[] bytes = this.Counted(this.Byte(), 0);
                            if (bytes == null)
                            {
                                return new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Numeric, Value = DBNull.Value };
                            }

                            var magnitude = new int[4];
                            Buffer.BlockCopy(bytes, 1, magnitude, 0, bytes.Length - 1);
                            return new NpgsqlParameter { NpgsqlDbType = NpgsqlDbType.Numeric, Value = new SqlDecimal(precision, scale, bytes[0] == 1, magnitude).Value };
                        }

                    case 0x28: case 0x29: case 0x2A: case 0x2B:
                        {
                            byte scale = type == 0x28 ? (byte)0 : this.Byte();
                            byte[] bytes = this.Counted(this.Byte(), 0);
                            NpgsqlDbType dbType = type == 0x28 ? NpgsqlDbType.Date : type == 0x29 ? NpgsqlDbType.Time : type == 0x2A ? NpgsqlDbType.Timestamp : NpgsqlDbType.TimestampTz;
                            return new NpgsqlParameter { NpgsqlDbType = dbType, Value = bytes == null ? DBNull.Value : Temporal(type, scale, bytes) };
                        }

                    default:
                        throw new NotSupportedException("The stand-in takes no parameters of TDS type 0x" + type.ToString("X2") + ".");
                }
            }

            private byte[] Counted(int length, int nullLength)
            {
                return length == nullLength ? null : this.Bytes(length);
            }

            private byte[] PartlyLengthPrefixed()
            {
                this.position += 8;
                if (BitConverter.ToInt64(this.data, this.position - 8) == -1)
                {
                    return null;
                }

                var bytes = new MemoryStream();
                int chunk;
                while ((chunk = BitConverter.ToInt32(this.Bytes(4), 0)) > 0)
                {
                    bytes.Write(this.Bytes(chunk), 0, chunk);
                }

                return bytes.ToArray();
            }

            private static object Fixed(byte type, byte[] bytes)
            {
                switch (type)
                {
                    case 0x26:
                        return bytes.Length == 1 ? (short)bytes[0] : bytes.Length == 2 ? BitConverter.ToInt16(bytes, 0) : bytes.Length == 4 ? BitConverter.ToInt32(bytes, 0) : (object)BitConverter.ToInt64(bytes, 0);
                    case 0x68:
                        return bytes[0] != 0;
                    case 0x6D:
                        return bytes.Length == 4 ? BitConverter.ToSingle(bytes, 0) : (object)BitConverter.ToDouble(bytes, 0);
                    case 0x6E:
                        return (bytes.Length == 4 ? BitConverter.ToInt32(bytes, 0) : ((long)BitConverter.ToInt32(bytes, 0) << 32) | BitConverter.ToUInt32(bytes, 4)) / 10000m;
                    case 0x6F:
                        return bytes.Length == 4
                            ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2))
                            : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0));
                    default:
                        return new Guid(bytes);
                }
            }

            private static object Temporal(byte type, byte scale, byte[] bytes)
            {
                int timeLength = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                var time = new byte[8];
                Array.Copy(bytes, time, timeLength);
                var ticks = new TimeSpan((long)BitConverter.ToUInt64(time, 0) * (long)Math.Pow(10, 7 - scale));
                if (type == 0x29)
                {
                    return ticks;
                }

                DateTime date = DateTime.MinValue.AddDays(bytes[timeLength] | (bytes[timeLength + 1] << 8) | (bytes[timeLength + 2] << 16)).Add(ticks);
                // A datetimeoffset value keeps its instant but loses the client's offset, since it
                // is given a zero offset, whereas SQL Server keeps the offset with the value.
                return type == 0x2B ? new DateTimeOffset(date, TimeSpan.Zero) : (object)date;
            }
        }
    }
}
