/*
 * Models a gauge thermometer's style and bulb geometry, and reads and writes the Thermometer
 * element. The reader accepts Style, ThermometerStyle, BulbOffset and BulbSize in any order and
 * passes over other children. Properties whose elements are absent keep their field defaults, and
 * the writer leaves out only the default style and negative bulb values.
 */
using BoldReports.Base.Utils;
using System.Text;

namespace BoldReports.RDL.DOM
{
    #region Thermometer
    /// <summary>
    /// An Thermometer's details.
    /// </summary>
    public class Thermometer
    {
        /// <summary>
        /// The defaults of 5 and 50 apply when the element has no BulbOffset or BulbSize. Since the
        /// writer skips only negative values, these defaults are still written out.
        /// </summary>
        private float bulbOffset = 5f;

        private float bulbSize = 50f;

        Style style;
        /// <summary>
        /// Sets or gets Style.
        /// </summary>
        public Style Style { get { return this.style; } set { this.style = value; } }
        /// <summary>
        /// Sets or gets thermometer style.
        /// </summary>
        public ThermometerStyle ThermometerStyle { get; set; }
        /// <summary>
        /// Sets or gets bulb offset.
        /// </summary>
        public float BulbOffset { get { return this.bulbOffset; } set { this.bulbOffset = value; } }
        /// <summary>
        /// Sets or gets bulb size.
        /// </summary>
        public float BulbSize { get { return this.bulbSize; } set { this.bulbSize = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="Thermometer"/> class.
        /// </summary>
        public Thermometer() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="Thermometer"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public Thermometer(ReportSerializer serializer)
        {
            // Unknown children are passed over without any base reader call, because Thermometer
            // has no base class of its own to read them.
            while (!serializer.IsEndElement("Thermometer"))	//Thermometer End
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("Style"))
                        this.Style = new Style(serializer);

                    else if (serializer.IsValueElement("ThermometerStyle"))
                        this.ThermometerStyle = ReportEnumConverter.GetThermometerStyle(serializer.ReadValueElementValue());

                    else if (serializer.IsValueElement("BulbOffset"))
                        this.BulbOffset = ReportUtil.GetFloat(serializer.ReadValueElementValue());

                    else if (serializer.IsValueElement("BulbSize"))
                        this.BulbSize = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }
        /// <summary>
        /// Write the Thermometer element to report.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Thermometer");

            if (this.Style != null)
                this.Style.WriteElement(serializer);

            // Standard is the default style and is left out.
            if (this.ThermometerStyle != ThermometerStyle.Standard)
                serializer.WriteElementString("ThermometerStyle", ReportUtil.GetString(this.ThermometerStyle));

            // Zero and positive values are written, and a negative value is left out, so on the
            // next read the field falls back to its default. For example, a BulbSize of -1 is not
            // written and reads back as 50.
            if (this.BulbOffset >= 0)
                serializer.WriteElementString("BulbOffset", ReportUtil.GetString(this.BulbOffset));

            if (this.BulbSize >= 0)
                serializer.WriteElementString("BulbSize", ReportUtil.GetString(this.BulbSize));

            serializer.WriteEndElement();
        }
    }
    #endregion
}
