/*
 * A pointer of a radial gauge scale: the pointer settings of GaugePointer plus its type, cap and
 * needle style. Other children go to GaugePointer.UpdateBaseProperty, starting with the start
 * tag, which carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A pointer of a radial gauge scale.
    /// </summary>
    public class RadialPointer : GaugePointer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the RadialPointer class.
        /// </summary>
        public RadialPointer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the RadialPointer class from the RadialPointer element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public RadialPointer(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("RadialPointer"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Type"))
                        this.Type = ReportEnumConverter.GetRadialPointerType(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("PointerCap"))
                        this.PointerCap = new PointerCap(serializer);
                    else if (serializer.IsValueElement("NeedleStyle"))
                        this.NeedleStyle = ReportEnumConverter.GetNeedleStyle(serializer.ReadValueElementValue());
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the type of the pointer.
        /// </summary>
        public RadialPointerType Type { get; set; }

        /// <summary>
        /// Gets or sets the cap of the pointer.
        /// </summary>
        public PointerCap PointerCap { get; set; }

        /// <summary>
        /// Gets or sets the style of a needle pointer.
        /// </summary>
        public NeedleStyleGauge NeedleStyle { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("RadialPointer");
            WriteBaseElement(serializer);
            serializer.WriteElementString("Type", ReportUtil.GetString(this.Type));
            if (this.PointerCap != null)
                this.PointerCap.WriteElement(serializer);
            if (this.NeedleStyle != NeedleStyleGauge.Triangular)
                serializer.WriteElementString("NeedleStyle", ReportUtil.GetString(this.NeedleStyle));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
