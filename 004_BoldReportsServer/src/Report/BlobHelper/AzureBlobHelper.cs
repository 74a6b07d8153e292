/*
 * Wraps one Azure Storage blob container that holds cached report files. The constructor resolves
 * the container once, creating it with public access off if it is missing, and the instance
 * methods then read, list, upload and delete blobs in it. Uploads stamp a custom LastModifiedTime
 * metadata entry, and GetLastModifiedTime and DisposeBlobItems prefer that entry over the service
 * timestamp. Upload and stream download serialize through the shared locks in ServerApiConstants.
 * The static GetAzureBlobSettings fetches connection settings from the report server, and
 * GetAllblobFiles opens its own connection from its arguments.
 */
using BoldReports.Base.Logger;
using BoldReports.Server.Report.ApiHelper;
using BoldReports.Server.Report.Model;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace BoldReports.Server.Report.BlobHelper
{
    public class AzureBlobHelper
    {
        /// <summary>
        /// Metadata key written by UploadFrombyteArray and read back by GetLastModifiedTime and
        /// DisposeBlobItems.
        /// </summary>
        private const string LastModifiedTime = "LastModifiedTime";

        /// <summary>
        /// SetupContainer runs first; if it throws, the error is logged and rethrown and no
        /// instance is created.
        /// </summary>
        public AzureBlobHelper(string connectionString, string containerName, string tenantUrl)
        {
            BlobContainer = SetupContainer(connectionString, containerName, tenantUrl);
            ContainerName = containerName;
            TenantUrl = tenantUrl;
        }

        private CloudBlobContainer BlobContainer { get; set; }

        private string ContainerName { get; set; }

        private string TenantUrl { get; set; }

        /// <summary>
        /// Parses the connection string, gets the container reference and checks Exists; only a
        /// missing container is created and given private access.
        /// </summary>
        private CloudBlobContainer SetupContainer(string connectionString, string containerName, string tenantUrl)
        {
            try
            {
                var storageAccount = CloudStorageAccount.Parse(connectionString);

                var blobclient = storageAccount.CreateCloudBlobClient();

                var blobContainer = blobclient.GetContainerReference(containerName);

                if (!blobContainer.Exists())
                {
                    var permissions = new BlobContainerPermissions();

                    permissions.PublicAccess = BlobContainerPublicAccessType.Off;

                    blobContainer.CreateIfNotExists();

                    // Permissions are applied after CreateIfNotExists because the container has to
                    // exist before its access policy can be set.
                    blobContainer.SetPermissions(permissions);
                }

                return blobContainer;
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", tenantUrl);
                throw exp;
            }
        }

        /// <summary>
        /// Returns the newest timestamp among blobs whose name starts with blobName, or
        /// DateTime.MinValue if none match. An empty name makes Substring throw, and that error is
        /// logged and rethrown.
        /// </summary>
        public DateTime GetLastModifiedTime(string blobName)
        {
            try
            {
                // Normalizes to blob-style names: "\ReportCache\a.rdl" becomes
                // "/ReportCache/a.rdl" and then "ReportCache/a.rdl".
                blobName = blobName.Replace("\\", "/");
                if (blobName.Substring(0, 1) == "/")
                {
                    blobName = blobName.Substring(1, blobName.Length - 1);
                }

                // Lists flat under the prefix with all details, which loads metadata without a
                // separate fetch, then keeps the block blob with the latest service LastModified.
                var blob = BlobContainer.ListBlobs(blobName, true, BlobListingDetails.All).OfType<CloudBlockBlob>().OrderByDescending(x => { return x.Properties.LastModified; }).FirstOrDefault();
                if (blob != null)
                {
                    DateTime metaTime = DateTime.MinValue;
                    // A parseable custom timestamp wins; otherwise the service time is converted
                    // to UTC, and MinValue stands in when neither exists.
                    if (blob.Metadata.Count > 0 && blob.Metadata.ContainsKey(LastModifiedTime) && !string.IsNullOrEmpty(blob.Metadata[LastModifiedTime]) && DateTime.TryParse(blob.Metadata[LastModifiedTime], out metaTime))
                        return metaTime;

                    return blob.Properties.LastModified.HasValue ? blob.Properties.LastModified.Value.UtcDateTime : DateTime.MinValue;
                }
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                throw exp;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Overwrites the blob, then writes the timestamp with a separate SetMetadata request.
        /// Between the two requests a reader can see the blob without the key and fall back to the
        /// service time.
        /// </summary>
        public void UploadFrombyteArray(byte[] value, string blobName, DateTime reportTime)
        {
            lock (ServerApiConstants.fileLock)
            {
                try
                {
                    // Taken inside the fileLock monitor, so an upload excludes other uploads and
                    // stream downloads in this process.
                    ServerApiConstants.readWriteFileLock.EnterWriteLock();
                    var blob = BlobContainer.GetBlockBlobReference(blobName);
                    blob.UploadFromByteArray(value, 0, value.Length);
                    // ToString uses the current culture, and the readers parse it back with the
                    // current culture too, so both ends have to run under compatible cultures.
                    blob.Metadata.Add(LastModifiedTime, reportTime.ToString());
                    blob.SetMetadata();
                }
                catch (Exception exp)
                {
                    LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                    throw exp;
                }
                finally
                {
                    // Runs on success and on failure, so the write lock is released even when the
                    // upload throws.
                    ServerApiConstants.readWriteFileLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Returns the whole blob as a byte array, or null if it does not exist.
        /// </summary>
        public byte[] DownloadToByteArray(string blobName)
        {
            byte[] data = null;
            try
            {
                var blob = BlobContainer.GetBlockBlobReference(blobName);
                if (blob.Exists())
                {
                    // FetchAttributes loads Properties.Length, which sizes the buffer exactly; an
                    // empty blob yields a zero-length array.
                    blob.FetchAttributes();
                    long blobByteLength = blob.Properties.Length;
                    data = new byte[blobByteLength];
                    blob.DownloadToByteArray(data, 0);
                    return data;
                }
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                throw exp;
            }
            return null;
        }

        /// <summary>
        /// Ignores the stored container and builds a client from the arguments. It then pages
        /// through the directory 500 entries at a time until the continuation token comes back
        /// null.
        /// </summary>
        public List<string> GetAllblobFiles(string connectionString, string containerName, string directoryName)
        {
            List<string> blobList = new List<string>();
            //Parse the connection string and return a reference to the storage account.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(connectionString);

            // Create the blob client object.
            CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();

            CloudBlobContainer container = blobClient.GetContainerReference(containerName);
            CloudBlobDirectory blobDir = container.GetDirectoryReference(directoryName);

            BlobContinuationToken continuationToken = null;
            do
            {
                Microsoft.WindowsAzure.Storage.Blob.BlobResultSegment blobListItem
                                = blobDir.ListBlobsSegmented(true, BlobListingDetails.None, 500, continuationToken, null, null);
                continuationToken = blobListItem.ContinuationToken;
                IEnumerable<IListBlobItem> blobItems = blobListItem.Results;
                foreach (IListBlobItem blobItem in blobItems)
                {
                    // The exact type match skips page and append blobs.
                    if (blobItem.GetType() == typeof(CloudBlockBlob))
                    {
                        string blobItemPath = GetBlobNameFromBlobUri(blobItem.Uri, containerName);
                        blobList.Add(blobItemPath);
                    }
                    else if (blobItem.GetType() == typeof(CloudBlobDirectory))
                    {
                        string blobItemPath = GetBlobNameFromBlobUri(blobItem.Uri, containerName);
                        // Expands the subdirectory through the instance's own container, not the
                        // container passed to this method.
                        List<string> subDirBlobList = GetBlobListForRelativePath(blobItemPath);
                        blobList.AddRange(subDirBlobList);
                    }
                }
            } while (continuationToken != null);

            return blobList;
        }

        /// <summary>
        /// Returns the path after the first occurrence of the container name and its following
        /// slash. For "/reports/ReportCache/a.rdl" and "reports", the index is 1 and the start is
        /// 1+7+1=9, which gives "ReportCache/a.rdl". If the name does not occur, IndexOf returns -1
        /// and the offset no longer lines up.
        /// </summary>
        public string GetBlobNameFromBlobUri(Uri theUri, string containerName)
        {
            string containerRoute = theUri.LocalPath.ToString();
            int containerNameFirstInd = containerRoute.IndexOf(containerName);
            string blobSubDir = containerRoute.Substring(
                containerNameFirstInd + containerName.Length + 1,
                containerRoute.Length - (containerNameFirstInd + containerName.Length + 1));
            return blobSubDir;
        }

        /// <summary>
        /// Normalizes the path as GetLastModifiedTime does, then returns the container-relative
        /// name of every item listed flat under that prefix, with no type filter.
        /// </summary>
        public List<string> GetBlobListForRelativePath(string relativePath)
        {
            List<string> blobList = new List<string>();
            try
            {
                relativePath = relativePath.Replace("\\", "/");
                if (relativePath.Substring(0, 1) == "/")
                {
                    relativePath = relativePath.Substring(1, relativePath.Length - 1);
                }

                var blobs = BlobContainer.ListBlobs(relativePath, true, BlobListingDetails.All);
                foreach (IListBlobItem currentBlob in blobs)
                {
                    string blobItemPath = GetBlobNameFromBlobUri(currentBlob.Uri, ContainerName);
                    blobList.Add(blobItemPath);
                }
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                throw exp;
            }
            return blobList;
        }

        /// <summary>
        /// Returns a MemoryStream rewound to position 0 so callers read from the start, or null if
        /// the blob is missing. It takes the same exclusive locks as an upload, so one download
        /// blocks all other uploads and stream downloads.
        /// </summary>
        public Stream DownloadToStream(string sourceBlobName)
        {
            Stream memoryStream = new MemoryStream();
            lock (ServerApiConstants.fileLock)
            {
                try
                {
                    ServerApiConstants.readWriteFileLock.EnterWriteLock();
                    var blob = BlobContainer.GetBlockBlobReference(sourceBlobName);
                    if (blob.Exists())
                    {
                        blob.DownloadToStream(memoryStream);
                        memoryStream.Position = 0;
                        return memoryStream;
                    }
                }
                catch (Exception exp)
                {
                    LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                    throw exp;
                }
                finally
                {
                    ServerApiConstants.readWriteFileLock.ExitWriteLock();
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes every block blob whose name starts with the prefix. It returns true if the
        /// listing had any entries, even when none were block blobs, and false when nothing
        /// matched.
        /// </summary>
        public bool DeleteBlobItem(string prefix)
        {
            try
            {
                var blobItems = BlobContainer.ListBlobs(prefix, true, BlobListingDetails.None);
                if (blobItems != null && blobItems.Any())
                {
                    foreach (var item in blobItems)
                    {
                        CloudBlockBlob sourceBlob = item as CloudBlockBlob;
                        if (sourceBlob != null)
                            sourceBlob.DeleteIfExists();
                    }
                    return true;
                }
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                throw exp;
            }
            return false;
        }

        /// <summary>
        /// Deletes block blobs stamped before UtcNow plus days. With days = -7, anything older than
        /// seven days goes; with 0, everything older than now goes. A blob with neither timestamp
        /// keeps MinValue and is always deleted. An unparseable metadata value makes DateTime.Parse
        /// throw, which stops the sweep and is logged and rethrown.
        /// </summary>
        public bool DisposeBlobItems(string prefix, int days)
        {
            try
            {
                var blobItems = BlobContainer.ListBlobs(prefix, true, BlobListingDetails.All);
                foreach (var item in blobItems)
                {
                    CloudBlockBlob sourceBlob = item as CloudBlockBlob;
                    if (sourceBlob != null)
                    {
                        DateTime metaTime = DateTime.MinValue;
                        if (sourceBlob.Metadata.Count > 0 && sourceBlob.Metadata.ContainsKey(LastModifiedTime))
                        {
                            metaTime = DateTime.Parse(sourceBlob.Metadata[LastModifiedTime]);
                        }
                        else if (sourceBlob.Properties.LastModified.HasValue)
                        {
                            metaTime = sourceBlob.Properties.LastModified.Value.UtcDateTime;
                        }

                        // DateTime comparison ignores Kind, so a parsed local or unspecified time
                        // is compared tick for tick against UTC.
                        if (metaTime < DateTime.UtcNow.AddDays(days))
                        {
                            sourceBlob.DeleteIfExists();
                        }
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                LogExtension.LogError(exp.Message, exp, MethodBase.GetCurrentMethod(), "", this.TenantUrl);
                throw exp;
            }
        }

        /// <summary>
        /// An empty token returns null without any request. A successful GET to the azureblob route
        /// has its string result deserialized, and only the Data part is returned. Unlike the
        /// instance methods, every exception here is logged and turned into null instead of
        /// rethrown.
        /// </summary>
        public static AzureBlobResponse GetAzureBlobSettings(string authToken, string serverUrl)
        {
            try
            {
                if (!string.IsNullOrEmpty(authToken))
                {
                    var result = ServerApiHelper.InvokeServerApiRequest(authToken, serverUrl, ServerApiConstants.GetAzureBlobApi, null, BoldReports.Server.Report.Model.RequestTypes.Get);
                    if (result.IsSuccess)
                    {
                        AzureResponse response = JsonConvert.DeserializeObject<AzureResponse>(result.Result as string);
                        return response.Data;
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                LogExtension.LogError("Failed to Get the Azure Blob Storage Settings", exp, MethodBase.GetCurrentMethod(), "", serverUrl);
            }
            return null;
        }
    }
    /// <summary>
    /// Envelope that the settings JSON is deserialized into; only Data is read in this code.
    /// </summary>
    public class AzureResponse
    {
        public bool ApiStatus { get; set; }
        public AzureBlobResponse Data { get; set; }
        public bool Status { get; set; }

        public string StatusMessage { get; set; }

        public string Message { get; set; }

        public AzureResponse()
        {

        }
    }

    /// <summary>
    /// Settings returned by GetAzureBlobSettings; its ConnectionString and
    /// AzureBlobStorageContainerName match the first two arguments of the AzureBlobHelper
    /// constructor.
    /// </summary>
    public class AzureBlobResponse
    {
        public string AzureBlobStorageContainerName { get; set; }

        public string AzureBlobStorageUri { get; set; }

        public string ConnectionString { get; set; }

        public string ConnectionType { get; set; }

        public AzureBlobResponse()
        {

        }
    }
}
