/*
 * Models a gauge state indicator and a list of them, reading from and writing to StateIndicator
 * elements. The reader walks the children until the StateIndicator end tag, builds the nested
 * value, image, state and style objects from their own elements, and passes anything else to
 * GaugePanelItem's UpdateBaseProperty. The writer emits the base children first, then always
 * writes Angle, ScaleFactor and the designer-prefixed IconsSet. The remaining children are written
 * only when they are not null or default. StateIndicators wraps these in a list and reads them one
 * element at a time.
 */
using BoldReports.Base.Utils;
using System.Collections.Generic;
using System.Text;

namespace BoldReports.RDL.DOM
{
    #region StateIndicator
/// <summary>
    /// Defines the properties of StateIndicator.
    /// </summary>
    public class StateIndicator : GaugePanelItem
    {
        /// <summary>
        /// Sets or gets indicator style for StateIndicator.
        /// </summary>
        public string IndicatorStyle { get; set; }
        /// <summary>
        /// Both fields default to zero and are always written, so a new indicator writes Angle and
        /// ScaleFactor as 0.
        /// </summary>
        int scaleFactor;
        int angle;
        /// <summary>
        /// Sets or gets Angle for StateIndicator.
        /// </summary>
        public int Angle
        {
            get
            {
                return this.angle;
            }
            set
            {
                this.angle = value;
            }
        }
        /// <summary>
        /// Sets or gets scale factor for StateIndicator.
        /// </summary>
        public int ScaleFactor
        {
            get
            {
                return this.scaleFactor;
            }
            set
            {
                this.scaleFactor = value;
            }
        }
        string transformationScope;
        /// <summary>
        /// Sets or gets transformation scope for StateIndicator.
        /// </summary>
        public string TransformationScope { get { return this.transformationScope; }set { this.transformationScope = value; } }

        TransformationType transformationType;
        /// <summary>
        /// Sets or gets transformation type for StateIndicator.
        /// </summary>
        public TransformationType TransformationType { get { return this.transformationType; } set { this.transformationType = value; } }

        /// <summary>
        /// Sets or gets maximum value for StateIndicator.
        /// </summary>
        public MaximumValue MaximumValue { get; set; }
        /// <summary>
        /// Sets or gets minimum value for StateIndicator.
        /// </summary>
        public MinimumValue MinimumValue { get; set; }
        /// <summary>
        /// Sets or gets gauge input value for StateIndicator.
        /// </summary>
        public GaugeInputValue GaugeInputValue { get; set; }
        /// <summary>
        /// Sets or gets indicator image for StateIndicator.
        /// </summary>
        public IndicatorImage IndicatorImage { get; set; }

        /// <summary>
        /// Written with the rd prefix in the designer namespace; the XmlElement attribute gives the
        /// property that same namespace for XML serialization.
        /// </summary>
        StateIndicatorIconsSet iconsSet;
        /// <summary>
        /// Sets or gets icons set for StateIndicator.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Namespace = "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner")]
        public StateIndicatorIconsSet IconsSet { get { return this.iconsSet; } set { this.iconsSet = value; } }

