/*
 * Defines the data source view offered to report code: a keyed DataSources type, and a DataSource
 * type holding a reference and a type string, both set only inside the assembly.
 */
namespace BoldReports.Processing.ObjectModels
{
    using System;

    internal class DataSources
    {
        #region Constructor

        internal DataSources()
        {
        }

        #endregion

        #region Public Indexer Method

        public DataSource this[string key] 
        {
            get {
                return null;
            }
        }

        #endregion
    }

    internal class DataSource
    {
        #region Constructor

        internal DataSource()
        {
        }

        #endregion

        #region Public Properties

        public string DataSourceReference { get; internal set;}

        public string Type { get; internal set; }

        #endregion

    }
}
