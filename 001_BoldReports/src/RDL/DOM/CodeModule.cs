/*
 * Holds one code module reference as plain text and maps it to a CodeModule element. XmlText makes
 * the standard XmlSerializer store the value as element text rather than as a child element.
 */
using System;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{

    /// <summary>
    /// An assembly the report uses to provide custom expressions in the report definition.
    /// </summary>
    public class CodeModule
    {

        /// <summary>
        /// Name of assembly in a report server's Custom Code directory,
        /// or a fully qualified name of an external .NET Framework assembly in the server's Bin directory.
        /// </summary>
        /// <remarks>
        /// For example, Custom.Assembly,Version=1.0.0.2344,Culture=en-US,PublicKeyToken=a0a6f2d8c2da90712.
        /// </remarks>
        [XmlText]
        public String Value { set; get; }

        public CodeModule()
        {
        }

        public CodeModule(ReportSerializer serializer)
        {
            Value = serializer.ReadValueElementValue();
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            // A null or empty value writes nothing, not even an empty tag, so that entry is gone
            // from the list the next time the document is read.
            if (!string.IsNullOrEmpty(Value))
            {
                serializer.WriteElementString("CodeModule", Value);
            }
        }
    }

}
