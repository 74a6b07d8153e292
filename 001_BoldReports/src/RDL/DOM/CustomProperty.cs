/*
 * Holds one custom property as a name and value pair and reads or writes it either in the plain
 * CustomProperty form or in the rd-prefixed designer form. Reading accepts both forms at once,
 * while writing picks the form from the argument given to WriteElement.
 */
using System;

namespace BoldReports.RDL.DOM
{
    public class CustomProperty
    {
        /// <summary>
        /// Set by the constructors and replaced on every WriteElement call, which decides the
        /// output form from its own argument.
        /// </summary>
        private bool EnableRDTag;

        /// <summary>
        /// Specifies a unique identifier for a custom property.
        /// </summary>
        public String Name { set; get; }

        /// <summary>
        /// The value for the custom property.
        /// </summary>
        public String Value { set; get; }

        public CustomProperty()
        {
        }

        public CustomProperty(bool enableRDTag)
        {
            this.EnableRDTag = enableRDTag;
        }
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1026: Default parameters should not be used")]
        public CustomProperty(ReportSerializer serializer, bool enableRDTag = false)
        {
            EnableRDTag = enableRDTag;
            while (!serializer.IsEndElement("CustomProperty") && !serializer.IsEndElement("rd:CustomProperty"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                // Plain and rd-prefixed child names are both accepted whatever EnableRDTag holds,
                // and a repeated child keeps the last value.
                if (serializer.IsValueElement("Name") || serializer.IsValueElement("rd:Name"))
                {
                    Name = serializer.ReadValueElementValue();
                }
                else if (serializer.IsValueElement("Value") || serializer.IsValueElement("rd:Value"))
                {
                    Value = serializer.ReadValueElementValue();
                }
            }
        }

        internal void WriteElement(ReportSerializer serializer, bool enableRDTag = false)
        {
            EnableRDTag = enableRDTag;

            if (EnableRDTag)
            {
                serializer.WriteStartElement("rd", "CustomProperty", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");

                // In the rd form, empty parts are left out, while the plain form below writes Name
                // and Value even when they are null or empty.
                if (!string.IsNullOrEmpty(Name))
                    serializer.WriteElementString("rd", "Name", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Name);

                if (!string.IsNullOrEmpty(Value))
                    serializer.WriteElementString("rd", "Value", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", Value);
            }
            else
            {
                serializer.WriteStartElement("CustomProperty");

                serializer.WriteElementString("Name", Name);
                serializer.WriteElementString("Value", Value);
            }

            serializer.WriteEndElement();
        }


        /// <summary>
        /// Returns a new CustomProperty with the same name and value. EnableRDTag is not copied, so
        /// the clone starts with it false.
        /// </summary>
        public object Clone()
        {
            CustomProperty myClone = new CustomProperty();

            myClone.Name = this.Name;
            myClone.Value = this.Value;
            return myClone;
        }
    }
}
