namespace BoldReports.Web.ReportViewer.Internal
{
    #region NameSpace
    using Newtonsoft.Json;
    #endregion

    /// <summary>
    /// Handles the resources for report.
    /// </summary>
    [JsonObject]
    internal class ResourceHandler
    {
        /// <summary>
        /// Gets or sets the 'LayoutModel'. A dictioary of ImageResource is stored which can be refered across the actions, serialized across subsequent requests. So it is declared as JsonProperty.
        /// </summary>
        /// 
        [JsonProperty]
        internal ReportViewerLayoutModel LayoutModel { get; set; }

        /// <summary>
        /// Creates an instance of 'ResourceHanlder'.
        /// </summary>
        /// 
        [JsonConstructor]
        internal ResourceHandler(ReportViewerLayoutModel layoutModel)
        {
            LayoutModel = layoutModel;
        }

        /// <summary>
        /// Adds a resource into memory.
        /// </summary>
        /// <param name="srcInfo">Resource information.</param>
        /// <returns>Returns the resource id.</returns>
        /// 
        public string AddResource(ImageResource srcInfo)
        {
            string resourceId = string.Empty;
            
            if (srcInfo != null)
            {
                resourceId = this.LayoutModel.ReportViewerControlToken + "_sf_" + srcInfo.ResourceID + "_" + System.Guid.NewGuid();
                this.LayoutModel.ImageDictonary.Add(resourceId, srcInfo);
            }

            return resourceId;
        }

        /// <summary>
        /// Gets a resource.
        /// </summary>
        /// <param name="key">Resource key.</param>
        /// <returns>Returns the resource.</returns>
        /// 
        public ImageResource GetResource(string key)
        {
            ImageResource srcInfo = this.LayoutModel.ImageDictonary[key];
                    
            return srcInfo;
        }

        /// <summary>
        /// Removes the resource.
        /// </summary>
        /// <param name="key">Resource key.</param>
        /// 
        public void RemoveResource(string key)
        {
            this.LayoutModel.ImageDictonary.Remove(key);
        }
    }
}
