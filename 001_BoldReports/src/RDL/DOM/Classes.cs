/*
 * Holds the report's custom code class entries and turns them to and from a Classes element.
 * Reading builds one Class for each Class child, and WriteElement writes each entry back in list
 * order inside one wrapper.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
   public class Classes:List<Class>
    {
        public Classes()
        {
        }

        public Classes(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Classes"))
            {
                // The serializer advances before the checks, so the Classes start tag itself is
                // skipped, and any child that is not a Class is passed over.
                serializer.Read();

                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Class"))
                {
                    this.Add(new Class(serializer));
                }
            }
        }
        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Classes");
            foreach (Class code in this)
            {
                code.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        #endregion
    }
}
