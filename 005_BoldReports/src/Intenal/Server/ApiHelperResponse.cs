using Newtonsoft.Json;

namespace BoldReports.Intenal.Server
{
    /// <summary>
    /// Defines the Api response values.
    /// </summary>
    [JsonObject]
    internal class ApiHelperResponse
    {
        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the request is success or not.
        /// </summary>
        [JsonProperty]
        public bool IsSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the Message and assigns initial value.
        /// </summary>
        [JsonProperty]
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the StatusCode.
        /// </summary>
        [JsonProperty]
        public string StatusCode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [JsonProperty]
        public object Result
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ApiHelperResponse" /> class.
        /// </summary>
        public ApiHelperResponse()
        {
            this.Message = "Could not connect with the Report Server Service.";
        }
        #endregion
    }
}
