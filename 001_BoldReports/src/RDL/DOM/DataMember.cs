/*
 * A member of a custom report item's data hierarchy: its group, sort, custom properties and child
 * members, read from and written to a DataMember element.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A member of a data row or column hierarchy of custom data.
    /// </summary>
    public class DataMember
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DataMember class.
        /// </summary>
        public DataMember()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataMember class from the DataMember element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public DataMember(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataMember"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Group"))
                    this.Group = new Group(serializer);
                else if (serializer.IsElement("SortExpressions"))
                    this.SortExpressions = new SortExpressions(serializer);
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer);
                else if (serializer.IsElement("DataMembers"))
                    this.DataMembers = new DataMembers(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the group of a dynamic member.
        /// </summary>
        public Group Group { get; set; }

        /// <summary>
        /// Gets or sets the sort of the group instances.
        /// </summary>
        public SortExpressions SortExpressions { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the member.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the child members.
        /// </summary>
        public DataMembers DataMembers { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataMember");
            if (this.Group != null)
                this.Group.WriteElement(serializer);
            if (this.SortExpressions != null && this.SortExpressions.Count > 0)
                this.SortExpressions.WriteElement(serializer);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (this.DataMembers != null && this.DataMembers.Count > 0)
                this.DataMembers.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
