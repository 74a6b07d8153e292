/*
 * Stores one custom code class entry as a class name and an instance name. It reads or writes that
 * entry as a Class element whose two children may appear in either order.
 */
using System;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A class specifies the assembly and class of an external .NET Framework custom code assembly.
    /// </summary>
    public class Class
    {
        /// <summary>
        /// Name of the class that contains methods in the external .NET Framework assembly.
        /// Make sure that the class in the assembly is contained in the specified namespace.
        /// </summary>
        public String ClassName { set; get; }

        /// <summary>
        /// A unique user-specified identifier for the external .NET Framework class instance.
        /// Identifier is used when calling a method contained in the assembly.
        /// </summary>
        public String InstanceName { set; get; }

        public Class()
        {
        }

        public Class(ReportSerializer serializer)
        {
            // Reads until the closing Class tag. Unknown children are skipped, and if ClassName or
            // InstanceName appears twice, the last value read is kept.
            while (!serializer.IsEndElement("Class"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("ClassName"))
                {
                    ClassName = serializer.ReadValueElementValue();

                }
                else if (serializer.IsValueElement("InstanceName"))
                {
                    InstanceName = serializer.ReadValueElementValue();

                }
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Class");

            // Null or empty names are left out, so an entry with neither name is written as an
            // empty Class element.
            if (!string.IsNullOrEmpty(ClassName))
            {
                serializer.WriteElementString("ClassName", ClassName);
            }

            if (!string.IsNullOrEmpty(InstanceName))
            {
                serializer.WriteElementString("InstanceName", InstanceName);
            }

            serializer.WriteEndElement();
        }
    }
}