        /// <summary>
        /// Null until an IndicatorStates element is read. The writer treats null and empty alike
        /// and writes nothing for either.
        /// </summary>
        List<IndicatorState> indicatorStates;
        /// <summary>
        /// Sets or gets indicator states for StateIndicator.
        /// </summary>
        public List<IndicatorState> IndicatorStates { get { return indicatorStates; } set { indicatorStates = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="StateIndicator"/> class.
        /// </summary>
        public StateIndicator() { }

        Style style;
        /// <summary>
        /// Sets or gets style for StateIndicator.
        /// </summary>
        public Style Style { get { return this.style; } set { this.style = value; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="StateIndicator"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public StateIndicator(ReportSerializer serializer):base()
        {
            // Each pass handles the node under the cursor. Nested objects consume their own
            // element and leave the cursor on its end tag for the Read at the bottom.
            while (!serializer.IsEndElement("StateIndicator"))   //StateIndicator End
            {
                if (!serializer.CanIgnore())
                {
                    // Children are matched by name only, so their order in the document does not
                    // matter. Angle and ScaleFactor are parsed with ReportUtil.GetInt.
                    if (serializer.IsValueElement("IndicatorStyle"))
                        this.IndicatorStyle = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Angle"))
                        this.Angle = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("ScaleFactor"))
                        ScaleFactor = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("TransformationScope"))
                        this.TransformationScope = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("TransformationType"))
                        this.TransformationType = ReportEnumConverter.GetTransformationType(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("MaximumValue"))
                        this.MaximumValue = new MaximumValue(serializer);
                    else if (serializer.IsElement("MinimumValue"))
                        this.MinimumValue = new MinimumValue(serializer);
                    else if (serializer.IsElement("GaugeInputValue"))
                        this.GaugeInputValue = new GaugeInputValue(serializer);
                    else if (serializer.IsElement("IndicatorImage"))
                        this.IndicatorImage = new IndicatorImage(serializer);
                    else if (serializer.IsValueElement("rd:IconsSet"))
                        this.IconsSet = ReportEnumConverter.GetStateIndicatorIconsSet(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("IndicatorStates"))
                    {
                        // A new list replaces any earlier one, so a second IndicatorStates element
                        // overrides the first rather than adding to it.
                        this.IndicatorStates = new List<IndicatorState>();

                        // The inner loop reads before it tests, so it first moves off the
                        // IndicatorStates start tag and stops on the matching end tag, which the
                        // outer Read then steps past. Consuming the children here keeps
                        // IndicatorState elements from reaching UpdateBaseProperty.
                        while (!serializer.IsEndElement("IndicatorStates"))
                        {
                            serializer.Read();

                            // Each IndicatorState constructor takes its element from the cursor.
                            // Nodes that CanIgnore accepts, and any other element, are skipped.
                            if (!serializer.CanIgnore() && serializer.IsElement("IndicatorState"))
                                this.IndicatorStates.Add(new IndicatorState(serializer));
                        }
                    }
                    else if (serializer.IsElement("Style"))
                        this.Style = new Style(serializer);
                    else
                        UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        /// <summary>
        /// Write the StateIndicator element to report.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("StateIndicator");

            // Base children come first, and the steps below fix the order of the remaining
            // children in the written element.
            WriteBaseElement(serializer);

            // Angle, ScaleFactor and IconsSet have no default check and are written every time,
            // including when the value is 0.
            serializer.WriteElementString("Angle", ReportUtil.GetString(this.Angle));
            serializer.WriteElementString("ScaleFactor", ReportUtil.GetString(this.ScaleFactor));
            // IconsSet is written with the rd prefix in the designer namespace, matching the
            // rd:IconsSet name the reader looks for.
            serializer.WriteElementString("rd", "IconsSet", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner", ReportUtil.GetString(IconsSet));
            // Only null is left out here, so an empty IndicatorStyle or TransformationScope still
            // writes an empty element, unlike the IsNullOrEmpty checks used elsewhere.
            if (this.IndicatorStyle != null)
                serializer.WriteElementString("IndicatorStyle", IndicatorStyle);
           
            if (this.TransformationScope != null)
                serializer.WriteElementString("TransformationScope", TransformationScope);
            
            // Percentage is the default transformation and is left out, as
            // ShouldSerializeTransformationType also reports.
            if (this.TransformationType != TransformationType.Percentage)
                serializer.WriteElementString("TransformationType", ReportUtil.GetString(TransformationType));

            if (this.MaximumValue != null)
                this.MaximumValue.WriteElement(serializer);

            if (this.MinimumValue != null)
                this.MinimumValue.WriteElement(serializer);

            // The GaugeInputValue wrapper is opened here, and only that object's base children are
            // written inside it.
            if (this.GaugeInputValue != null)
            {
                serializer.WriteStartElement("GaugeInputValue");
                GaugeInputValue.WriteBaseElement(serializer);
                serializer.WriteEndElement();
            }

            if (this.IndicatorImage != null)
                this.IndicatorImage.WriteElement(serializer);

            // A null or empty state list writes no IndicatorStates element at all.
            if (this.IndicatorStates != null && this.IndicatorStates.Count > 0)
            {
                serializer.WriteStartElement("IndicatorStates");

                foreach (IndicatorState state in this.IndicatorStates)
                    state.WriteElement(serializer);

                serializer.WriteEndElement();//IndicatorStates
            }
            if (this.Style != null)
                this.Style.WriteElement(serializer);

            serializer.WriteEndElement();//StateIndicator
        }

        /// <summary>
        /// Follows the ComponentModel ShouldSerialize pattern and agrees with the writer's default
        /// of Percentage.
        /// </summary>
        public bool ShouldSerializeTransformationType()
        {
            return TransformationType != TransformationType.Percentage;
        }
        /// <summary>
        /// Resets the TransformationType property to the default value.
        /// </summary>
        public void ResetTransformationType()
        {
            TransformationType = TransformationType.Percentage;
        }

    }
    #endregion

#region StateIndicators
    /// <summary>
    /// Defines the properties of StateIndicators.
    /// </summary>
    public class StateIndicators : List<StateIndicator>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StateIndicators"/> class.
        /// </summary>
        public StateIndicators() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="StateIndicators"/> class.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        public StateIndicators(ReportSerializer serializer)
        {
            // Reads before testing, so the first pass moves off the StateIndicators start tag.
            // Each StateIndicator constructor stops on its own end tag, which the next Read
            // leaves, and the loop ends on the StateIndicators end tag.
            while (!serializer.IsEndElement("StateIndicators"))
            {
                serializer.Read();
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsElement("StateIndicator"))
                        this.Add(new StateIndicator(serializer));
                }
            }
        }

        /// <summary>
        /// Write the StateIndicators element to report rdl.
        /// </summary>
        /// <param name="serializer">The Serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper is written even when the list holds no indicators.
            serializer.WriteStartElement("StateIndicators");

            foreach (StateIndicator stateIndicator in this)
                stateIndicator.WriteElement(serializer);

            serializer.WriteEndElement();//StateIndicators
        }
    }
    #endregion
}
