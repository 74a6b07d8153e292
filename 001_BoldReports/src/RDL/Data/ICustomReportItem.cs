using BoldReports.RDL.DOM;
using BoldReports.Web;
using Newtonsoft.Json;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Custom report item interface. This interface is to be implemented
    /// for a custom report item implementation.
    /// </summary>
    [JsonObjectAttribute]
    public interface ICustomReportItem
    {
        /// <summary>
        /// Method to generate the Report Item definition, called during report item definition
        /// generation in the report processing module
        /// </summary>
        /// <param name="cri">Report item definition</param>
        void GenerateReportItemDefinition(CustomReportItem cri);

        /// <summary>
        /// Method is called during the evaluation of the report item, interface implementation can
        /// include the expression evaluation module
        /// </summary>
        /// <param name="cri">Report item instance</param>
        void EvaluateReportItemInstance(CustomReportItem cri);

        /// <summary>
        /// Method is called during the rendering of the report item, method returns the data as a
        /// string and this will be defined based on the implementation understanding
        /// </summary>
        /// <param name="cri">Report item</param>
        /// <returns>Processed string data for the report item</returns>
        string GetReportItemData(CustomReportItem cri);

        /// <summary>
        /// Logger instance for the report item
        /// </summary>
        [JsonProperty]
        IReportLogger Logger { get; set; }
    }
}
