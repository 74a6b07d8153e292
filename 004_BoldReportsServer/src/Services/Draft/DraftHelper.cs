/*
 * Stores, reads, times and deletes per-user, per-report draft copies of reports being designed.
 * When Azure blob settings are given, each operation uses a blob key of the form
 * "designercache/{userId}/{reportId}[/{reportName}]". Otherwise it uses a folder under the
 * application's DesignerCache directory. A null userId becomes "-1" in both stores. File access
 * shares reader/writer locks from ServerApiConstants, so reads do not overlap writes, and every
 * disk path is resolved through GetPathWithin so that it stays inside the cache folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using BoldReports.Base.Logger;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.BlobHelper;

namespace BoldReports.Server.Services.Draft
{
    public class DraftHelper
    {
        /// <summary>
        /// Returns null when the disk folder or file is missing. For example, a null userId,
        /// reportId "R1" and name "Sales.rdl" map to the blob key "designercache/-1/r1/sales.rdl".
        /// </summary>
        public static Stream ReadDraftReport(AzureBlobResponse azureBlobSettings,string userId, string reportId, string reportName)
        {
            if (azureBlobSettings != null)
            {
                AzureBlobHelper azureBlobHelper = new AzureBlobHelper(azureBlobSettings.ConnectionString, azureBlobSettings.AzureBlobStorageContainerName, azureBlobSettings.AzureBlobStorageUri);
                return azureBlobHelper.DownloadToStream(ServiceUtil.FormatLowerCase("{0}/{1}/{2}/{3}", "DesignerCache", userId ?? "-1", reportId, reportName));
            }
            else
            {
                var uploadedFilePath = Path.Combine(GetClientPath(userId, reportId));
                var uploadedFileName = GetPathWithin(uploadedFilePath, Path.Combine(uploadedFilePath, reportName));
                if (Directory.Exists(uploadedFilePath) && File.Exists(uploadedFileName))
                {
                    try
                    {
                        // Holding the read lock keeps a concurrent WriteDraftReport from replacing
                        // the file while it is being copied.
                        ServerApiConstants.readWriteFileLock.EnterReadLock();
                        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                        using (FileStream fileStream = new FileStream(uploadedFileName, FileMode.Open, FileAccess.Read))
                        {
                            fileStream.CopyTo((Stream)memoryStream);
                            fileStream.Close();
                        }
                        // The file is fully copied into memory, so the file handle is closed
                        // before the caller uses the stream. After CopyTo, the stream's position
                        // is at its end.
                        return memoryStream;

                    }
                    catch (Exception e)
                    {
                        // The error is logged and there is a short pause before the exception is
                        // rethrown. The read lock is still released in finally.
                        LogExtension.LogError("Failed to Read Draft Report", e, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                        System.Threading.Thread.Sleep(50);
                        throw e;
                    }
                    finally
                    {
                        ServerApiConstants.readWriteFileLock.ExitReadLock();
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Writes to disk happen under both the fileLock monitor and the write lock. The directory
        /// is created first, outside the locks.
        /// </summary>
        public static void WriteDraftReport(AzureBlobResponse azureBlobSettings,string userId, string reportId, string reportName, DateTime reportTime, byte[] reportData)
        {
            if (azureBlobSettings != null)
            {
                AzureBlobHelper azureBlobHelper = new AzureBlobHelper(azureBlobSettings.ConnectionString, azureBlobSettings.AzureBlobStorageContainerName, azureBlobSettings.AzureBlobStorageUri);
                // The supplied report time is passed with the upload, just as the disk path stamps
                // it onto the file. That keeps GetDraftTime consistent across both stores.
                azureBlobHelper.UploadFrombyteArray(reportData, ServiceUtil.FormatLowerCase("{0}/{1}/{2}/{3}", "DesignerCache", userId ?? "-1", reportId, reportName), reportTime);
            }
            else
            {
                var uploadedFilePath = Path.Combine(GetClientPath(userId, reportId));
                var uploadedFileName = GetPathWithin(uploadedFilePath, Path.Combine(uploadedFilePath, reportName));
                if (!Directory.Exists(uploadedFilePath))
                    Directory.CreateDirectory(uploadedFilePath);
                lock (ServerApiConstants.fileLock) {
                    try
                    {
                        ServerApiConstants.readWriteFileLock.EnterWriteLock();
                        File.WriteAllBytes(uploadedFileName, reportData.ToArray());
                        // Setting the last write time to reportTime makes GetDraftTime return the
                        // caller's time rather than the moment of writing.
                        File.SetLastWriteTimeUtc(uploadedFileName, reportTime);
                    }
                    finally
                    {
                        ServerApiConstants.readWriteFileLock.ExitWriteLock();
                    }
                }

            }
        }

        /// <summary>
        /// Removes every draft stored for the user and report: on disk, the whole report folder
        /// recursively, and in Azure, the key without a report name. Returns false and logs on any
        /// exception. A folder that does not exist still counts as success.
        /// </summary>
        public static bool DeleteDraftReport(AzureBlobResponse azureBlobSettings,string userId, string reportId)
        {
            try
            {
                if (azureBlobSettings != null)
                {
                    AzureBlobHelper azureBlobHelper = new AzureBlobHelper(azureBlobSettings.ConnectionString, azureBlobSettings.AzureBlobStorageContainerName, azureBlobSettings.AzureBlobStorageUri);
                    azureBlobHelper.DeleteBlobItem(ServiceUtil.FormatLowerCase("{0}/{1}/{2}", "DesignerCache", userId ?? "-1", reportId));
                }
                else
                {
                    var uploadedFilePath = Path.Combine(GetClientPath(userId, reportId));
                    if (Directory.Exists(uploadedFilePath))
                    {
                        Directory.Delete(uploadedFilePath, true);
                    }
                }
                return true;
            }
            catch(Exception e)
            {
                LogExtension.LogError(e.Message, e, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return false;
        }

        /// <summary>
        /// Accepts seconds with up to three optional fractional digits, and K accepts "Z" or a
        /// numeric offset. The returned value is the clock time as written, with the offset
        /// discarded. Null, empty or non-matching input yields DateTime.MinValue.
        /// </summary>
        public static DateTime ParseIso8601toDateTime(string iso8601String)
        {
            DateTimeOffset convertedTime;
            if (!String.IsNullOrEmpty(iso8601String) && DateTimeOffset.TryParseExact(iso8601String, "yyyy-MM-dd'T'HH:mm:ss.FFFK", CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedTime))
            {
                return convertedTime.DateTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the draft's last-modified time, or DateTime.MinValue when the disk folder or
        /// file is missing. On disk this is the UTC last write time, which WriteDraftReport sets to
        /// the supplied report time.
        /// </summary>
        public static DateTime GetDraftTime(AzureBlobResponse azureBlobSettings, string userId, string reportId, string reportName)
        {
            if (azureBlobSettings != null)
            {
                AzureBlobHelper azureBlobHelper = new AzureBlobHelper(azureBlobSettings.ConnectionString, azureBlobSettings.AzureBlobStorageContainerName, azureBlobSettings.AzureBlobStorageUri);
                return azureBlobHelper.GetLastModifiedTime(ServiceUtil.FormatLowerCase("{0}/{1}/{2}/{3}", "DesignerCache", userId ?? "-1", reportId, reportName));
            }
            else
            {
                var uploadedFilePath = Path.Combine(GetClientPath(userId, reportId));
                var uploadedFileName = GetPathWithin(uploadedFilePath, Path.Combine(uploadedFilePath, reportName));
                if (Directory.Exists(uploadedFilePath) && File.Exists(uploadedFileName))
                {
                    DirectoryInfo reportDir = new DirectoryInfo(uploadedFileName);
                    if (reportDir == null)
                    {
                        return DateTime.MinValue;
                    }
                    return (reportDir.LastWriteTimeUtc);
                }
                else
                    return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Reads the ReportId request header and returns "-1" when it is absent or empty, matching
        /// the placeholder used for null ids elsewhere.
        /// </summary>
        public static String GetReportId()
        {
            if (!string.IsNullOrEmpty(HttpContext.Current.Request.Headers["ReportId"]))
            { return HttpContext.Current.Request.Headers["ReportId"]; }
            return "-1";
        }

        /// <summary>
        /// Builds DesignerCache\{userId}\{reportId} under the base directory, substituting "-1" for
        /// null parts. The result is checked with GetPathWithin, so ids containing ".." that escape
        /// the cache throw an ArgumentException.
        /// </summary>
        public static String GetClientPath(string userId,string reportId)
        {
            string cacheRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DesignerCache");
            return GetPathWithin(cacheRoot, Path.Combine(cacheRoot, userId ?? "-1", reportId ?? "-1"));
        }

        /// <summary>
        /// Both paths are made absolute, and the base is given exactly one trailing separator
        /// before the case-insensitive prefix test. For example, with base C:\app\DesignerCache, a
        /// path that resolves to C:\app\DesignerCacheX\a fails. Without the separator, that path
        /// would pass.
        /// </summary>
        private static string GetPathWithin(string basePath, string path)
        {
            string fullBase = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The draft path is not inside the draft folder.");
            }
            return fullPath;
        }
    }
}
