/*
 * A group of a tablix, chart, gauge, map or custom data hierarchy member: its name, the
 * expressions rows are grouped by, page breaks, filters, the recursive parent, document map
 * label, group variables and data rendering settings. The reading constructor starts on the
 * Group start tag, which carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines how the rows of a dataset are grouped.
    /// </summary>
    public class Group
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Group class.
        /// </summary>
        public Group()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Group class from the Group element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public Group(ReportSerializer serializer)
        {
            // A detail group is often written <Group Name="Details" />: the loop ends on it at once.
            if (serializer.HasAttribute("Name"))
                this.Name = serializer.GetAttribute("Name");
            while (!serializer.IsEndElement("Group"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsElement("GroupExpressions"))
                        this.GroupExpressions = new GroupExpressions(serializer);
                    else if (serializer.IsElement("PageBreak"))
                        this.PageBreak = new PageBreak(serializer);
                    else if (serializer.IsElement("Filters"))
                        this.Filters = new Filters(serializer);
                    else if (serializer.IsValueElement("Parent"))
                        this.Parent = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("DocumentMapLabel"))
                        this.DocumentMapLabel = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("Variables"))
                        this.Variables = new Variables(serializer);
                    else if (serializer.IsValueElement("PageName"))
                        this.PageName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("DomainScope"))
                        this.DomainScope = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("DataElementName"))
                        this.DataElementName = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("DataElementOutput"))
                        this.DataElementOutput = ReportEnumConverter.GetDataElementOutput(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the group.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the expressions the rows are grouped by.
        /// </summary>
        public GroupExpressions GroupExpressions { get; set; }

        /// <summary>
        /// Gets or sets the page break between group instances.
        /// </summary>
        public PageBreak PageBreak { get; set; }

        /// <summary>
        /// Gets or sets the filters applied to the group instances.
        /// </summary>
        public Filters Filters { get; set; }

        /// <summary>
        /// Gets or sets the expression of the parent group instance of a recursive group.
        /// </summary>
        public string Parent { get; set; }

        /// <summary>
        /// Gets or sets the label of a group instance in the document map.
        /// </summary>
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets the variables of the group.
        /// </summary>
        public Variables Variables { get; set; }

        /// <summary>
        /// Gets or sets the name of the page a group instance starts.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets the scope whose group values every instance of the group shows.
        /// </summary>
        public string DomainScope { get; set; }

        /// <summary>
        /// Gets or sets the name of the group in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the group appears in data renderings.
        /// </summary>
        public DataElementOutputs DataElementOutput { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("Group");
            serializer.WriteAttributeString("Name", this.Name);
            if (this.GroupExpressions != null && this.GroupExpressions.Count > 0)
                this.GroupExpressions.WriteElement(serializer);
            if (this.PageBreak != null && this.PageBreak.BreakLocation != BreakLocation.None)
                this.PageBreak.WriteElement(serializer);
            if (this.Filters != null && this.Filters.Count > 0)
                this.Filters.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Parent))
                serializer.WriteElementString("Parent", this.Parent);
            if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                serializer.WriteElementString("DocumentMapLabel", this.DocumentMapLabel);
            if (this.Variables != null && this.Variables.Count > 0)
                this.Variables.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.PageName))
                serializer.WriteElementString("PageName", this.PageName);
            if (!string.IsNullOrEmpty(this.DomainScope))
                serializer.WriteElementString("DomainScope", this.DomainScope);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this group whose expressions, filters and variables are copies too.
        /// </summary>
        public object Clone()
        {
            Group group = (Group)this.MemberwiseClone();
            if (this.GroupExpressions != null)
            {
                group.GroupExpressions = new GroupExpressions();
                group.GroupExpressions.AddRange(this.GroupExpressions.Clone());
            }
            group.PageBreak = this.PageBreak != null ? (PageBreak)this.PageBreak.Clone() : null;
            if (this.Filters != null)
            {
                group.Filters = new Filters();
                group.Filters.AddRange(this.Filters.Clone());
            }
            if (this.Variables != null)
            {
                group.Variables = new Variables();
                group.Variables.AddRange(this.Variables.Clone());
            }
            return group;
        }

        #endregion
    }
}
