namespace BoldReports
{
    /// <summary>
    /// Specifies the adaptor the client-side DataManager uses to request and read the data.
    /// </summary>
    public enum AdaptorType
    {
        /// <summary>Local JSON data.</summary>
        JsonAdaptor,
        /// <summary>A service read through a URL.</summary>
        UrlAdaptor,
        /// <summary>An OData service.</summary>
        ODataAdaptor,
        /// <summary>A Web API service.</summary>
        WebApiAdaptor,
        /// <summary>Local data whose changes are saved to a service.</summary>
        RemoteSaveAdaptor
    }
}
