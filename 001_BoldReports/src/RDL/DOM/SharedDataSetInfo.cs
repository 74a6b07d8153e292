/*
 * The SharedDataSet child of a report dataset: the path of the shared dataset (.rsd) the dataset
 * takes its query from, and the values passed to that shared dataset's parameters.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A reference from a report dataset to a shared dataset.
    /// </summary>
    public class SharedDataSetInfo
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SharedDataSetInfo class.
        /// </summary>
        public SharedDataSetInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SharedDataSetInfo class from the SharedDataSet element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public SharedDataSetInfo(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("SharedDataSet"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("SharedDataSetReference"))
                    this.SharedDataSetReference = serializer.ReadValueElementValue();
                else if (serializer.IsElement("QueryParameters"))
                    this.QueryParameters = new QueryParameters(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the path of the shared dataset.
        /// </summary>
        public string SharedDataSetReference { get; set; }

        /// <summary>
        /// Gets or sets the values passed to the shared dataset's parameters.
        /// </summary>
        public QueryParameters QueryParameters { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("SharedDataSet");
            serializer.WriteElementString("SharedDataSetReference", this.SharedDataSetReference ?? string.Empty);
            if (this.QueryParameters != null && this.QueryParameters.Count > 0)
                this.QueryParameters.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this reference with copies of its parameters.
        /// </summary>
        public object Clone()
        {
            SharedDataSetInfo info = new SharedDataSetInfo();
            info.SharedDataSetReference = this.SharedDataSetReference;
            if (this.QueryParameters != null)
            {
                info.QueryParameters = new QueryParameters();
                info.QueryParameters.AddRange(this.QueryParameters.Clone());
            }
            return info;
        }

        #endregion
    }
}
