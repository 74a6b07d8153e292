/*
 * One member of a tablix row or column hierarchy: a static member or a group, with its sort, its
 * header cell, its child members and its visibility and pagination options. The reading
 * constructor reads through the member's own end tag; child members are read by TablixMembers, so
 * their end tags never reach this loop.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// A member of a tablix row or column hierarchy.
    /// </summary>
    public class TablixMember
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TablixMember class.
        /// </summary>
        public TablixMember()
        {
        }

        /// <summary>
        /// Initializes a new instance of the TablixMember class from the TablixMember element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public TablixMember(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("TablixMember"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Group"))
                    this.Group = new Group(serializer);
                else if (serializer.IsElement("SortExpressions"))
                    this.SortExpressions = new SortExpressions(serializer);
                else if (serializer.IsElement("TablixHeader"))
                    this.TablixHeader = new TablixHeader(serializer);
                else if (serializer.IsElement("TablixMembers"))
                    this.TablixMembers = new TablixMembers(serializer);
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer);
                else if (serializer.IsValueElement("FixedData"))
                    this.FixedData = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsElement("Visibility"))
                    this.Visibility = new Visibility(serializer);
                else if (serializer.IsValueElement("HideIfNoRows"))
                    this.HideIfNoRows = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("RepeatOnNewPage"))
                    this.RepeatOnNewPage = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("KeepWithGroup"))
                    this.KeepWithGroup = ReportEnumConverter.GetKeepWithGroup(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("KeepTogether"))
                    this.KeepTogether = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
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
        /// Gets or sets the header cell of the member.
        /// </summary>
        public TablixHeader TablixHeader { get; set; }

        /// <summary>
        /// Gets or sets the child members.
        /// </summary>
        public TablixMembers TablixMembers { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the member.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets whether the member stays in view while scrolling.
        /// </summary>
        public bool FixedData { get; set; }

        /// <summary>
        /// Gets or sets whether the member is shown and which item toggles it.
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets whether a static member is hidden when the tablix has no rows.
        /// </summary>
        public bool HideIfNoRows { get; set; }

        /// <summary>
        /// Gets or sets whether a static member repeats on each page.
        /// </summary>
        public bool RepeatOnNewPage { get; set; }

        /// <summary>
        /// Gets or sets the group a static member is kept on the same page with.
        /// </summary>
        public KeepWithGroup KeepWithGroup { get; set; }

        /// <summary>
        /// Gets or sets whether the member is kept on one page where possible.
        /// </summary>
        public bool KeepTogether { get; set; }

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
            serializer.WriteStartElement("TablixMember");
            if (this.Group != null)
                this.Group.WriteElement(serializer);
            if (this.SortExpressions != null && this.SortExpressions.Count > 0)
                this.SortExpressions.WriteElement(serializer);
            if (this.TablixHeader != null)
                this.TablixHeader.WriteElement(serializer);
            if (this.TablixMembers != null && this.TablixMembers.Count > 0)
                this.TablixMembers.WriteElement(serializer);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (this.FixedData)
                serializer.WriteElementString("FixedData", ReportUtil.GetString(this.FixedData));
            if (this.Visibility != null)
                this.Visibility.WriteElement(serializer);
            if (this.HideIfNoRows)
                serializer.WriteElementString("HideIfNoRows", ReportUtil.GetString(this.HideIfNoRows));
            if (this.RepeatOnNewPage)
                serializer.WriteElementString("RepeatOnNewPage", ReportUtil.GetString(this.RepeatOnNewPage));
            if (this.KeepWithGroup != KeepWithGroup.None)
                serializer.WriteElementString("KeepWithGroup", ReportUtil.GetString(this.KeepWithGroup));
            if (this.KeepTogether)
                serializer.WriteElementString("KeepTogether", ReportUtil.GetString(this.KeepTogether));
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputs.Auto)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this member whose group, sort, header and child members are copies too.
        /// </summary>
        public object Clone()
        {
            TablixMember member = (TablixMember)this.MemberwiseClone();
            member.Group = this.Group != null ? (Group)this.Group.Clone() : null;
            if (this.SortExpressions != null)
            {
                member.SortExpressions = new SortExpressions();
                member.SortExpressions.AddRange(this.SortExpressions.Clone());
            }
            member.TablixHeader = this.TablixHeader != null ? (TablixHeader)this.TablixHeader.Clone() : null;
            if (this.TablixMembers != null)
            {
                member.TablixMembers = new TablixMembers();
                member.TablixMembers.AddRange(this.TablixMembers.Clone());
            }
            member.Visibility = this.Visibility != null ? (Visibility)this.Visibility.Clone() : null;
            return member;
        }

        #endregion
    }
}
