/*
 * Holds the three parts of a tablix definition: the body, the row hierarchy and the column
 * hierarchy. Each starts as an empty instance, so a new model can be filled in without null
 * checks.
 */
using BoldReports.RDL.DOM;
using Newtonsoft.Json;
using System;

namespace BoldReports.RDL.OnDemand.ItemModel
{
    [JsonObject]
    public class TableModel : IDisposable
    {
        public TablixBody TablixBody { get; set; } = new TablixBody();

        public TablixRowHierarchy RowHierarchies { get; set; } = new TablixRowHierarchy();

        public TablixColumnHierarchy ColumnHierarchies { get; set; } = new TablixColumnHierarchy();

        /// <summary>
        /// Dispose only drops the three references and frees nothing else. All three properties are
        /// null afterwards, so code using the model after disposal gets a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            TablixBody = null;
            RowHierarchies = null;
            ColumnHierarchies = null;
            GC.SuppressFinalize(this);
        }
    }
}
