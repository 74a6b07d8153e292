namespace BoldReports.RDL.Internal
{
    using Newtonsoft.Json;
    

    /// <summary>
    /// Grouping engine which process the table, list, matrix and group parent grouling.
    /// </summary>
    [JsonObject]
    internal class TablixEngine : GroupingEngineBase
    {
        #region Public Static Member
        #endregion

        #region Public Methods

        #endregion
    }
}
