/*
 * Writes a report request through one ReportViewerCacheHelper with its own MemoryCache and File
 * storage. A second helper then reads it back; its MemoryCache is new and empty, so the value can
 * only come from the folder. Disposing through the reader must then remove the stored bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Caching;
using BoldReports.Web;
using BoldReports.Web.ReportViewer.Internal;
using Xunit;

namespace BoldReports.Web.Tests
{
    /// <summary>
    /// The viewer's cache with the File storage provider: a report kept by one request is read back by another.
    /// </summary>
    public class StorageSettingsTests
    {
        [Fact]
        public void FileProviderStoresAReportAndReadsItBackAfterTheMemoryCacheIsGone()
        {
            string folder = Path.Combine(Path.GetTempPath(), "BoldReports.Web.Tests", Guid.NewGuid().ToString("N"));
            // A GUID folder under the temp path keeps runs from sharing stored files.
            var storage = new StorageSettings { Provider = StorageProvider.File, FilePath = folder };
            var report = new Dictionary<string, object> { { "reportPath", "Sales.rdl" }, { "reportDefinition", "<Report><Width>6in</Width></Report>" } };

            new ReportViewerCacheHelper { StorageSettings = storage, MemoryCache = new MemoryCache("writer") }
                .SetCacheValue("instance1", report, StorageContentType.ClientRequestData);
            var reader = new ReportViewerCacheHelper { StorageSettings = storage, MemoryCache = new MemoryCache("reader") };
            // The as cast gives null if the stored value comes back as another type, and the
            // indexing below then throws.
            var readBack = reader.GetCacheValue("instance1", StorageContentType.ClientRequestData) as Dictionary<string, object>;

            Assert.Equal(report["reportDefinition"], readBack["reportDefinition"]);
            reader.DisposeResources("instance1");
            // GetBytes is keyed by the instance id and the content type's name; null shows that
            // DisposeResources removed the file entry.
            Assert.Null(storage.GetBytes("instance1", StorageContentType.ClientRequestData.ToString()));
        }
    }
}
