using System.Collections.Generic;

namespace BoldReports.Web.ReportDesigner.Internal
{
    /// <summary>
    /// Defines the DocumentMapModel class
    /// </summary>
    internal class DocumentMapModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the NodeData
        /// </summary>
        public List<DocumentData> NodeData { get; set; }
        #endregion

        #region Constructor
        public DocumentMapModel()
        {
            NodeData = new List<DocumentData>();
        }

        #endregion
    }
}
