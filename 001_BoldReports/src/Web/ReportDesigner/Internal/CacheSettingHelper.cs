/*
 * Stores one settings object per designer token and reads it back. SetData turns any value into
 * JSON, encodes it as UTF-8 and hands the bytes to ReportUtil under the key DesignerToken plus a
 * fixed suffix. GetData fetches the bytes under the same key and decodes them into the requested
 * type. Both methods log any exception through the configured logger and swallow it, so callers
 * never see a throw from here.
 */
using System;
using System.Reflection;
using System.Text;
using BoldReports.Web.ReportDesigner.Internal.Util;
using Syncfusion.Reports.EJ.Server;

namespace BoldReports.Web.ReportDesigner.Internal
{
    internal class CacheSettingHelper
    {
        internal DesignHelperSettings DesignConfig { get; set; }
        /// <summary>
        /// Suffix appended to DesignerToken to form the storage key; SetData and GetData must build
        /// the same key, or saved settings are not found.
        /// </summary>
        private string setting = "_setting.txt";

        public CacheSettingHelper(DesignHelperSettings designConfig)
        {
            this.DesignConfig = designConfig;
        }

        public void SetData<T>(T data)
        {
            try
            {
                string stringData = JsonConverter.SerializeObject(data);
                byte[] itemByte = Encoding.UTF8.GetBytes(stringData);
                ReportUtil.SetItemData(this.DesignConfig, itemByte, this.DesignConfig.DesignerToken + setting);
            }
            catch (Exception ex)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to write the designer settings", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }
        }

        public T GetData<T>()
        {
            try
            {
                string errMsg = string.Empty;
                byte[] itemByte = ReportUtil.GetItemByte(
                        this.DesignConfig,
                        this.DesignConfig.DesignerToken + this.setting,
                        out errMsg);

                if (itemByte != null)
                {
                    string str = Encoding.UTF8.GetString(itemByte);
                    return JsonConverter.Deserialize<T>(str);
                }
            }
            catch (Exception ex)
            {
                ReportUtil.LogError(this.DesignConfig.Logger, "Failed to retrieve the designer settings", ex, MethodBase.GetCurrentMethod(), ErrorType.Error);
            }

            // Reached when no bytes exist for the key or when any step threw: the result is null
            // for reference types and zero or false for value types.
            return default(T);
        }
    }
}
