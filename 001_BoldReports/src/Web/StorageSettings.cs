namespace BoldReports.Web
{
    using System;
    using System.IO;
    using BoldReports.Web.ReportViewer;

    /// <summary>
    /// Specifies where the viewer keeps the reports it has processed.
    /// </summary>
    public enum StorageProvider
    {
        /// <summary>
        /// In the memory cache only.
        /// </summary>
        Memory,

        /// <summary>
        /// In the memory cache and in files, so that a report outlives the memory cache.
        /// </summary>
        File
    }

    /// <summary>
    /// Specifies which items are kept through the storage provider.
    /// </summary>
    [Flags]
    public enum StorageItemTypes
    {
        /// <summary>
        /// The processed reports.
        /// </summary>
        Report = 1,

        /// <summary>
        /// Every item.
        /// </summary>
        All = ~0
    }

    /// <summary>
    /// Specifies the content of a stored item.
    /// </summary>
    public enum StorageContentType
    {
        /// <summary>
        /// The processed report.
        /// </summary>
        ProcessedData,

        /// <summary>
        /// The report rendered for printing.
        /// </summary>
        PrintData,

        /// <summary>
        /// The exported report.
        /// </summary>
        ExportData,

        /// <summary>
        /// The data of the client's request.
        /// </summary>
        ClientRequestData,

        /// <summary>
        /// Any other object.
        /// </summary>
        Object
    }

    /// <summary>
    /// The settings of the storage the viewer keeps its processed reports in. With the
    /// <see cref="StorageProvider.File"/> provider each item is a file in a folder per report instance.
    /// </summary>
    public class StorageSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StorageSettings"/> class that keeps every item in memory.
        /// </summary>
        public StorageSettings()
        {
            this.ItemTypes = StorageItemTypes.All;
            this.CacheSettings = new CacheSettings();
        }

        /// <summary>
        /// Gets or sets where the items are kept.
        /// </summary>
        public StorageProvider Provider { get; set; }

        /// <summary>
        /// Gets or sets which items are kept through the provider.
        /// </summary>
        public StorageItemTypes ItemTypes { get; set; }

        /// <summary>
        /// Gets or sets the folder of the stored files; App_Data/ReportCache under the application folder when not set.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Gets or sets the parameter identifier that tells apart the items stored for other parameter values of the same report.
        /// </summary>
        public string ParameterId { get; set; }

        /// <summary>
        /// Gets or sets the cache settings of the stored reports.
        /// </summary>
        public CacheSettings CacheSettings { get; set; }

        /// <summary>
        /// Stores the bytes of an item.
        /// </summary>
        /// <param name="instanceId">The report instance the item belongs to.</param>
        /// <param name="data">The item's bytes.</param>
        /// <param name="contentType">The item's content type.</param>
        public void SetBytes(string instanceId, byte[] data, string contentType)
        {
            string filePath = this.GetItemPath(instanceId, contentType);
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllBytes(filePath, data);
        }

        /// <summary>
        /// Reads the bytes of an item.
        /// </summary>
        /// <param name="instanceId">The report instance the item belongs to.</param>
        /// <param name="contentType">The item's content type.</param>
        /// <returns>The item's bytes, or null when it is not stored.</returns>
        public byte[] GetBytes(string instanceId, string contentType)
        {
            string filePath = this.GetItemPath(instanceId, contentType);
            return File.Exists(filePath) ? File.ReadAllBytes(filePath) : null;
        }

        /// <summary>
        /// Deletes every item of a report instance.
        /// </summary>
        /// <param name="instanceId">The report instance.</param>
        public void Delete(string instanceId)
        {
            string folderPath = Path.Combine(this.GetFolderPath(), instanceId);
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);
            }
        }

        private string GetFolderPath()
        {
            return string.IsNullOrEmpty(this.FilePath) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "ReportCache") : this.FilePath;
        }

        private string GetItemPath(string instanceId, string contentType)
        {
            string fileName = string.IsNullOrEmpty(this.ParameterId) ? contentType : contentType + "_" + this.ParameterId;
            return Path.Combine(this.GetFolderPath(), instanceId, fileName);
        }
    }
}
