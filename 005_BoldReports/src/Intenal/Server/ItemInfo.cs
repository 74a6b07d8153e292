using Newtonsoft.Json;

namespace BoldReports.Intenal.Server
{
    [JsonObject]
    internal class ItemInfo
    {
        #region Properties
        /// <summary>
        /// Gets or sets the value of the Id.
        /// </summary>
        [JsonProperty]
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Name.
        /// </summary>
        [JsonProperty]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Description.
        /// </summary>
        [JsonProperty]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Path.
        /// </summary>
        [JsonProperty]
        public string Path
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Type.
        /// </summary>
        [JsonProperty]
        public string Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Hidden.
        /// </summary>
        [JsonProperty]
        public bool Hidden
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Size.
        /// </summary>
        [JsonProperty]
        public int Size
        {
            get;
            set;

        }

        /// <summary>
        /// Gets or sets the value of the ModifiedBy.
        /// </summary>
        [JsonProperty]
        public string ModifiedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the CreatedBy.
        /// </summary>
        [JsonProperty]
        public string CreatedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the CreatedDate.
        /// </summary>
        [JsonProperty]
        public string CreatedDate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the ParentFolderId.
        /// </summary>
        [JsonProperty]
        public string ParentFolderId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the ContentType.
        /// </summary>
        [JsonProperty]
        public string ContentType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the IsFavorite.
        /// </summary>
        [JsonProperty]
        public bool IsFavorite
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the HasDataSources.
        /// </summary>
        [JsonProperty]
        public bool HasDataSources
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the HasSharedDataSets.
        /// </summary>
        [JsonProperty]
        public bool HasSharedDataSets
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the HasParameters.
        /// </summary>
        [JsonProperty]
        public bool HasParameters
        {
            get;
            set;
        }
        #endregion
    }
}
