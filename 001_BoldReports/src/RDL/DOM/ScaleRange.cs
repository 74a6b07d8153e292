/*
 * Describes a coloured band along a gauge scale between a StartValue and an EndValue, with start
 * and end widths, placement, gradient, colours, a tooltip and an optional action. The reading
 * constructor checks each node for a Name attribute and then for known child elements, until the
 * closing ScaleRange tag. WriteElement writes Name as an attribute, followed by the child
 * elements, and omits most unset values. The reader and writer here set and write members
 * directly, independent of the XmlAttribute, XmlIgnore and DefaultValue markers.
 */
namespace BoldReports.RDL.DOM
{
    using System.Text;
    using System.ComponentModel;
    using BoldReports.Base.Utils;
    using System.Xml;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition instance of ScaleRange value.
    /// </summary>
    public class ScaleRange
    {
        #region Properties
        /// <summary>
        /// Gets or sets the instance of Name property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the definition of style property.
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.Style"/></value>
        public Style Style
        {
            // Stays null until a Style child is read; once set, it is written as a nested element.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of Background gradient property.
        /// </summary>
        /// <value>Instance value of <see cref="BackgroundGradientTypes"/></value>
        [DefaultValue(BackgroundGradientTypes.Default)]
        public BackgroundGradientTypes BackgroundGradientType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of DistanceFromScale.
        /// </summary>
        /// <value>Instance value of type float.</value>
        public float DistanceFromScale
        {
            // Starts at zero, which lies inside the written range, so DistanceFromScale appears in
            // the output even when never read.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of StartValue value.
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.StartValue"/></value>
        public StartValue StartValue
        {
            // Parsed from a StartValue child by that class's own constructor; it stays null when
            // that child is absent.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of EndValue.
        /// </summary>
        /// <value>Instance value of type EndValue.</value>
        public EndValue EndValue
        {
            // Parsed from an EndValue child in the same way as StartValue; it stays null when that
            // child is absent.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of StartWidth property.
        /// </summary>
        /// <value>Instacne value of type string.</value>
        public string StartWidth
        {
            // StartWidth and EndWidth have no default and are written on every call.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of EndWidth property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string EndWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of InRangeBarPointerColor property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        [XmlIgnore]
        public string InRangeBarPointerColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of InRangeLabelColor property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        [XmlIgnore]
        public string InRangeLabelColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of InRangeTickMarksColor property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        [XmlIgnore]
        public string InRangeTickMarksColor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of Placement property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string Placement
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of ToolTip property.
        /// </summary>
        /// <value>Instance value of type string.</value>
        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of ActionInfo value.
        /// </summary>
        /// <value>Instance value of <see cref="BoldReports.RDL.DOM.ActionInfo"/></value>
        public ActionInfo ActionInfo
        {
            // Stays null unless an ActionInfo child is read; while null, no action element is
            // written.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the instance of Hidden property.
        /// </summary>
        /// <value>Instance value of type bool.</value>
        public bool Hidden
        {
            // Stored as a bool and written only when true.
            get;
            set;
        }
        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleRange"/> class.
        /// </summary>
        public ScaleRange()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleRange"/> class.
        /// </summary>
        /// <param name="serializer">Instance of ReportSerializer</param>
        public ScaleRange(ReportSerializer serializer)
        {
            // Reads nodes until the closing ScaleRange tag, advancing once per pass at the bottom
            // of the loop.
            while (!serializer.IsEndElement("ScaleRange"))
            {
                if (!serializer.CanIgnore())
                {
                    // The Name attribute is checked before any element name, so a node that
                    // carries a Name attribute is read only for that attribute in this pass. The
                    // remaining branches match children in any order, and nested types parse their
                    // own subtrees.
                    if (serializer.HasAttribute("Name"))
                        Name = serializer.GetAttribute("Name");
                    else if (serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if (serializer.IsValueElement("BackgroundGradientType"))
                        this.BackgroundGradientType = ReportEnumConverter.GetBackgroundGradientTypes(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("DistanceFromScale"))
                        DistanceFromScale = Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("StartValue"))
                        StartValue = new StartValue(serializer);
                    else if (serializer.IsElement("EndValue"))
                        EndValue = new EndValue(serializer);
                    else if (serializer.IsValueElement("StartWidth"))
                        StartWidth = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("EndWidth"))
                        EndWidth = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("InRangeBarPointerColor"))
                        InRangeBarPointerColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("InRangeLabelColor"))
                        InRangeLabelColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("InRangeTickMarksColor"))
                        InRangeTickMarksColor = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Placement"))
                        Placement = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ActionInfo"))
                        ActionInfo = new ActionInfo(serializer);
                    else if (serializer.IsValueElement("ToolTip"))
                        ToolTip = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Hidden"))
                        Hidden = Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                }
                // Advances after every node, whether or not it was matched.
                serializer.Read();
            }
        }
        #endregion //Construction

        #region Implementation
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ScaleRange");
            // Name goes out as an attribute, so it has to be written before any child element of
            // ScaleRange.
            serializer.WriteAttributeString("Name", this.Name);
            // StartWidth, EndWidth and Placement are written unconditionally, in this order.
            serializer.WriteElementString("StartWidth", StartWidth);
            serializer.WriteElementString("EndWidth", EndWidth);
            serializer.WriteElementString("Placement", Base.Utils.ReportUtil.GetString(Placement));

            if (Style != null)
                Style.WriteElement(serializer);

            // Only distances from -100 to 100 inclusive are written. For example, 150 is dropped,
            // while the default of zero is kept.
            if (DistanceFromScale >= -100 && DistanceFromScale <= 100)
                serializer.WriteElementString("DistanceFromScale", Base.Utils.ReportUtil.GetString(DistanceFromScale));

            // The Default gradient is expressed by omitting the element.
            if (BackgroundGradientType != BackgroundGradientTypes.Default)
                serializer.WriteElementString("BackgroundGradientType", Base.Utils.ReportUtil.GetString(BackgroundGradientType));

            // The start and end values are written as nested elements, each only when present.
            if (StartValue != null)
                StartValue.WriteElement(serializer);

            if (EndValue != null)
                EndValue.WriteElement(serializer);

            // Each in-range colour is written only when it holds text.
            if (!string.IsNullOrEmpty(InRangeBarPointerColor))
                serializer.WriteElementString("InRangeBarPointerColor", InRangeBarPointerColor);

            if (!string.IsNullOrEmpty(InRangeLabelColor))
                serializer.WriteElementString("InRangeLabelColor", InRangeLabelColor);

            if (!string.IsNullOrEmpty(InRangeTickMarksColor))
                serializer.WriteElementString("InRangeTickMarksColor", InRangeTickMarksColor);

            // The action is written as a nested element only when present.
            if (ActionInfo != null)
                ActionInfo.WriteElement(serializer);

            if (!string.IsNullOrEmpty(ToolTip))
                serializer.WriteElementString("ToolTip", ToolTip);

            // Hidden appears only when true.
            if (Hidden)
                serializer.WriteElementString("Hidden", Base.Utils.ReportUtil.GetString(Hidden));

            // Closes the ScaleRange element.
            serializer.WriteEndElement();
        }
        #endregion
    }
}
