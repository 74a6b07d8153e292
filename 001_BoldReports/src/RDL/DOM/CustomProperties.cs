/*
 * Keeps a list of name and value pairs and reads or writes it either as plain CustomProperties or
 * in the designer-namespace rd:CustomProperties form. EnableRDTag records which form applies; the
 * constructors set it, and WriteRDElement overwrites it on every call.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class CustomProperties : List<CustomProperty>
    {
        private bool EnableRDTag;

        public CustomProperties()
        {
        }

        public CustomProperties(bool enableRDTag)
        {
            this.EnableRDTag = enableRDTag;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1026: Default parameters should not be used")]
        public CustomProperties(ReportSerializer serializer, bool enableRDTag = false)
        {
            EnableRDTag = enableRDTag;
            // Either closing tag ends the loop and either child name is accepted, so one reader
            // handles both forms, and the flag is passed to every child it creates.
            while (!serializer.IsEndElement("CustomProperties") && !serializer.IsEndElement("rd:CustomProperties"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("CustomProperty") || serializer.IsElement("rd:CustomProperty"))
                {
                    Add(new CustomProperty(serializer, EnableRDTag));
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // Always writes the plain form and has each child write its plain form, whatever
            // EnableRDTag holds.
            serializer.WriteStartElement("CustomProperties");
            foreach (var param in this)
            {
                param.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        internal void WriteRDElement(ReportSerializer serializer, bool enableRDTag = false)
        {
            EnableRDTag = enableRDTag;
            if (EnableRDTag)
            {
                serializer.WriteStartElement("rd", "CustomProperties", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                foreach (var param in this)
                {
                    param.WriteElement(serializer, EnableRDTag);
                }
            }
            else
            {
                // Without the flag, the wrapper still uses the designer namespace but has no rd
                // prefix, while the children are written in their plain form.
                serializer.WriteStartElement("CustomProperties", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
                foreach (var param in this)
                {
                    param.WriteElement(serializer);
                }
            }

            serializer.WriteEndElement();
        }
    }
}
