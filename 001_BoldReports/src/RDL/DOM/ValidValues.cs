/*
 * The values a report parameter may take: either the rows of a dataset (DataSetReference) or a
 * list of value and label pairs (ParameterValues), read from and written to a ValidValues element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The available values of a report parameter.
    /// </summary>
    public class ValidValues
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ValidValues class.
        /// </summary>
        public ValidValues()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValidValues class from the ValidValues element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ValidValues(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ValidValues"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("DataSetReference"))
                    this.DataSetReference = new DataSetReference(serializer);
                else if (serializer.IsElement("ParameterValues"))
                    this.ParameterValues = new ParameterValues(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the dataset whose rows give the values.
        /// </summary>
        public DataSetReference DataSetReference { get; set; }

        /// <summary>
        /// Gets or sets the listed values.
        /// </summary>
        public ParameterValues ParameterValues { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ValidValues");
            if (this.DataSetReference != null)
                this.DataSetReference.WriteElement(serializer);
            if (this.ParameterValues != null && this.ParameterValues.Count > 0)
                this.ParameterValues.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
