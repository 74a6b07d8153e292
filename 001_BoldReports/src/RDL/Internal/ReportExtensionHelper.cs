namespace BoldReports.RDL.Internal
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using BoldReports.Data;
    using BoldReports.RDL.Data;
    using BoldReports.Web;
    using IDataExtension = BoldReports.Data.IDataExtension;

    /// <summary>
    /// Finds the extensions by name: the built-in data extensions and those the application
    /// configures in ReportConfig.DefaultSettings.Extensions, and creates their objects.
    /// </summary>
    internal static class ReportExtensionHelper
    {
        /// <summary>
        /// Gets the data extensions built in the library, by provider name.
        /// </summary>
        /// <returns>List of the built-in data extensions</returns>
        internal static List<Extension> GetBuiltInDataExtensions()
        {
            return new List<Extension>()
            {
                GetBuiltInExtension("SQL", typeof(SqlDataExtension)),
                GetBuiltInExtension("SQLAzure", typeof(SqlDataExtension)),
                GetBuiltInExtension("AmazonRDS_SqlServer", typeof(SqlDataExtension)),
                GetBuiltInExtension("ODBC", typeof(OdbcDataExtension)),
                GetBuiltInExtension("OLEDB", typeof(OleDbDataExtension)),
                GetBuiltInExtension("Oracle", typeof(OracleDataExtension)),
                GetBuiltInExtension("SQLCE", typeof(SqlCeDataExtension))
            };
        }

        /// <summary>
        /// Gets the built-in extensions followed by the extensions configured by the application.
        /// </summary>
        /// <returns>List of all the extensions</returns>
        internal static List<Extension> GetExtensions()
        {
            List<Extension> extensions = GetBuiltInDataExtensions();
            if (ReportConfig.DefaultSettings != null && ReportConfig.DefaultSettings.Extensions != null)
            {
                foreach (Extension extension in ReportConfig.DefaultSettings.Extensions)
                {
                    if (extension != null && !string.IsNullOrEmpty(extension.Name))
                    {
                        Type type = GetExtensionType(extension);
                        if (type != null)
                        {
                            extension.ExtensionType = typeof(ICustomReportItem).IsAssignableFrom(type) ? ExtensionType.ReportItem : ExtensionType.Datasource;
                        }

                        extensions.Add(extension);
                    }
                }
            }

            return extensions;
        }

        /// <summary>
        /// Creates the data extension of the given provider name.
        /// </summary>
        /// <param name="dataProvider">Provider name of the data source</param>
        /// <returns>Data extension object, or null when no extension has that name</returns>
        internal static IDataExtension GetDataExtensionObject(string dataProvider)
        {
            return GetExtensionObject(dataProvider, ExtensionType.Datasource) as IDataExtension;
        }

        /// <summary>
        /// Creates the renderer of the given custom report item type.
        /// </summary>
        /// <param name="type">Type name of the custom report item</param>
        /// <returns>Custom report item renderer, or null when no extension has that name</returns>
        internal static ICustomReportItem GetRendererExtensionObject(string type)
        {
            return GetExtensionObject(type, ExtensionType.ReportItem) as ICustomReportItem;
        }

        /// <summary>
        /// Creates the object of the extension that has the given name and type.
        /// </summary>
        /// <param name="name">Name of the extension</param>
        /// <param name="extensionType">Type of the extension</param>
        /// <returns>Extension object, or null when no extension has that name</returns>
        internal static object GetExtensionObject(string name, ExtensionType extensionType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            string provider = name.ToLower();
            foreach (Extension extension in GetExtensions())
            {
                string extensionName = extension.Name.ToLower();
                if (extension.ExtensionType == extensionType && (extensionName == provider ||
                    (provider == "oledb-md" && (extensionName == "ssas" || extensionName == "microsoft sql server analysis services"))))
                {
                    return GetObject(extension);
                }
            }

            return null;
        }

        /// <summary>
        /// Creates a new object of the extension, with the extension's custom properties.
        /// </summary>
        /// <param name="extension">Extension to create</param>
        /// <returns>Extension object, or null when its class cannot be found</returns>
        internal static object GetObject(Extension extension)
        {
            Type type = GetExtensionType(extension);
            if (type == null)
            {
                return null;
            }

            object extensionObject = Activator.CreateInstance(type, true);
            IDataExtension dataExtension = extensionObject as IDataExtension;
            if (dataExtension != null && extension.CustomProperties != null)
            {
                if (dataExtension.CustomProperties == null)
                {
                    dataExtension.CustomProperties = new Dictionary<string, object>();
                }

                foreach (KeyValuePair<string, object> property in extension.CustomProperties)
                {
                    dataExtension.CustomProperties[property.Key] = property.Value;
                }
            }

            return extensionObject;
        }

        private static Extension GetBuiltInExtension(string name, Type type)
        {
            return new Extension()
            {
                Name = name,
                ExtensionObjectType = type,
                ExtensionType = ExtensionType.Datasource,
                IsBuiltInExtension = true
            };
        }

        private static Type GetExtensionType(Extension extension)
        {
            if (extension.ExtensionObjectType == null)
            {
                if (extension.ExtensionInstance != null)
                {
                    extension.ExtensionObjectType = extension.ExtensionInstance.GetType();
                }
                else if (!string.IsNullOrEmpty(extension.ClassType))
                {
                    Assembly assembly = GetAssembly(extension);
                    extension.ExtensionObjectType = assembly != null ? assembly.GetType(extension.ClassType) :
                        AppDomain.CurrentDomain.GetAssemblies().Select(item => item.GetType(extension.ClassType)).FirstOrDefault(item => item != null);
                }
            }

            return extension.ExtensionObjectType;
        }

        private static Assembly GetAssembly(Extension extension)
        {
            string location = extension.AssemblyLocation;
            if (!string.IsNullOrEmpty(location))
            {
                if (Directory.Exists(location) && !string.IsNullOrEmpty(extension.AssemblyName))
                {
                    location = Path.Combine(location, extension.AssemblyName + ".dll");
                }

                if (File.Exists(location))
                {
                    return Assembly.LoadFrom(location);
                }
            }

            return string.IsNullOrEmpty(extension.AssemblyName) ? null : Assembly.Load(extension.AssemblyName);
        }
    }
}
