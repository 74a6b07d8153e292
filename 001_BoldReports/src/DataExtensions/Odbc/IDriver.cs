/*
 * Describes an ODBC driver entry by its name and DSN flag.
 */
namespace BoldReports.DataExtensions.Odbc
{
    public interface IDriver
    {
        string Name { get; set; }

        bool IsDsn { get; set; }

    }
}
