/*
 * Adds a pivot position to the shared gauge model for round gauges. Reading takes PivotX and
 * PivotY itself and routes every other child to UpdateGaugeProperty on the base class. Writing
 * emits the base gauge content first, then the pivot values, all inside one RadialGauge element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Definition instance of RadialGauge value.
    /// </summary>
    public class RadialGauge : Gauge
    {
        #region Fields

        /// <summary>
        /// Both pivots default to "50" and are kept as text. Because they are written whenever
        /// non-empty, the defaults appear in the output.
        /// </summary>
        private string pivotX = "50";
        private string pivotY = "50";

        #endregion //Fields

        #region Properties
        /// <summary>
        /// Gets or sets the instance of PivotX property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string PivotX
        {
            get { return pivotX; }
            set { pivotX = value; }
        }
        /// <summary>
        /// Gets or sets the instance of PivotY property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string PivotY
        {
            get { return pivotY; }
            set { pivotY = value; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialGauge"/> class.
        /// </summary>
        public RadialGauge()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadialGauge"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public RadialGauge(ReportSerializer serializer)
        {
            // Reads nodes until the closing RadialGauge tag; any child that is not a pivot is
            // handed to the base gauge reader.
            while (!serializer.IsEndElement("RadialGauge"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("PivotX"))
                        PivotX = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("PivotY"))
                        PivotY = serializer.ReadValueElementValue();
                    else
                        UpdateGaugeProperty(serializer);
                }

                // Advances after every node, whether or not it was matched.
                serializer.Read();
            }
        }

        #endregion //Construction

        #region Implementation
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("RadialGauge");
            // Base gauge elements are written before the pivot values.
            WriteGaugeElement(serializer);
            // A pivot cleared to null or empty is left out; the text itself is not checked.
            if (!string.IsNullOrEmpty(PivotX))
                serializer.WriteElementString("PivotX", PivotX);
            if (!string.IsNullOrEmpty(PivotY))
                serializer.WriteElementString("PivotY", PivotY);

            // Closes the RadialGauge element.
            serializer.WriteEndElement();
        }
        #endregion

    }
}
