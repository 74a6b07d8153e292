using BoldReports.RDL.DOM;
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

using System.Xml;

namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Contains properties of the design parameter.
    /// </summary>
    [Obsolete("DesignParameter")]
    public class DesignParameter
    {
        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameter is null.
        /// </summary>
        public bool IsNull { get; set; }

        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the datatype of the parameter.
        /// </summary>
        public string DataType { get; set; }
    }

    /// <summary>
    /// Contains properties of the shared data set container.
    /// </summary>
    [Serializable]
    [XmlRoot("SharedDataSet")]
    [Obsolete("SharedDataSet")]
    public class SharedDataSet
    {
        /// <summary>
        /// Gets or sets the dataset.
        /// </summary>
        [XmlElement("DataSet")]
        public DataSetShared DataSet { get; set; }

        /// <summary>
        /// Gets or sets the report server url.
        /// </summary>
        [XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public string ReportServerUrl { get; set; }
    }

    /// <summary>
    /// Contains properties of the shared data set.
    /// </summary>
    [Obsolete("DataSetShared")]
    public class DataSetShared
    {
        /// <summary>
        /// Gets or sets the name of the shared data set.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        ///  Gets or sets the shared query.
        /// </summary>
        [XmlElement("Query")]
        public SharedQuery Query { get; set; }

        /// <summary>
        ///  Gets or sets the shared collection fields.
        /// </summary>
        public Fields Fields { get; set; }

        /// <summary>
        ///  Gets or sets the query parameters.
        /// </summary>
        public QueryParameters QueryParameters { get; set; }
    }

    /// <summary>
    /// Contains properties of the shared query container.
    /// </summary>
    [Obsolete("SharedQuery")]
    public class SharedQuery
    {
        /// <summary>
        /// Gets or sets the data source reference.
        /// </summary>
        public string DataSourceReference { get; set; }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
    }

    public class ForecastSettings
    {
        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// Gets or sets the confidence interval.
        /// </summary>
        public int ConfidenceInterval { get; set; }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// Gets or sets the seasonality.
        /// </summary>
        public int Seasonality { get; set; }

        /// <summary>
        /// Gets or sets the resulted data.
        /// </summary>
        public object ResultData { get; set; }
    }
}
