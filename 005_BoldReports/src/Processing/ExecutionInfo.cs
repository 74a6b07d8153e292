using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BoldReports.Processing
{
    public class ExecutionInfo
    {
        private AdditionalInfo additionInfo;

        /// <summary>
        /// Gets or sets whether to Item path
        /// </summary>
        public string ItemPath { get; set; }

        /// <summary>
        /// Gets or sets whether to User name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets whether to Execution identifier
        /// </summary>
        public string ExecutionID { get; set; }

        /// <summary>
        /// Gets or sets whether to Format
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets whether to Parameters
        /// </summary>
        public string Parameters { get; set; }


        /// <summary>
        /// Gets or sets whether to Item action
        /// </summary>
        public string ItemAction { get; set; }

        /// <summary>
        /// Gets or sets whether to Time start
        /// </summary>
        public DateTime TimeStart { get; set; }

        /// <summary>
        /// Gets or sets whether to Time end
        /// </summary>
        public DateTime TimeEnd { get; set; }

        /// <summary>
        /// Gets or sets whether to Date and Time when the data was retrieved
        /// </summary>
        public string DataRetrievedTime { get; set; }

        /// <summary>
        /// Gets or sets whether to Time data retrieval
        /// </summary>
        public int TimeDataRetrieval { get; set; }

        /// <summary>
        /// Gets or sets whether to Time processing
        /// </summary>
        public int TimeProcessing { get; set; }

        /// <summary>
        /// Gets or sets whether to Byte count
        /// </summary>
        public long ByteCount { get; set; }

        /// <summary>
        /// Gets or sets whether to Row count
        /// </summary>
        public long RowCount { get; set; }

        /// <summary>
        /// Gets or sets whether to Addiotional infomation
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

        public void Dispose()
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

            if (this.AdditionalInfo != null)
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
        /// Gets or sets the connections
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

        public void Dispose()
        {
            if (connections != null && connections.Count > 0)
            {
                foreach (Connection query in connections)
                {
                    query.Dispose();
                }
                connections.Clear();
                connections = null;
            }
        }
    }

    public class Connection
    {
        /// <summary>
        /// Gets or sets the data source
        /// </summary>
        public DataSource DataSource { get; set; }

        /// <summary>
        /// Gets or sets the data sets
        /// </summary>
        public List<DataSet> DataSets { get; set; }

        public void Dispose()
        {
            foreach (DataSet item in DataSets)
            {
                item.Dispose();
            }

            this.DataSource.Dispose();

        }
    }

    public class DataSet
    {
        /// <summary>
        /// Gets or sets whether to Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether to Rows read
        /// </summary>
        public double RowsRead { get; set; }

        /// <summary>
        /// Gets or sets whether to Total time data retrieval
        /// </summary>
        public double TotalTimeDataRetrieval { get; set; }

        internal int QueryPrepareAndExecutionTime { get; set; }

        internal int ExecuteReaderTime { get; set; }

        internal int DataReaderMappingTime { get; set; }

        internal int DisposeDataReaderTime { get; set; }

        public void Dispose()
        {
            Name = null;
            RowsRead = 0;
            TotalTimeDataRetrieval = 0;
            QueryPrepareAndExecutionTime = 0;
            ExecuteReaderTime = 0;
            DataReaderMappingTime = 0;
            DisposeDataReaderTime = 0;
        }
    }

    public class DataSource
    {
        /// <summary>
        /// Gets or sets whether to Data source name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets whether to Data source type
        /// </summary>
        public string DataExtension { get; set; }

        public void Dispose()
        {
            Name = null;
            DataExtension = null;
        }
    }
}
