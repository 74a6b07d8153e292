/*
 * Keeps the report's code module references in document order and maps them to a CodeModules
 * element. Reading creates one CodeModule per child, and writing emits each one in list order
 * inside one wrapper.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
   public  class CodeModules: List<CodeModule>
    {
        public CodeModules()
        {
        }

        public CodeModules(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("CodeModules"))
            {
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                // CodeModule's constructor reads the text of the element the serializer is on, so
                // it has to be called here, while the serializer is positioned on the CodeModule
                // start tag.
                if (serializer.IsElement("CodeModule"))
                {
                    this.Add(new CodeModule(serializer));
                }
            }
        }
        #region methods
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("CodeModules");
            foreach (CodeModule code in this)
            {
                code.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }

        #endregion
    }
}
