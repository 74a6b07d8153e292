/*
 * Each type has a constructor that takes a ReportSerializer, moves the reader forward to the
 * matching end tag and picks out child elements by name, and an internal WriteElement that writes
 * the same element back. Collection types pass the shared serializer to each item's constructor
 * and WriteElement, so a whole subtree is read or written in one nested pass with no reader
 * position kept between calls. Most optional values are written only when they differ from the
 * default the reader starts with, so an absent element reads back as that default. The Clone
 * methods build new instances field by field.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Report definition files (.rdl) use XML Schema Definition Language (XSD) to define the schema of a Report. 
    /// The TablixRows element is a list of TablixRow, and represents the collection of rows in a Tablix.
    /// </summary>
    public class TablixRows : List<TablixRow>
    {
        /// <summary>
        /// Instantiate the instance of the TablixRows class
        /// </summary>
        public TablixRows()
            : base()
        {
        }
        /// <summary>
        /// Instantiate the instance of the TablixRows class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public TablixRows(ReportSerializer serializer)
            : this()
        {
            // Reads up to the closing TablixRows tag. Each TablixRow start tag hands the same
            // serializer to the TablixRow constructor, which reads that row through to its own end
            // tag before this loop continues, so rows are added in document order.
            while (!serializer.IsEndElement(RDLConstants.TablixRows))
            {
                serializer.Read();
                // Nodes that CanIgnore accepts are skipped before any name test, and any other
                // node not named TablixRow falls through and is dropped.
                if (serializer.CanIgnore())
                    continue;
                if (serializer.IsElement(RDLConstants.TablixRow))
                    this.Add(new TablixRow(serializer));
            }
        }
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.TablixRows);

            // Each row writes its own complete element, so list order becomes XML order. The
            // wrapper is written even for an empty list, which gives an empty TablixRows element.
            foreach (TablixRow row in this)
            {
                row.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// The TablixRow element represents a single row in a Tablix element, and defines the contents of that row.
    /// If a single TablixRow has fewer rows than its peers, then that TablixRow is padded with empty cells.
    /// </summary>
    public class TablixRow
    {
        /// <summary>
        /// Instantiate the instance of the TablixRow class
        /// </summary>
        public TablixRow()
        {

        }
        /// <summary>
        /// Instantiate the instance of the TablixRow class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public TablixRow(ReportSerializer serializer)
            : this()
        {
            // Starts with an empty collection, so a row with no TablixCells element still has a
            // non-null, empty TablixCells; a TablixCells element in the XML replaces it.
            this.TablixCells = new TablixCells();
            while (!serializer.IsEndElement(RDLConstants.TablixRow))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // Height text is parsed by the Size constructor. A repeated Height or TablixCells
                // element overwrites the earlier one.
                if (serializer.IsValueElement(RDLConstants.Height))
                    this.Height = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement(RDLConstants.TablixCells))
                    this.TablixCells = new TablixCells(serializer);
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.TablixRow);

            // A null Height writes no Height element; otherwise ReportUtil.GetSizeString turns the
            // size back into text.
            if (this.Height != null)
                serializer.WriteElementString(RDLConstants.Height, ReportUtil.GetSizeString(this.Height));
            // A null or empty cell collection writes nothing, so a row read without cells is
            // written back without a TablixCells element.
            if (this.TablixCells != null && this.TablixCells.Count() > 0)
                this.TablixCells.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the height of the TablixRow (difference in Y position between the top and bottom of the row).
        /// </summary>
        public Size Height { get; set; }

        /// <summary>
        /// Gets or sets a collection of TablixCell for a single row in a Tablix.
        /// </summary>
        public TablixCells TablixCells { get; set; }

        /// <summary>
        /// Return the clone of the TablixRow instance
        /// </summary>
        public object Clone()
        {
            // Builds a separate row. Height is copied through its own Clone, and the cells go into
            // a new TablixCells filled from TablixCells.Clone, so adding or removing cells on the
            // copy leaves the source list unchanged. Height and TablixCells are both dereferenced
            // without a check, so both must be non-null here.
            TablixRow o = new TablixRow();
            o.Height = (Size)this.Height.Clone();
            o.TablixCells = new TablixCells();
            o.TablixCells.AddRange(this.TablixCells.Clone());
            return o;
        }
    }

    /// <summary>
    /// The TextRuns element is a list of TextRun. It represents a grouping of text elements in a Textbox.
    /// </summary>
    public class TextRuns : List<TextRun>
    {
        /// <summary>
        /// Instantiate the instance of the TextRuns class
        /// </summary>
        public TextRuns()
            : base()
        {
        }
        /// <summary>
        /// Instantiate the instance of the TextRuns class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public TextRuns(ReportSerializer serializer)
            : this()
        {
            // Uses the same read loop as the other collections: nodes are read up to the closing
            // TextRuns tag, and each TextRun node is passed to the TextRun constructor, which
            // reads through to its own end tag.
            while (!serializer.IsEndElement(RDLConstants.TextRuns))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement(RDLConstants.TextRun))
                    this.Add(new TextRun(serializer));
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.TextRuns);
            // Text runs are written back in list order, which is the order they have in the
            // textbox.
            foreach (TextRun textRun in this)
            {
                textRun.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// The TextRun element represents a grouping of text elements in a Textbox.
    /// </summary>
    public class TextRun
    {
        /// <summary>
        /// Instantiate the instance of the TextRun class
        /// </summary>
        public TextRun()
        {

        }

        /// <summary>
        /// Instantiate the instance of the TextRun class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public TextRun(ReportSerializer serializer)
            : this()
        {
            // Children are matched by name, so they may come in any order, and a repeated child
            // overwrites the earlier value.
            while (!serializer.IsEndElement(RDLConstants.TextRun))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // InternalLabel is read here, but WriteElement never writes it and the property is
                // marked XmlIgnore, so it lives only on the in-memory object.
                if (serializer.IsValueElement(RDLConstants.InternalLabel))
                    this.InternalLabel = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.Label))
                    this.Label = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.Value))
                    this.Value = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.ToolTip))
                    this.ToolTip = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.MarkupType))
                    this.MarkupType = ReportEnumConverter.GetMarkupType(serializer.ReadValueElementValue());
                else if (serializer.IsElement(RDLConstants.Style))
                    Style = new Style(serializer);
                else if (serializer.IsElement(RDLConstants.ActionInfo))
                    this.ActionInfo = new ActionInfo(serializer);
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.TextRun);
            // Value is written first and without any check, unlike the optional children written
            // after it.
            serializer.WriteElementString(RDLConstants.Value, this.Value);
            if (Style != null)
                Style.WriteElement(serializer);
            // Null and empty labels and tooltips are both left out, so an empty string that was
            // read in does not come back as an empty element.
            if (!string.IsNullOrEmpty(this.Label))
                serializer.WriteElementString(RDLConstants.Label, this.Label);
            if (!string.IsNullOrEmpty(this.ToolTip))
                serializer.WriteElementString(RDLConstants.ToolTip, this.ToolTip);
            // MarkupType is written only when it is not None, the same default the reader starts
            // with. A text run without markup therefore writes no MarkupType element and still
            // reads back as None.
            if (this.MarkupType != MarkupType.None)
                serializer.WriteElementString(RDLConstants.MarkupType, ReportUtil.GetString(this.MarkupType));
            if (this.ActionInfo != null)
                this.ActionInfo.WriteElement(serializer);
            
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the Internal Label for the text run
        /// </summary>
        [XmlIgnore]
        public string InternalLabel { get; set; }

        /// <summary>
        /// Gets or sets the Label value represents the way to identify individual runs in a report, from a rendering extension, and from custom code.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the text visualized by the current TextRun element
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets style of the current TextBox
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets information about a hyperlink 
        /// </summary>
        public ActionInfo ActionInfo { get; set; }

        /// <summary>
        /// Gets or sets the tooltip display for the current TextBox
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Defaults to None. ShouldSerializeMarkupType, ResetMarkupType and WriteElement all treat
        /// None as the unset value.
        /// </summary>
        private MarkupType markupType = MarkupType.None;
        /// <summary>
        /// Gets or sets the type of the current TextBox markup
        /// </summary>
        public MarkupType MarkupType
        {
            get { return markupType; }
            set { markupType = value; }
        }
        /// <summary>
        /// Returns true if MarkupType should be serialize
        /// </summary>
        /// <returns>bool</returns>
        public bool ShouldSerializeMarkupType()
        {
            // Follows the ShouldSerialize/Reset naming pattern that XmlSerializer and designers
            // look for, so XML serialization leaves MarkupType out while it is None.
            return markupType != MarkupType.None;
        }
        /// <summary>
        /// Reset the markupType value
        /// </summary>
        public void ResetMarkupType()
        {
            // Restores the same None default that the field initializer sets.
            markupType = MarkupType.None;
        }
    }

    /// <summary>
    /// The ToggleImage element defines a white space (hidden) image, and is used to toggle its adjacent data between 'hide' and 'show'.
    /// </summary>
    public class ToggleImage
    {
        /// <summary>
        /// Instantiate the instance of the ToggleImage class
        /// </summary>
        public ToggleImage()
        {

        }
        /// <summary>
        /// Instantiate the instance of the ToggleImage class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public ToggleImage(ReportSerializer serializer)
            : this()
        {
            while (!serializer.IsEndElement(RDLConstants.ToggleImage))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // InitialState is the only child recognised inside the element; any other child is
                // read past and dropped.
                if (serializer.IsValueElement(RDLConstants.InitialState))
                    this.InitialState = serializer.ReadValueElementValue();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.ToggleImage);
            // InitialState is kept as text, not a bool. A null or empty value still writes an
            // empty ToggleImage element.
            if (!string.IsNullOrEmpty(this.InitialState))
                serializer.WriteElementString(RDLConstants.InitialState, this.InitialState);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets a Boolean value indicating whether the initial state
        /// of the item is hidden
        /// </summary>
        public string InitialState { get; set; }
    }

    /// <summary>
    /// The UserSort defines a sortable column/row header.
    /// </summary>
    public class UserSort
    {
        /// <summary>
        /// Instantiate the instance of the UserSort class
        /// </summary>
        public UserSort()
        {

        }
        /// <summary>
        /// Instantiate the instance of the UserSort class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public UserSort(ReportSerializer serializer)
            : this()
        {
            while (!serializer.IsEndElement(RDLConstants.UserSort))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // Each of the four children is matched by name. SortDirection text goes through
                // ReportEnumConverter.GetSortDirection, and when that element is missing the
                // Ascending default from the field initializer stays.
                if (serializer.IsValueElement(RDLConstants.SortExpression))
                    this.SortExpression = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.SortExpressionScope))
                    this.SortExpressionScope = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.SortTarget))
                    this.SortTarget = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement(RDLConstants.SortDirection))
                    this.SortDirection = ReportEnumConverter.GetSortDirection(serializer.ReadValueElementValue());
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.UserSort);
            // Every child is optional on output: empty strings are left out, and SortDirection is
            // written only when it is not Ascending. For example, a sort with only SortExpression
            // set and direction Descending writes SortExpression and SortDirection; reading that
            // back restores both, while scope and target stay null.
            if (!string.IsNullOrEmpty(this.SortExpression))
                serializer.WriteElementString(RDLConstants.SortExpression, this.SortExpression);
            if (!string.IsNullOrEmpty(this.SortExpressionScope))
                serializer.WriteElementString(RDLConstants.SortExpressionScope, this.SortExpressionScope);
            if (!string.IsNullOrEmpty(this.SortTarget))
                serializer.WriteElementString(RDLConstants.SortTarget, this.SortTarget);
            if (this.SortDirection != SortDirection.Ascending)
                serializer.WriteElementString(RDLConstants.SortDirection, ReportUtil.GetString(this.SortDirection));
            serializer.WriteEndElement();
        }
        /// <summary>
        /// Gets or sets the sort expression to be used in the data region.
        /// </summary>
        public string SortExpression { get; set; }

        /// <summary>
        /// Gets or sets the scope of the variables used in the SortExpression
        /// for this sort element
        /// </summary>
        public string SortExpressionScope { get; set; }

        /// <summary>
        /// Gets or sets the target path for the sort expression
        /// </summary>
        public string SortTarget { get; set; }

        /// <summary>
        /// Ascending is the default shared by this initializer, ResetSortDirection,
        /// ShouldSerializeSortDirection and WriteElement. Changing it in only one place would make
        /// written XML read back with a different direction.
        /// </summary>
        private SortDirection sortDirection = SortDirection.Ascending;
        /// <summary>
        /// Gets or sets the sorting direction of the report item.
        /// </summary>
        public SortDirection SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; }

        }
        /// <summary>
        /// Returns true if sortDirection should be serialize
        /// </summary>
        /// <returns>bool</returns>
        public bool ShouldSerializeSortDirection()
        {
            // False while the direction is Ascending, so XML serialization leaves the default
            // value out.
            return this.sortDirection != SortDirection.Ascending;
        }
        /// <summary>
        /// Reset the sortDirection value
        /// </summary>
        public void ResetSortDirection()
        {
            this.sortDirection = SortDirection.Ascending;
        }
    }

    /// <summary>
    /// The Variables is a list of Variable. It represents a collection of variables that are evaluated after the expression element and before the code element. 
    /// This allows the evaluation of variables such as Sql that should be set before the expression is executed.
    /// </summary>
    public class Variables : List<Variable>
    {
        /// <summary>
        /// Instantiate the instance of the Variables class
        /// </summary>
        public Variables()
            : base()
        {
        }
        /// <summary>
        /// Instantiate the instance of the Variables class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public Variables(ReportSerializer serializer)
            : this()
        {
            // Collects Variable elements in document order. Each Variable constructor starts on
            // its own start tag, which is where it reads its Name attribute.
            while (!serializer.IsEndElement(RDLConstants.Variables))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement(RDLConstants.Variable))
                    this.Add(new Variable(serializer));
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.Variables);

            // The wrapper is written even when the list is empty.
            foreach (Variable variable in this)
            {
                variable.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// The Variable element represents a scoped variable within a report or subreport.
    /// </summary>
    public class Variable
    {
        /// <summary>
        /// Instantiate the instance of the Variable class
        /// </summary>
        public Variable()
        {
        }
        /// <summary>
        /// Instantiate the instance of the Variable class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public Variable(ReportSerializer serializer)
            : this()
        {
            // Unlike the other readers, this loop looks at the current node before calling Read.
            // Variables calls the constructor while positioned on the Variable start tag, so the
            // first pass reads the Name attribute from that tag, and children are handled on later
            // passes.
            while (!serializer.IsEndElement(RDLConstants.Variable))
            {

                if (!serializer.CanIgnore())
                {
                    // The attribute test comes first in the chain, so any node that has a Name
                    // attribute is taken for the name and is not tested as Value or Writable.
                    if (serializer.HasAttribute(RDLConstants.Name))
                        this.Name = serializer.GetAttribute(RDLConstants.Name);
                    else if (serializer.IsValueElement(RDLConstants.Value))
                        this.Value = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement(RDLConstants.Writable))
                        this.Writable = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                }
                serializer.Read();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.Variable);

            // Name is written as an attribute of the Variable element without a null check. Value
            // is written only when not null, and Writable only when true, which matches the false
            // it reads back as when absent.
            serializer.WriteAttributeString(RDLConstants.Name, this.Name);
            if (this.Value != null)
                serializer.WriteElementString(RDLConstants.Value, this.Value);
            if (this.Writable)
                serializer.WriteElementString(RDLConstants.Writable, ReportUtil.GetString(this.Writable));
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the name of the current Variable element
        /// </summary>
        [XmlAttribute(RDLConstants.Name)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the function used to calculate a variable
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets a Boolean value indicate whether the variable
        /// is changed or not
        /// </summary>
        public bool Writable { get; set; }

        /// <summary>
        /// Return the clone of the Variable instance
        /// </summary>
        public object Clone()
        {
            // All three fields are strings or a bool, so plain assignment gives a copy whose later
            // changes do not reach the source.
            Variable o = new Variable();
            o.Name = this.Name;
            o.Value = this.Value;
            o.Writable = this.Writable;
            return o;
        }
    }

    /// <summary>
    /// The Visibility element of a report item consists of a static Boolean value or expression indicating whether to allow the item to be visible or invisible:
    /// Report items that are invisible are not displayed. Tables, matrices, images, rectangles, and subreports can be made visible when the user clicks a toggle on a parent report item.
    /// </summary>
    public class Visibility
    {
        /// <summary>
        /// Instantiate the instance of the Visibility class
        /// </summary>
        public Visibility()
        {

        }
        /// <summary>
        /// Instantiate the instance of the Visibility class and load the RDL element
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public Visibility(ReportSerializer serializer)
            : this()
        {
            while (!serializer.IsEndElement(RDLConstants.Visibility))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                // Hidden is passed through ReportUtil.GetBoolString as it is read, and ToggleItem
                // is stored as given. An absent Hidden keeps the "false" default from the field.
                if (serializer.IsValueElement(RDLConstants.Hidden))
                    this.Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement(RDLConstants.ToggleItem))
                    this.ToggleItem = serializer.ReadValueElementValue();
            }
        }

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement(RDLConstants.Visibility);
            // The Hidden getter turns null into "false", so this check skips only an empty string.
            // A default object therefore still writes a Hidden element, while
            // ShouldSerializeHidden leaves it out.
            if (!string.IsNullOrEmpty(this.Hidden))
                serializer.WriteElementString(RDLConstants.Hidden, ReportUtil.GetBoolString(this.Hidden));
            if (!string.IsNullOrEmpty(this.ToggleItem))
                serializer.WriteElementString(RDLConstants.ToggleItem, ToggleItem);
            serializer.WriteEndElement();
        }
        /// <summary>
        /// Stored as text so that an expression can be kept as well as the literals true and false.
        /// The default is "false".
        /// </summary>
        private string hidden = "false";
        /// <summary>
        /// Gets or sets a Boolean value indicating whether to allows the item to be visible or invisible.
        /// </summary>
        public string Hidden
        {
            get
            {
                // Only the two literals are normalised: null reads as "false", "TRUE" or "True"
                // reads as "true", and any other text, such as an expression, is returned
                // unchanged. The comparison ignores case under the current culture, and ToLower
                // uses the current culture too.
                return (hidden == null)
                    ? "false" : (hidden.Equals("true", StringComparison.CurrentCultureIgnoreCase) || hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase) ? hidden.ToLower() : hidden);
            }
            set { hidden = value; }
        }

        /// <summary>
        /// Gets or sets the name of the report item that the client should update 
        /// when the user clicks the dynamic visibility toggle or +/-.  
        /// </summary>
        public string ToggleItem { get; set; }

        /// <summary>
        /// Clone	object
        /// </summary>
        public object Clone()
        {
            Visibility o = new Visibility();
            // Copies through the getter, so a null hidden becomes "false" and a literal such as
            // "FALSE" becomes "false" in the copy.
            o.Hidden = this.Hidden;
            o.ToggleItem = this.ToggleItem;
            return o;
        }

        /// <summary>
        /// Returns true if hidden should be serialize
        /// </summary>
        /// <returns>bool</returns>
        public bool ShouldSerializeHidden()
        {
            // True for any non-null value other than false in any casing, expressions included, so
            // XML serialization writes Hidden only when it is not the default.
            return this.hidden != null && !this.hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase);
        }
        /// <summary>
        /// Reset the hidden value
        /// </summary>
        public void ResetHidden()
        {
            // Goes back to the same "false" default as the field initializer.
            this.hidden = "false";
        }
    }

}
