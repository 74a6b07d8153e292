/*
 * Defines the data set view offered to report code: a keyed DataSets type, and a DataSet type
 * carrying command text, rewritten command text and execution time, all assignable only inside the
 * assembly.
 */
namespace BoldReports.Processing.ObjectModels
{
    using System;

    internal class DataSets
    {
        #region Constructor

        internal DataSets()
        {
        }

        #endregion

        #region Public Indexer Method

        public DataSet this[string key] 
        {
            get {
                return null;
            }
        }

        #endregion
    }

    internal class DataSet
    {
        #region Constructor

        internal DataSet()
        {
        }

        #endregion

        #region Public Properties

        public string CommandText { get; internal set;}

        public string RewrittenCommandText { get; internal set; }

        public DateTime ExecutionTime { get; internal set; }
        #endregion

    }
}
