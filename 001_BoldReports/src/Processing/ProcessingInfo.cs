/*
 * Execution-log model: ExecutionInfo records timings and counts for one report run, and its
 * AdditionalInfo lists each connection with its data source and dataset statistics. Dispose
 * methods cascade down this tree, clearing values and disposing child objects.
 */
namespace BoldReports.Processing
{
#region Namespace

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using BoldReports.RDL.DOM;

#region List of class on ProcessingInfo.cs

    public class ExecutionInfo
    {
        public string ItemPath { get; set; }
        public string UserName { get; set; }
        public string ExecutionID { get; set; }
        public string Format { get; set; }
        public string Parameters { get; set; }
        public string ItemAction { get; set; }
        public DateTime TimeStart { get; set; }
        public DateTime TimeEnd { get; set; }
        public string DataRetrievedTime { get; set; }

        public int TimeDataRetrieval { get; set; }

        public int TimeProcessing { get; set; }

        public long ByteCount { get; set; }

        public long RowCount { get; set; }

        AdditionalInfo additionInfo;
        /// <summary>
        /// Created lazily, so reading the property never gives null unless a caller assigns null.
        /// </summary>
        public AdditionalInfo AdditionalInfo
        {
            get
            {
                if (additionInfo == null)
                {
                    additionInfo = new AdditionalInfo();
                }

                return additionInfo;
            }
            set
            {
                additionInfo = value;
            }
        }

        public double ParseTime { get; set; }

        public double EvaluateTime { get; set; }

        public double LayoutTime { get; set; }

        /// <summary>
        /// Clears counters, timings and some strings; ItemPath, UserName, ItemAction, TimeStart,
        /// TimeEnd and DataRetrievedTime are kept. Because the getter creates AdditionalInfo on
        /// demand, the null check always passes; the nested Dispose runs and the next read gets a
        /// fresh instance.
        /// </summary>
        public void Dispose ()
        {
            TimeDataRetrieval = 0;
            TimeProcessing = 0;
            RowCount = 0;
            Parameters = null;
            Format = null;
            ByteCount = 0;
            ExecutionID = null;
            ParseTime = 0;
            EvaluateTime = 0;
            LayoutTime = 0;
            if(this.AdditionalInfo != null)
            {
                this.AdditionalInfo.Dispose();
                this.AdditionalInfo = null;
            }
        }
    }

    public class AdditionalInfo
    {
        private List<Connection> connections;

        /// <summary>
        /// Created lazily, so callers can Add without a null check.
        /// </summary>
        public List<Connection> Connections
        {
            get
            {
                if (connections == null)
                {
                    connections = new List<Connection>();
                }

                return connections;
            }
            set
            {
                connections = value;
            }
        }

        /// <summary>
        /// Disposes and drops the list only when it has entries; an empty list is kept.
        /// </summary>
        public void Dispose()
        {
            if(connections != null && connections.Count > 0)
            {
                foreach (Connection conn in connections)
                {
                    conn.Dispose();
                }
                connections.Clear();
                connections = null;
            }
        }
    }

    public class Connection
    {
        public DataSource DataSource { get; set; }

        public List<DataSet> DataSets { get; set; }

        /// <summary>
        /// Needs DataSets and DataSource set: a null one throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            foreach (DataSet dSet in DataSets)
            {   
                dSet.Dispose();
            }
            this.DataSource.Dispose();
        }
    }

    public class DataSet
    {
        public string Name { get; set; }

        public double RowsRead { get; set; }

        public double TotalTimeDataRetrieval { get; set; }

        internal int QueryPrepareAndExecutionTime { get; set; }

        internal int ExecuteReaderTime { get; set; }

        internal int DataReaderMappingTime { get; set; }

        internal int DisposeDataReaderTime { get; set; }

        public void Dispose()
        {
            this.Name = null;
            this.RowsRead = 0;
            this.TotalTimeDataRetrieval = 0;
            this.QueryPrepareAndExecutionTime = 0;
            this.ExecuteReaderTime = 0;
            this.DataReaderMappingTime = 0;
            this.DisposeDataReaderTime = 0;
        }
    }

    public class DataSource
    {
        public string Name { get; set; }

        public string DataExtension { get; set; }

        public void Dispose()
        {
            this.Name = null;
            this.DataExtension = null;
        }
    }

#endregion

#endregion
}
