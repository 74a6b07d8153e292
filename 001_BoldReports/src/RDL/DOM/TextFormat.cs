/*
 * Carries a report item's designer format settings as four optional strings and moves them between
 * a report definition and this object. The reading constructor reads up to the closing
 * rd:FormatType and fills each property whose child element it meets. WriteElement emits that
 * element with one child per non-empty property, so null or empty values never appear in the
 * output.
 */
using System;

namespace BoldReports.RDL.DOM
{
    public class TextFormat
    {
        public TextFormat() { }

        public TextFormat(ReportSerializer serializer)
        {
            // The end check runs before each Read, so the loop stops at the closing rd:FormatType;
            // children with other names match no branch and are passed over.
            while (!serializer.IsEndElement("rd:FormatType"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // A repeated child overwrites the earlier value, so the last one wins.
                if (serializer.IsValueElement("rd:Format"))
                {
                    this.Format = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("rd:Representation"))
                {
                    this.Representation = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("rd:NegativeValue"))
                {
                    this.NegativeValue = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("rd:Culture"))
                {
                    this.Culture = serializer.ReadValueElementValue();
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // Children go out in a fixed order (Format, Representation, NegativeValue, Culture),
            // whatever order they were read in.
            serializer.WriteStartElement("rd", "FormatType", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

            if(!String.IsNullOrEmpty(this.Format))
                serializer.WriteElementString("rd", "Format", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Format);
            if(!String.IsNullOrEmpty(this.Representation))
                serializer.WriteElementString("rd", "Representation", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Representation);
            if(!String.IsNullOrEmpty(this.NegativeValue))
                serializer.WriteElementString("rd", "NegativeValue", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.NegativeValue);
            if(!String.IsNullOrEmpty(this.Culture))
                serializer.WriteElementString("rd", "Culture", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", this.Culture);

            // FormatType is closed even when every property is empty, leaving an element with no
            // children.
            serializer.WriteEndElement();

        }

        #region Properties
        public string Format { get; set; }
        public string Representation { get; set; }
        public string NegativeValue { get; set; }
        public string Culture { get; set; }
        #endregion
    }
}
