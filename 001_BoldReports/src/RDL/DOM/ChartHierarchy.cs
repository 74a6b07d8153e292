/*
 * Holds the ChartMembers list shared by the series and category hierarchies, and reads and writes
 * that list for them. The derived classes loop over their own element, pass each node to
 * UpdateBaseProperty, then frame WriteBaseElement with their own start and end tags. The
 * serializer constructor here does the same for a plain ChartHierarchy element.
 */
using System;
using System.Linq;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Class implementing the RDL element ChartHierarchy
    /// </summary>
    public class ChartHierarchy
    {
        #region Properties

        /// <summary>
        /// Gets or sets the members of the chart axis.
        /// </summary>
        public ChartMembers ChartMembers { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ChartHierarchy class.
        /// </summary>
        public ChartHierarchy()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartHierarchy class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartHierarchy(ReportSerializer serializer)
        {
            // Starts with an empty list so a ChartHierarchy read without a ChartMembers child
            // still has a non-null list. Derived classes run the parameterless constructor
            // instead, so their ChartMembers stays null until one is read.
            ChartMembers = new ChartMembers();
            while (!serializer.IsEndElement("ChartHierarchy"))
            {
                if (!serializer.CanIgnore() && serializer.IsElement("ChartMembers"))
                {
                    ChartMembers = new ChartMembers(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Writer
        
        /// <summary>
        /// Updates a base class property while de-serializing the report file..
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            // A later ChartMembers element replaces the earlier list rather than adding to it.
            if (serializer.IsElement("ChartMembers"))
            {
                ChartMembers = new ChartMembers(serializer);
            }
        }

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Null and empty lists are both left out, so nothing appears between the hierarchy's
            // tags when there are no members.
            if (ChartMembers != null && ChartMembers.Count() > 0)
            {
                ChartMembers.WriteElement(serializer);
            }
        }

        #endregion
    }
}
