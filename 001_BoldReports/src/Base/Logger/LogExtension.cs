using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace BoldReports.Base.Logger
{
    /// <summary>
    /// Writes the error and information logs of the report service and the data extensions through log4net.
    /// </summary>
    public static class LogExtension
    {
        /// <summary>
        /// Configures log4net from a configuration file and watches the file for changes.
        /// </summary>
        /// <param name="configPath">Full path of the log4net configuration file.</param>
        public static void RegisterLog4NetConfig(string configPath)
        {
            XmlConfigurator.ConfigureAndWatch(LogManager.GetRepository(typeof(LogExtension).Assembly), new FileInfo(configPath));
        }

        /// <summary>
        /// Logs an error with the method that met it.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="exception">Exception met.</param>
        /// <param name="methodType">Method that met the error.</param>
        public static void LogError(this string message, Exception exception, MethodBase methodType)
        {
            LogError(message, exception, methodType, string.Empty, null);
        }

        /// <summary>
        /// Logs an error with the method that met it, its detail and the report server it concerns.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="exception">Exception met.</param>
        /// <param name="methodType">Method that met the error.</param>
        /// <param name="errorDetail">Error code or detail; may be empty.</param>
        /// <param name="serverUrl">Report server url; may be null.</param>
        public static void LogError(this string message, Exception exception, MethodBase methodType, string errorDetail, string serverUrl)
        {
            GetLogger(methodType).Error(GetLogMessage(message, methodType, errorDetail, serverUrl), exception);
        }

        /// <summary>
        /// Logs an information message with the method that wrote it.
        /// </summary>
        /// <param name="message">Information message.</param>
        /// <param name="methodType">Method that wrote the message.</param>
        /// <param name="detail">Detail; may be empty.</param>
        /// <param name="serverUrl">Report server url; may be null.</param>
        public static void LogInfo(this string message, MethodBase methodType, string detail, string serverUrl)
        {
            GetLogger(methodType).Info(GetLogMessage(message, methodType, detail, serverUrl));
        }

        private static ILog GetLogger(MethodBase methodType)
        {
            Type type = methodType != null && methodType.DeclaringType != null ? methodType.DeclaringType : typeof(LogExtension);
            return LogManager.GetLogger(typeof(LogExtension).Assembly, type);
        }

        private static string GetLogMessage(string message, MethodBase methodType, string detail, string serverUrl)
        {
            string text = message;
            if (methodType != null)
                text += " | Method: " + (methodType.DeclaringType != null ? methodType.DeclaringType.FullName + "." : string.Empty) + methodType.Name;
            if (!string.IsNullOrEmpty(detail))
                text += " | Detail: " + detail;
            if (!string.IsNullOrEmpty(serverUrl))
                text += " | Server: " + serverUrl;
            return text;
        }
    }
}
