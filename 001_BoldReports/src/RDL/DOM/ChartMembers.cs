/*
 * List of chart members. It reads a ChartMembers element into one ChartMember per ChartMember
 * child, and writes them back in list order inside a ChartMembers element.
 */
using System.Collections.Generic;

namespace BoldReports.RDL.DOM
{
    public class ChartMembers : List<ChartMember>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartMembers class.
        /// </summary>
        public ChartMembers()
        { 
        }

        /// <summary>
        /// Initializes a new instance of the ChartMembers class
        /// </summary>
        /// <param name="serializer"></param>
        public ChartMembers(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartMembers"))
            {
                // Reads before testing so the ChartMembers start tag is passed over. Each
                // ChartMember child is handed the reader and builds itself from its own subtree.
                serializer.Read();
                if (!serializer.CanIgnore() && serializer.IsElement("ChartMember"))
                {
                   this.Add(new ChartMember(serializer));
                }
            }
        }

        #endregion

        #region Writer

        internal void WriteElement(ReportSerializer serializer)
        {
            // An empty list still yields an empty ChartMembers element here, though ChartHierarchy
            // does not call this for an empty list.
            serializer.WriteStartElement("ChartMembers");
            foreach (ChartMember CM in this)
            {
                CM.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        #endregion
    }
}
