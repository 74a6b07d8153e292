/*
 * Holds the pagination settings of a PageBreak element: where the break falls, whether breaks are
 * disabled and whether page numbering restarts. The serializer constructor fills these settings
 * from XML and Clone copies them. WriteElement writes back only the values that differ from their
 * defaults of None and "false".
 */
namespace BoldReports.RDL.DOM
{
    using System.ComponentModel;

    /// <summary>
    /// Represents the PageBreak element which allows you to control the pagination of a report.
    /// </summary>
    public class PageBreak
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the enumeration that defines where the page break happens.
        /// </summary>
        [DefaultValue(BreakLocation.None)]
        public BreakLocation BreakLocation { get; set; }

        /// <summary>
        /// Gets or sets the value indicates whether to disable page breaks.
        /// </summary>
        [DefaultValue("false")]
        public string Disabled { get; set; }

        /// <summary>
        /// Gets or sets the value indicates whether to reset page numbering after each page break. 
        /// </summary>
        [DefaultValue("false")]
        public string ResetPageNumber { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public PageBreak()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name = "serializer">Represents the instance of the serializer which holds the properties of <see cref="PageBreak"/>.</param>
        public PageBreak(ReportSerializer serializer)
        {
            // Read is called before the checks, so the PageBreak start node the reader is on at
            // entry is never examined, and the loop ends once Read lands on the closing tag.
            while (!serializer.IsEndElement("PageBreak"))
            {
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    // Children other than these three are passed over without error.
                    if (serializer.IsValueElement("BreakLocation"))
                        this.BreakLocation = ReportEnumConverter.GetBreakLocation(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Disabled"))
                        this.Disabled = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("ResetPageNumber"))
                        this.ResetPageNumber = serializer.ReadValueElementValue();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clones this PageBreak instance.
        /// </summary>
        /// <returns>A new PageBreak instance that is a copy of the this instance.</returns>
        public object Clone()
        {
            // All three values are strings or an enum, so copying them gives a clone whose later
            // changes do not affect the source; callers receive an object and must cast it back to
            // PageBreak.
            PageBreak clone = new PageBreak();
            clone.BreakLocation = this.BreakLocation;
            clone.Disabled = this.Disabled;
            clone.ResetPageNumber = this.ResetPageNumber;
            return clone;
        }
        #endregion

        #region Serializing/Deserializing methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("PageBreak");
            if (this.BreakLocation != BreakLocation.None)
                serializer.WriteElementString("BreakLocation", BoldReports.Base.Utils.ReportUtil.GetString(this.BreakLocation));
            // The comparison is case-sensitive: "false" is left out, but "False" or "true" is
            // written, and a null or empty value also writes nothing, which matches the
            // DefaultValue of "false".
            if (!string.IsNullOrEmpty(Disabled) && Disabled != "false")
                serializer.WriteElementString("Disabled", Disabled);
            if (!string.IsNullOrEmpty(ResetPageNumber) && ResetPageNumber != "false")
                serializer.WriteElementString("ResetPageNumber", ResetPageNumber);
            serializer.WriteEndElement();
        }
        #endregion
    }
}
