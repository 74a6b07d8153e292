namespace BoldReports.RDL.Data
{
    using System.Data;

    /// <summary>
    /// Helpers of the SQL Server data extension.
    /// </summary>
    internal static class SqlHelper
    {
        /// <summary>
        /// Gets the SQL Server type of a query parameter's data type.
        /// </summary>
        /// <param name="dataType">Data type name, as a DbType name or a .NET type name</param>
        /// <returns>SQL Server type of the parameter</returns>
        internal static SqlDbType GetDBDataType(string dataType)
        {
            switch (dataType.StartsWith("System.") ? dataType.Substring(7) : dataType)
            {
                case "AnsiString": return SqlDbType.VarChar;
                case "AnsiStringFixedLength": return SqlDbType.Char;
                case "Binary": return SqlDbType.VarBinary;
                case "Byte[]": return SqlDbType.VarBinary;
                case "Guid": return SqlDbType.UniqueIdentifier;
                case "StringFixedLength": return SqlDbType.NChar;
                case "Byte": return SqlDbType.TinyInt;
                case "Boolean": return SqlDbType.Bit;
                case "Date": return SqlDbType.Date;
                case "DateTime": return SqlDbType.DateTime;
                case "DateTime2": return SqlDbType.DateTime2;
                case "DateTimeOffset": return SqlDbType.DateTimeOffset;
                case "Time": return SqlDbType.Time;
                case "TimeSpan": return SqlDbType.Time;
                case "Int16": return SqlDbType.SmallInt;
                case "Int32": return SqlDbType.Int;
                case "Int64": return SqlDbType.BigInt;
                case "Currency": return SqlDbType.Money;
                case "Decimal": return SqlDbType.Decimal;
                case "Numeric": return SqlDbType.Decimal;
                case "Double": return SqlDbType.Float;
                case "Single": return SqlDbType.Real;
                case "Image": return SqlDbType.Image;
                case "NText": return SqlDbType.NText;
                default: return SqlDbType.NVarChar;
            }
        }

        /// <summary>
        /// Gets a name as the text of a SQL string literal.
        /// </summary>
        /// <param name="value">Name to put between single quotes</param>
        /// <returns>Name with its single quotes doubled</returns>
        internal static string GetFormattedString(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
