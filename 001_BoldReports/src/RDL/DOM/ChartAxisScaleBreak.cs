/*
 * Holds the scale-break settings of a chart axis, loading them from a ChartAxisScaleBreak element
 * and writing them back out. The serializer constructor walks the element's children and sets the
 * matching property; child elements it does not recognise are passed over. WriteElement emits the
 * children in a fixed order and leaves out any value that is unset or out of range. The
 * ShouldSerialize methods repeat the same range checks that WriteElement applies to the threshold
 * and the break count.
 */
namespace BoldReports.RDL.DOM
{
    using System;
    using BoldReports.Base.Utils;
    
    /// <summary>
    /// Represents the ChartAxisScaleBreak
    /// </summary>
    public class ChartAxisScaleBreak
    {
        /// <summary>
        /// Backing store for Enabled. It starts as "false", so a new instance reports "false" until
        /// a value is read or assigned.
        /// </summary>
        string _enable = "false"; 
        
        /// <summary>
        /// Initializes a new instance of the ChartAxisScaleBreak
        /// </summary>
        public ChartAxisScaleBreak()
        {
        }
        /// <summary>
        /// Initializes a new instance of the ChartAxisScaleBreak
        /// </summary>
        /// <param name="serializer">Defines the serializer</param>
        public ChartAxisScaleBreak(ReportSerializer serializer)
        {
            // Loops until the closing ChartAxisScaleBreak tag. Each pass handles at most one child
            // node and then advances.
            while (!serializer.IsEndElement("ChartAxisScaleBreak"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Enabled"))
                    {
                        // The raw text is stored without checking it. Only the Enabled getter
                        // normalises it.
                        this.Enabled = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("BreakLineType"))
                    {
                        this.BreakLineType = ReportEnumConverter.GetBreakLineType(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("CollapsibleSpaceThreshold"))
                    {
                        this.CollapsibleSpaceThreshold = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("MaxNumberOfBreaks"))
                    {
                        this.MaxNumberOfBreaks = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Spacing"))
                    {
                        this.Spacing = ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("IncludeZero"))
                    {
                        this.IncludeZero = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        // Style is built from the serializer while it is positioned on the Style
                        // element, so it reads that element's contents itself.
                        this.Style = new Style(serializer);
                    }
                }
                // Advances on every pass, including ignorable and unrecognised nodes. Without this
                // the loop would never reach the end element.
                serializer.Read();
            }
        }

        /// <summary>
        /// Write element of report item
        /// </summary>
        /// <param name="serializer">Defines the report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartAxisScaleBreak");
            // The getter returns "false" when the field is null. The check therefore only skips an
            // empty string.
            if (!string.IsNullOrEmpty(this.Enabled))
            {
                serializer.WriteElementString("Enabled", this.Enabled);
            }
            if (this.BreakLineType != BreakLineType.None)
            {
                serializer.WriteElementString("BreakLineType", ReportUtil.GetString(this.BreakLineType));
            }
            // Only values from 10 to 90 inclusive are written. For example, 50 is written, while 5
            // or the default 0 is left out. This is the same test as
            // ShouldSerializeCollapsibleSpaceThreshold.
            if (this.CollapsibleSpaceThreshold >= 10 && this.CollapsibleSpaceThreshold <= 90)
            {
                serializer.WriteElementString("CollapsibleSpaceThreshold", ReportUtil.GetString(this.CollapsibleSpaceThreshold));
            }
            // Only 1 to 5 inclusive is written. The default of 0 and values such as 6 are omitted.
            if (this.MaxNumberOfBreaks >= 1 && this.MaxNumberOfBreaks <= 5)
            {
                serializer.WriteElementString("MaxNumberOfBreaks", ReportUtil.GetString(this.MaxNumberOfBreaks));
            }
            // A zero or negative spacing, including the unset default, is not written.
            if (this.Spacing > 0)
            {
                serializer.WriteElementString("Spacing", ReportUtil.GetString(this.Spacing));
            }
            // The enum's zero value counts as unset and is not written.
            if (this.IncludeZero != default(BooleanOptions))
            {
                serializer.WriteElementString("IncludeZero", ReportUtil.GetString(this.IncludeZero));
            }
            if (this.Style != null)
            {
                this.Style.WriteElement(serializer);
            }
            serializer.WriteEndElement();
        }
        /// <summary>
        /// Gets or sets a value indicating whether Enabled
        /// </summary>
        public string Enabled
        {
            get
            {
                if (this._enable != null)
                {
                    // Both checks ignore case and use the current culture. "TRUE" comes back as
                    // "true", while any other text, such as "yes", is returned unchanged.
                    if (this._enable.Equals("true", System.StringComparison.CurrentCultureIgnoreCase) || this._enable.Equals("false", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        return this._enable.ToLower();
                    }
                    else
                    {
                        return this._enable;
                    }
                }
                else
                {
                    // A null value is reported as "false".
                    return "false";
                }
            }
            set { this._enable = value; }
        }

        /// <summary>
        /// Gets or sets the value for break line
        /// </summary>
        public BreakLineType BreakLineType { get; set; }
        /// <summary>
        /// Gets or sets the value for the threshold
        /// </summary>
        public int CollapsibleSpaceThreshold { get; set; }
        /// <summary>
        /// Gets or sets the value for number of breaks
        /// </summary>
        public int MaxNumberOfBreaks { get; set; }
        /// <summary>
        /// Gets or sets the value for spacing
        /// </summary>
        public float Spacing { get; set; }
        /// <summary>
        /// Gets or sets the value for include zero
        /// </summary>
        public BooleanOptions IncludeZero { get; set; }
        /// <summary>
        /// Gets or sets the value for the style
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Method to serialize collapsible space threshold
        /// </summary>
        /// <returns>Retruns the serialized value</returns>
        public bool ShouldSerializeCollapsibleSpaceThreshold()
        {
            // Shares its range with WriteElement. For example, 9 gives false and 10 gives true.
            return this.CollapsibleSpaceThreshold >= 10 && this.CollapsibleSpaceThreshold <= 90;
        }
        /// <summary>
        /// Method to serialize max number of breaks
        /// </summary>
        /// <returns>Retruns the serialized value</returns>
        public bool ShouldSerializeMaxNumberOfBreaks()
        {
            // Returns true only for 1 through 5, matching the test WriteElement applies before
            // writing MaxNumberOfBreaks.
            return this.MaxNumberOfBreaks >= 1 && this.MaxNumberOfBreaks <= 5;
        }

    }
}
