using BoldReports.Base.Logger;
using BoldReports.Server.Report.Helper;
using BoldReports.Web;
using BoldReports.Web.ReportDesigner;
using System;
using System.IO;
using System.Web;

namespace BoldReports.Server.Services
{
    /// <summary>
    /// Implemented basic cache methods.
    /// </summary>
    internal class CacheHelper
    {
        private static CacheHelper instance;
        internal SfReportServer Server { get; set; }

        /// <summary>
        ///The instance of current instance.
        /// </summary> 
        public static CacheHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CacheHelper();
                }
                return instance;
            }
        }

        #region Public Methods

        ///<summary>
        ///Process the Gettting  of Images.
        ///<summary>
        ///<param name="key">Cache id(Unique Id) of item</param>
        ///<param name="itemId">Unique Id of item</param>
        public ResourceInfo GetData(string key, string itemId)
        {
            var item = new ResourceInfo();
            try
            {
                item.Data = File.ReadAllBytes(GetFilePath(itemId, key));
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                item.ErrorMessage = ex.Message;
            }
            return item;
        }

        ///<summary>
        ///Process the Save action of Images.
        ///<summary>
        ///<param name="key">Cache id(Unique Id) of item</param>
        ///<param name="itemId">Unique Id of item</param>
        ///<param name="itemData">Data object of item</param>
        public bool SetData(string key, string itemId, ItemInfo itemData, out string errMsg)
        {
            errMsg = string.Empty;
            try
            {
                if (itemData.Data != null)
                {
                    File.WriteAllBytes(GetFilePath(itemId, key), itemData.Data);
                }
                else if (itemData.PostedFile != null)
                {
                    var itemName = itemId;
                    if (string.IsNullOrEmpty(itemId))
                    {
                        itemName = Path.GetFileName(itemData.PostedFile.FileName);
                    }
                    itemData.PostedFile.SaveAs(GetFilePath(itemName, key));
                }
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
                errMsg = ex.Message;
                return false;
            }
            return true;
        }

        ///<summary>
        ///Process the Deleting of cached folder in the temp folder.
        ///<summary>
        ///<param name="disposeDays">The day that to be specified to dispose the cached folder in temp folder</param>
        public bool DeleteDiskCache(int disposeDays)
        {
            try
            {
                string cacheFolder = HttpContext.Current.Server.MapPath("~/");
                cacheFolder += "Cache";

                if (Directory.Exists(cacheFolder))
                {

                    // get all the sub-folders in the directory
                    string[] directories = (Directory.GetDirectories(cacheFolder));

                    // retrieve all the files in root directory
                    for (int i = 0; i < directories.Length; i++)
                    {
                        string[] files = System.IO.Directory.GetFiles(directories[i]);
                        int fileCount = 0;
                        for (int j = 0; j < files.Length; j++)
                        {
                            FileInfo fileinfo = new FileInfo(files[j]);
                            if (fileinfo.LastAccessTimeUtc < DateTime.UtcNow.AddDays(disposeDays)) fileCount++;
                        }

                        if (files.Length == 0 || (files.Length == fileCount))
                        {
                            Directory.Delete(directories[i], true);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return false;
        }

        ///<summary>
        ///Process the Deleting of cached folder in the temp folder.
        ///<summary>
        ///<param name="cacheId">The id of folder that has to be deleted</param>
        public bool DeleteTempDir(string cacheId)
        {
            try
            {
                string cacheFolder = HttpContext.Current.Server.MapPath("~/");
                cacheFolder += "Cache";
                string cacheIdFolder = cacheFolder + '\\' + cacheId;
                if (!IsInsideFolder(cacheFolder, cacheIdFolder))
                {
                    throw new ArgumentException("The cache id does not refer to a folder inside the cache folder.", "cacheId");
                }
                if (Directory.Exists(cacheIdFolder))
                {
                    Directory.Delete(cacheIdFolder, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return false;
        }

        ///<summary>
        ///Process the way of Getting the media file path in portal.
        ///<summary>
        ///<param name="itemName">Name of the media you need the path for</param>
        ///<param name="key">Current key in the portal</param>
        public string GetFilePath(string itemName, string key)
        {

            string cacheFolder = HttpContext.Current.Server.MapPath("~/");
            cacheFolder += "Cache";
            string keyFolder = cacheFolder + '\\' + key;
            string filePath = keyFolder + '\\' + itemName;
            if (!IsInsideFolder(cacheFolder, keyFolder) || !IsInsideFolder(keyFolder, filePath))
            {
                throw new ArgumentException("The item path does not refer to a location inside the cache folder.");
            }
            if (!Directory.Exists(cacheFolder))
            {
                Directory.CreateDirectory(cacheFolder);
            }
            if (!Directory.Exists(keyFolder))
            {
                Directory.CreateDirectory(keyFolder);
            }
            return filePath;

        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return fullPath.Length > basePath.Length && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method is to dispose the cached objects.
        /// </summary>
        /// <returns></returns>
        public bool DisposeObjects()
        {
            try
            {
                var days = -2;
                return DeleteDiskCache(days);
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return false;
        }

        /// <summary>
        /// New Addtional Action for report designer in Application when you proceed with open new reporting
        /// </summary>
        /// <returns></returns>
        public bool DeleteTempData(string cacheId)
        {
            try
            {
                return DeleteTempDir(cacheId);
            }
            catch (Exception ex)
            {
                LogExtension.LogError(ex.Message, ex, System.Reflection.MethodBase.GetCurrentMethod(), "", ServiceUtil.GetServerUriStringFromReportService());
            }
            return false;
        }

        #endregion
    }
}
