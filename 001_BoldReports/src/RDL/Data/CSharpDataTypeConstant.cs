/*
 * Holds fully qualified .NET type names as string constants, giving one place to spell names such
 * as System.Int32 when data type names are compared or written.
 */
using System;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    [JsonObject]
    internal class CSharpDataTypeConstant
    {
        public const string String = "System.String";

        public const string Guid = "System.Guid";

        public const string Int16 = "System.Int16";

        public const string Int32 = "System.Int32";

        public const string Int64 = "System.Int64";

        public const string Single = "System.Single";

        public const string Double = "System.Double";

        public const string Decimal = "System.Decimal";

        public const string Boolean = "System.Boolean";

        public const string DateTime = "System.DateTime";

        public const string DateTimeOffset = "System.DateTimeOffset";

        /// <summary>
        /// Only this member's name carries the System prefix; its value keeps the same full-name
        /// form as the others.
        /// </summary>
        public const string SystemByte = "System.Byte";

    }

}
