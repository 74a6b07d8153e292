/*
 * Shared base for major and minor tick mark settings: it holds the properties and the read and
 * write logic for each child element, which the subclasses call. Each subclass runs its own loop
 * up to its own end element, passes each node to UpdateBaseProperty, and wraps WriteBaseElement in
 * its own start and end tags. The serializer constructor here does the same matching for a
 * ChartTickMarks element. The numeric settings are floats whose zero default means unset, so
 * WriteBaseElement writes them only when they are positive.
 */
using System;
using System.Linq;
using System.Text;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Specify tick mark options to apply to major and minor tick marks.
    /// </summary>
    public class ChartTickMarks
    {
        /// <summary>
        /// Backing text for Enabled, kept exactly as it was set. The getter normalises the casing
        /// when the value is read.
        /// </summary>
        string _hidden;
        /// <summary>
        /// Backing value for Interval. The setter never stores NaN here.
        /// </summary>
        private float _interval;

        #region Constructor

        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartTickMarks()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartTickMarks(ReportSerializer serializer)
        {
            // Ignorable nodes are skipped with their own Read and a continue. Any other node is
            // matched against one child name and then advanced once at the bottom.
            while (!serializer.IsEndElement("ChartTickMarks"))
            {
                if (serializer.CanIgnore())
                {
                    serializer.Read();
                    continue;
                }
                else if (serializer.IsValueElement("Enabled"))
                {
                    // These branches repeat UpdateBaseProperty one for one, so a child added to
                    // one of them also needs adding to the other.
                    this.Enabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Type"))
                {
                    this.Type = serializer.ReadValueElementValue();
                }
                else if (serializer.IsElement("Style"))
                {
                    this.Style = new Style(serializer);
                }
                else if (serializer.IsValueElement("Length"))
                {
                    // Length, Interval and IntervalOffset are parsed to float through
                    // ReportUtil.GetFloat. The float is what gets written back, so the original
                    // text form of the number is not kept.
                    this.Length = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Interval"))
                {
                    this.Interval = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("IntervalType"))
                {
                    this.IntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("IntervalOffset"))
                {
                    this.IntervalOffset = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("IntervalOffsetType"))
                {
                    this.IntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
                }
                // Advances after every branch, which also steps over unrecognised children one
                // node at a time.
                serializer.Read();
            }

        }

        /// <summary>
        /// Update ChartTickMarks properties from XML node.
        /// </summary>
        /// <param name="serializer">ChartTickMarks serializer.</param>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            // Handles the current node only and makes no Read of its own. The caller's loop
            // advances the cursor, and at most one branch applies per call.
            if (serializer.IsValueElement("Enabled"))
            {
                this.Enabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Type"))
            {
                this.Type = serializer.ReadValueElementValue();
            }
            else if (serializer.IsElement("Style"))
            {
                // Style is a nested element, so its own constructor reads it from the current
                // position.
                this.Style = new Style(serializer);
            }
            else if (serializer.IsValueElement("Length"))
            {
                this.Length = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Interval"))
            {
                this.Interval = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("IntervalType"))
            {
                this.IntervalType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("IntervalOffset"))
            {
                this.IntervalOffset = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("IntervalOffsetType"))
            {
                this.IntervalOffsetType = ReportEnumConverter.GetIntervalType(serializer.ReadValueElementValue());
            }
        }

        /// <summary>
        /// Write ChartTickMarks properties to XML.
        /// </summary>
        /// <param name="serializer">Chart tick marks serializer.</param>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Enabled is written whenever it is not null, including text other than true or false.
            if (this.Enabled != null)
                serializer.WriteElementString("Enabled", ReportUtil.GetBoolString(this.Enabled));
            // A null Type is left out, and so is "None" in any casing under the current culture.
            // For example, "none" is dropped while "Inside" is written.
            if (Type != null && !this.Type.Equals("None", StringComparison.CurrentCultureIgnoreCase))
                serializer.WriteElementString("Type", ReportUtil.GetString(this.Type));
            if (Style != null)
                Style.WriteElement(serializer);
            // Only positive values are written: zero and negative lengths are left out, and a
            // Length that was left out reads back as the float default 0.
            if (Length > 0)
                serializer.WriteElementString("Length", ReportUtil.GetString(Length));
            // For example, Interval 5 is written, while Interval 0, which is also what a NaN input
            // becomes, is not.
            if (Interval > 0)
                serializer.WriteElementString("Interval", ReportUtil.GetString(Interval));
            // Both Auto and Default count as unset here and are not written.
            if (IntervalType != IntervalType.Auto && IntervalType != IntervalType.Default)
                serializer.WriteElementString("IntervalType", ReportUtil.GetString(IntervalType));
            // IntervalOffset follows the positive-only rule, so an offset of 0 or below is not
            // written.
            if (IntervalOffset > 0)
                serializer.WriteElementString("IntervalOffset", ReportUtil.GetString(IntervalOffset));
            if (IntervalOffsetType != IntervalType.Auto && IntervalOffsetType != IntervalType.Default)
                serializer.WriteElementString("IntervalOffsetType", ReportUtil.GetString(IntervalOffsetType));
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// 	Gets or sets a value indicating whether the tick marks are displayed on the chart. 
        /// </summary>
        /// <value>True - tick marks are displayed. False - tick marks are not displayed.</value>
        /// <remarks>This maps to the Enabled property of the ChartTickMarks element of an RDL Chart element. If not set 
        /// by the user, then null is returned.</remarks>
        public string Enabled
        {
            get
            {
                // Null stays null, so an Enabled that was never set can be told apart from False.
                if (_hidden!=null)
                {
                    // The comparison ignores case under the current culture: "TRUE" or "true"
                    // returns "True", and "FALSE" returns "False".
                    if (_hidden.Equals("true", StringComparison.CurrentCultureIgnoreCase))
                        return "True";
                    else if (_hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                        return "False";

                    // Any other text, such as "yes", is returned unchanged.
                    return _hidden;
                }

                return null;
                    
            }
            // The setter stores the text as given and normalisation happens only on get, so the
            // field may hold "true" while the property returns "True".
            set { _hidden = value; }
        }
        
        /// <summary>
        /// Gets or sets a value that specifies the type of tick mark for the specified axis of a chart. 
        /// </summary>
        /// <value> The "None" / "none" - No tick marks, "Inside" / "inside" - Tick marks inside the chart; 
        /// "Outside" / "outside" - Tick marks outside the chart,"Cross" / "cross" - Tick marks cross the chart.  
        /// If not present, the default is "None" / "none" for the secondary axis and "Outside"/ "outside" for the 
        /// primary axis.</value>
        /// <remarks>This maps to the Type child element for the ChartTickMarks element of an RDL Chart element</remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }

        /// <summary>
        /// 	Gets or sets the style properties for ticks on the axis. 
        /// </summary>
        /// <value>Use this for styling the ticks on the axis.</value>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the length of the tick marks in a chart. 
        /// </summary>
        /// <value>Setting this value to 0 (zero) places minor tick marks inside the axis.</value>
        /// <remarks>This maps to the Length child element for the ChartTickMarks element of an RDL Chart 
        /// element. If the value is not set by the user this is set to 0.</remarks>
        public float Length { get; set; }

        /// <summary>
        /// Gets or sets the tick mark interval for the specified axis. 
        /// </summary>
        /// <value>It is not essential to specify an Interval value because 
        /// the chart derives these values based on the chart data by default. Specifying a lower Interval for the 
        /// ChartTickMarks is directly proportional to the number of ticks on an axis, for example, specifying Interval="1" results a tick for every value, specifying Interval="5",  
        /// results in a tick for every five category values.</value>
        /// <remarks>This maps to the Interval child element for the ChartTickMarks element of an RDL Chart element. If the 
        /// value is not set by the user, it is defaulted to 0.</remarks>
        public float Interval
        {
            get
            {
                return _interval;
            }
            set
            {
                // NaN becomes 0, so Interval always holds a real number, and a NaN input is then
                // left out on write because 0 is not positive.
                _interval = float.IsNaN(value) ? 0 : value;
            }
        }

        /// <summary>
        /// Gets or sets a value that represents the type of the minor tick marks interval that is set as the value of the 
        /// Interval property. 
        /// </summary>
        /// <value>Auto - default, Errors - errors per unit time, Logarithmic,  Years, Quarters, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds, Number.</value>
        /// <remarks>This maps to the IntervalType child element for the ChartTickMarks element of an RDL Chart element.  If 
        /// unspecified, the default is Auto. </remarks>
        public IntervalType IntervalType { get; set; }

        /// <summary>
        /// Gets or sets the value that specifies the number of tick marks to omit before drawing the first tick mark.
        /// </summary>
        /// <value>Numeric values. Default is 0.</value>
        /// <remarks>For example, if the Interval for the X-axis major tick marks is set to 1 (one) day, the IntervalOffset value is 1 (one) day and the first day of the month falls on Wednesday, 
        /// then the major tick marks are displayed from Thursday through Wednesday.</remarks>
        /// <remarks>This maps to the IntervalOffset child element for the ChartTickMarks element of an RDL Chart element. 
        /// If not specified, the default is 0.</remarks>
        public float IntervalOffset { get; set; }

        /// <summary>
        /// Gets or sets the type of the interval that is set as the value of the IntervalOffset property of an axis.
        /// </summary>
        /// <value>Auto - default, Errors - errors per unit time, Logarithmic, Number, Years, Quarters, Months, Weeks, Days, Hours, Minutes, Seconds, Milliseconds.</value>
        /// <remarks>This maps to the IntervalOffsetType child element for the ChartTickMarks element of an RDL 
        /// Chart element. If not specified the default value is Auto.</remarks>
        public IntervalType IntervalOffsetType { get; set; }

        /// <summary>
        /// Check whether IntervalOffsetType value changed.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeIntervalOffsetType()
        {
            // This ShouldSerialize and Reset pair follows the naming that .NET's component model
            // matches by reflection. It is true for any value other than Auto.
            return (IntervalOffsetType != IntervalType.Auto);
        }

        /// <summary>
        /// Reset IntervalOffsetType to defalt.
        /// </summary>
        public void ResetIntervalOffsetType()
        {
            // Restores the Auto value that ShouldSerializeIntervalOffsetType treats as the
            // default.
            IntervalOffsetType = IntervalType.Auto;
        }

        /// <summary>
        /// Check whether IntervalType value changed.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeIntervalType()
        {
            // True for any IntervalType other than Auto.
            return (IntervalType != IntervalType.Auto);
        }

        /// <summary>
        /// Reset IntervalType to defalt.
        /// </summary>
        public void ResetIntervalType()
        {
            // Restores IntervalType to Auto, so ShouldSerializeIntervalType then returns false.
            IntervalType = IntervalType.Auto;
        }

        /// <summary>
        /// Check whether IntervalOffset value changed.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeIntervalOffset()
        {
            // Exact comparison with 0, so any nonzero offset, negative ones included, counts as
            // changed.
            return (IntervalOffset != 0);
        }

        /// <summary>
        /// Reset IntervalOffset to defalt.
        /// </summary>
        public void ResetIntervalOffset()
        {
            // Zero is the float default and the value that means unset.
            IntervalOffset = 0;
        }

        /// <summary>
        /// Check whether Interval value changed.
        /// </summary>
        /// <returns></returns>
        public bool ShouldSerializeInterval()
        {
            // Because the setter turns NaN into 0, a NaN that was set also counts as unchanged
            // here.
            return (Interval != 0);
        }

        /// <summary>
        /// Reset Interval to defalt.
        /// </summary>
        public void ResetInterval()
        {
            // Goes through the Interval setter, which leaves the backing field at 0.
            Interval = 0;
        }

        #endregion // Properties
       
    }
}
