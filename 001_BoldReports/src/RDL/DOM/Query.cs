/*
 * The query of a report dataset: the data source it runs on, the command type and text, its
 * parameters and timeout, and the query designer's saved state, read from and written to a Query
 * element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about the query that fills a dataset.
    /// </summary>
    public class Query
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Query class.
        /// </summary>
        public Query()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Query class from the Query element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Query(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Query"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("DataSourceName"))
                    this.DataSourceName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("CommandType"))
                    this.CommandType = ReportEnumConverter.GetCommandType(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("CommandText"))
                    this.CommandText = serializer.ReadValueElementValue();
                else if (serializer.IsElement("QueryParameters"))
                    this.QueryParameters = new QueryParameters(serializer);
                else if (serializer.IsValueElement("Timeout"))
                    this.Timeout = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("rd:UseGenericDesigner"))
                    this.UseGenericDesigner = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsElement("QueryDesignerState"))
                    this.QueryDesignerState = new QueryDesignerState(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the data source the query runs on.
        /// </summary>
        public string DataSourceName { get; set; }

        /// <summary>
        /// Gets or sets how CommandText is read (text, stored procedure or table).
        /// </summary>
        public CommandType CommandType { get; set; }

        /// <summary>
        /// Gets or sets the query text.
        /// </summary>
        public string CommandText { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the query.
        /// </summary>
        public QueryParameters QueryParameters { get; set; }

        /// <summary>
        /// Gets or sets the timeout of the query in seconds (0 for none).
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Gets or sets whether the query is edited as text (report designer setting).
        /// </summary>
        public bool UseGenericDesigner { get; set; }

        /// <summary>
        /// Gets or sets the state of the query designer the query was built with.
        /// </summary>
        public QueryDesignerState QueryDesignerState { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Query");
            serializer.WriteElementString("DataSourceName", this.DataSourceName ?? string.Empty);
            if (this.CommandType != CommandType.Text)
                serializer.WriteElementString("CommandType", ReportUtil.GetString(this.CommandType));
            serializer.WriteElementString("CommandText", this.CommandText ?? string.Empty);
            if (this.QueryParameters != null && this.QueryParameters.Count > 0)
                this.QueryParameters.WriteElement(serializer);
            if (this.Timeout > 0)
                serializer.WriteElementString("Timeout", ReportUtil.GetString(this.Timeout));
            if (this.UseGenericDesigner)
                serializer.WriteElementString(DesignerConstants.RdPrefix, "UseGenericDesigner", DesignerConstants.RdNamespace, ReportUtil.GetString(this.UseGenericDesigner));
            if (this.QueryDesignerState != null)
                this.QueryDesignerState.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this query with copies of its parameters.
        /// </summary>
        public object Clone()
        {
            Query query = (Query)this.MemberwiseClone();
            if (this.QueryParameters != null)
            {
                query.QueryParameters = new QueryParameters();
                query.QueryParameters.AddRange(this.QueryParameters.Clone());
            }
            return query;
        }

        #endregion
    }
}
