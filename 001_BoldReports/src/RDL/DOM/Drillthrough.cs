/*
 * Describes a drillthrough element: a ReportName string plus a Parameters list. Parsing starts
 * with an empty Parameters list and replaces it when a Parameters child is found. Writing always
 * emits ReportName but emits Parameters only when the list has items, the same rule
 * ShouldSerializeParameters reports to serializers.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  Implements Drillthrough element of RDL.
    /// </summary>
    public class Drillthrough
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Drillthrough element of RDL.
        /// </summary>
        public Drillthrough()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Drillthrough element of RDL.
        /// </summary>
        /// <param name="serializer"></param>
        public Drillthrough(ReportSerializer serializer)
        {
            // Ensures Parameters is non-null after parsing, even when the element has no
            // Parameters child.
            Parameters = new Parameters();
            while (!serializer.IsEndElement("Drillthrough"))
            {
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("ReportName"))
                    {
                        this.ReportName = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("Parameters"))
                    {
                        this.Parameters = new Parameters(serializer);
                    }
                }
            }
        }

        #endregion //Constructor

        /// <summary>
        /// Writes the Drillthrough element to the output.
        /// </summary>
        /// <param name="serializer"></param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Drillthrough");
            // ReportName is written with no null or empty check, unlike the optional Parameters
            // that follow it.
            serializer.WriteElementString("ReportName", this.ReportName);
            if (this.Parameters != null && this.Parameters.Count > 0)
                this.Parameters.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Determines whether the Parameters property should be serialized or not.
        /// </summary>      
        public bool ShouldSerializeParameters()
        {
            // Returns false for both a null list and an empty one, so those two states serialize
            // alike.
            if (this.Parameters == null || this.Parameters.Count <= 0)
                return false;
            return true;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the ReportName.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        /// Gets or sets the Parameters of the ReportElement.
        /// </summary>
        public Parameters Parameters { get; set; }

        #endregion
    }
}
