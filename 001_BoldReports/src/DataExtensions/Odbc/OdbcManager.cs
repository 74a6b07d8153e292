/*
 * Lists the ODBC drivers and data sources (DSN) that the driver manager knows, read from
 * unixODBC's configuration files: the drivers from odbcinst.ini, the system DSNs from odbc.ini
 * (both in /etc, or in the folder ODBCSYSINI names) and the user DSNs from ~/.odbc.ini (or the
 * file ODBCINI names).
 */
namespace BoldReports.DataExtensions.Odbc
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Reads the ODBC drivers and data sources from the driver manager's configuration.
    /// </summary>
    public static class OdbcManager
    {
        /// <summary>
        /// Gets the installed ODBC drivers.
        /// </summary>
        /// <returns>List of the ODBC drivers</returns>
        public static List<OdbcDriver> GetOdbcDrivers()
        {
            List<OdbcDriver> drivers = new List<OdbcDriver>();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in ReadIniFile(GetDriverFile()))
            {
                drivers.Add(new OdbcDriver()
                {
                    Name = section.Key,
                    ApiLevel = GetValue(section.Value, "APILevel"),
                    ConnectFunctions = GetValue(section.Value, "ConnectFunctions"),
                    FileExtension = GetValue(section.Value, "FileExtns"),
                    IsDsn = false
                });
            }

            return drivers;
        }

        /// <summary>
        /// Gets the system data sources.
        /// </summary>
        /// <returns>List of the system DSNs</returns>
        public static List<OdbcDsn> GetSystemDsnList()
        {
            return GetDsnList(Path.Combine(GetSystemFolder(), "odbc.ini"), "System");
        }

        /// <summary>
        /// Gets the data sources of the current user.
        /// </summary>
        /// <returns>List of the user DSNs</returns>
        public static List<OdbcDsn> GetUserDsnList()
        {
            string userFile = Environment.GetEnvironmentVariable("ODBCINI");
            if (string.IsNullOrEmpty(userFile))
            {
                userFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".odbc.ini");
            }

            return GetDsnList(userFile, "User");
        }

        private static List<OdbcDsn> GetDsnList(string fileName, string category)
        {
            List<OdbcDsn> dsnList = new List<OdbcDsn>();
            Dictionary<string, Dictionary<string, string>> driverSections = ReadIniFile(GetDriverFile());
            foreach (KeyValuePair<string, Dictionary<string, string>> section in ReadIniFile(fileName))
            {
                if (section.Key.Equals("ODBC Data Sources", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                string driver = GetValue(section.Value, "Driver");
                dsnList.Add(new OdbcDsn()
                {
                    Name = section.Key,
                    DsnCategory = category,
                    DsnDriver = driver,
                    DsnDriverName = GetDriverName(driverSections, driver),
                    DsnFilePath = fileName,
                    DsnDescription = GetValue(section.Value, "Description"),
                    DsnServerName = GetValue(section.Value, "Servername") ?? GetValue(section.Value, "Server"),
                    DsnDatabase = GetValue(section.Value, "Database"),
                    DsnUserName = GetValue(section.Value, "Username") ?? GetValue(section.Value, "User"),
                    DsnUid = GetValue(section.Value, "UID"),
                    DsnPwd = GetValue(section.Value, "Password") ?? GetValue(section.Value, "PWD"),
                    DsnPort = GetValue(section.Value, "Port"),
                    DnsSslMode = GetValue(section.Value, "SSLmode"),
                    IsIntegrated = string.Equals(GetValue(section.Value, "Trusted_Connection"), "yes", StringComparison.OrdinalIgnoreCase),
                    IsDsn = true
                });
            }

            return dsnList;
        }

        /// <summary>
        /// A DSN names its driver by the driver's section in odbcinst.ini or by the driver library's path.
        /// </summary>
        private static string GetDriverName(Dictionary<string, Dictionary<string, string>> driverSections, string driver)
        {
            if (!string.IsNullOrEmpty(driver) && !driverSections.ContainsKey(driver))
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> section in driverSections)
                {
                    string library = GetValue(section.Value, "Driver");
                    if (library != null && (library == driver || Path.GetFileName(library) == Path.GetFileName(driver)))
                    {
                        return section.Key;
                    }
                }
            }

            return driver;
        }

        private static string GetSystemFolder()
        {
            string folder = Environment.GetEnvironmentVariable("ODBCSYSINI");
            return string.IsNullOrEmpty(folder) ? "/etc" : folder;
        }

        private static string GetDriverFile()
        {
            string fileName = Environment.GetEnvironmentVariable("ODBCINSTINI");
            return Path.Combine(GetSystemFolder(), string.IsNullOrEmpty(fileName) ? "odbcinst.ini" : fileName);
        }

        private static string GetValue(Dictionary<string, string> section, string key)
        {
            string value;
            return section.TryGetValue(key, out value) && value.Length > 0 ? value : null;
        }

        /// <summary>
        /// Reads the sections of an INI file; the [ODBC] section holds the driver manager's own settings.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadIniFile(string fileName)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(fileName))
            {
                return sections;
            }

            Dictionary<string, string> section = null;
            foreach (string fileLine in File.ReadAllLines(fileName))
            {
                string line = fileLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2).Trim();
                    section = name.Equals("ODBC", StringComparison.OrdinalIgnoreCase) ? null : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (section != null)
                    {
                        sections[name] = section;
                    }
                }
                else if (section != null && line.Contains("="))
                {
                    int index = line.IndexOf('=');
                    section[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
                }
            }

            return sections;
        }
    }
}
