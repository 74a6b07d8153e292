/*
 * One member of a chart category or series hierarchy: a static member or a group, with its sort,
 * child members, label, custom properties and data rendering settings. Child members are read by
 * ChartMembers, so their end tags never reach this loop.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A member of a chart category or series hierarchy.
    /// </summary>
    public class ChartMember
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartMember class.
        /// </summary>
        public ChartMember()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartMember class from the ChartMember element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ChartMember(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartMember"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Group"))
                    this.Group = new Group(serializer);
                else if (serializer.IsElement("SortExpressions"))
                    this.SortExpressions = new SortExpressions(serializer);
                else if (serializer.IsElement("ChartMembers"))
                    this.ChartMembers = new ChartMembers(serializer);
                else if (serializer.IsValueElement("Label"))
                    this.Label = serializer.ReadValueElementValue();
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer);
                else if (serializer.IsValueElement("DataElementName"))
                    this.DataElementName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataElementOutput"))
                    this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the group of a dynamic member (null for a static member).
        /// </summary>
        public Group Group { get; set; }

        /// <summary>
        /// Gets or sets the sort of the group instances.
        /// </summary>
        public SortExpressions SortExpressions { get; set; }

        /// <summary>
        /// Gets or sets the child members.
        /// </summary>
        public ChartMembers ChartMembers { get; set; }

        /// <summary>
        /// Gets or sets the label of the member.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the member.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the name of the member in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the member appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartMember");
            if (this.Group != null)
                this.Group.WriteElement(serializer);
            if (this.SortExpressions != null && this.SortExpressions.Count > 0)
                this.SortExpressions.WriteElement(serializer);
            if (this.ChartMembers != null && this.ChartMembers.Count > 0)
                this.ChartMembers.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Label))
                serializer.WriteElementString("Label", this.Label);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
            serializer.WriteEndElement();
        }

        #endregion
    }
}
