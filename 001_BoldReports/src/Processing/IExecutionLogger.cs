using System;
using BoldReports.RDL.DOM;
using BoldReports.Processing;
using BoldReports.Web;

namespace BoldReports.Processing
{
    /// <summary>
    /// An interface which provides ability to update the execution log
    /// </summary>
    public interface IExecutionLogger
    {
        /// <summary>
        /// Method to save the execution log
        /// </summary>
        /// <param name="executionInfo">Object which holds the execution information</param>
        void UpdateExecutionLog(ExecutionInfo executionInfo);
    }
}
