/*
 * Models one chart legend: name, visibility, placement, docking, title, text fitting, separators,
 * spacing, row shading, item order and size limits. The serializer constructor fills properties
 * from the children of a ChartLegend element, and WriteElement writes them back. It leaves out
 * each value that was never set or equals its default: "false" for the flag strings, "AutoTable"
 * for Layout, "RightTop" for Position, Separator.None, zero spacing and "Auto" for Reversed.
 */
using System;
using System.Text;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Visualizer for defining ChartLegend
    /// </summary>
    public class ChartLegend
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartLegend class.
        /// </summary>
        public ChartLegend()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartLegend class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartLegend(ReportSerializer serializer)
        {
            // Runs until the closing ChartLegend tag. The first pass sees the ChartLegend start
            // tag itself, which is when the Name attribute is picked up.
            while (!serializer.IsEndElement("ChartLegend"))
            {
                if (!serializer.CanIgnore())
                {
                    // The attribute test comes first in the chain, so any node carrying a Name
                    // attribute sets Name and is not checked against the child elements below.
                    if (serializer.HasAttribute("Name"))
                    {
                        Name = serializer.GetAttribute("Name");
                    }
                    else if (serializer.IsValueElement("Hidden"))
                    {
                        // Stored as GetBoolString returns it; the Hidden getter then lower-cases a
                        // true or false value.
                        Hidden = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        Style = new Style(serializer);
                    }
                    else if (serializer.IsValueElement("Position"))
                    {
                        Position = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Layout"))
                    {
                        Layout = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("DockToChartArea"))
                    {
                        // DockToChartArea is kept as raw text and written only when not empty.
                        DockToChartArea = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("DockOutsideChartArea"))
                    {
                        DockOutsideChartArea = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("ChartElementPosition"))
                    {
                        ChartElementPosition = new ChartElementPosition(serializer);
                    }
                    else if (serializer.IsElement("ChartLegendTitle"))
                    {
                        ChartLegendTitle = new ChartLegendTitle(serializer);
                    }
                    else if (serializer.IsValueElement("AutoFitTextDisabled"))
                    {
                        AutoFitTextDisabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("MinFontSize"))
                    {
                        // MinFontSize is parsed into a Size object and turned back into text by
                        // ReportUtil.GetSizeString when written.
                        MinFontSize = new Size(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("HeaderSeparator"))
                    {
                        // Separator text becomes a Separator enum value through
                        // ReportEnumConverter, and the writer leaves out Separator.None.
                        HeaderSeparator = ReportEnumConverter.GetSeparator(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("HeaderSeparatorColor"))
                    {
                        // Colour values are kept as raw strings and written only when not empty.
                        HeaderSeparatorColor = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("ColumnSeparator"))
                    {
                        ColumnSeparator = ReportEnumConverter.GetSeparator(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("ColumnSeparatorColor"))
                    {
                        ColumnSeparatorColor = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("ColumnSpacing"))
                    {
                        // ColumnSpacing is held as an int produced by ReportUtil.GetInt from the
                        // element text.
                        ColumnSpacing = ReportUtil.GetInt(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("InterlacedRows"))
                    {
                        InterlacedRows = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("InterlacedRowsColor"))
                    {
                        InterlacedRowsColor = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("EquallySpacedItems"))
                    {
                        EquallySpacedItems = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Reversed"))
                    {
                        // Reversed is normalised with GetLegendReversed here, and again on every
                        // get of the property.
                        Reversed = ReportUtil.GetLegendReversed(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("MaxAutoSize"))
                    {
                        // MaxAutoSize and TextWrapThreshold stay strings, passed through
                        // ReportUtil.GetString.
                        MaxAutoSize = ReportUtil.GetString(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("TextWrapThreshold"))
                    {
                        TextWrapThreshold = ReportUtil.GetString(serializer.ReadValueElementValue());
                    }
                }
                serializer.Read();
            }
        }

        #endregion

        #region Write ChartLegend Element

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartLegend");//Start ChartLegend element.
            // Name is passed to the serializer as an attribute straight after the start tag,
            // before any child element, with no check for null.
            serializer.WriteAttributeString("Name", Name);
            // Layout is compared with exact, case-sensitive text. Null and "AutoTable" are left
            // out, and any other value is passed to the writer.
            if (Layout != null && Layout != "AutoTable")
            {
                serializer.WriteElementString("Layout", ReportUtil.GetString(Layout));
            }
            // The getter turns null into "false", so an unset Hidden is left out just like an
            // explicit false. Any other value, such as "true" or an expression, is written.
            if (Hidden != null && !Hidden.Equals("false",StringComparison.CurrentCultureIgnoreCase))
            {
                serializer.WriteElementString("Hidden", ReportUtil.GetBoolString(Hidden));
            }
            // Position is left out when null or equal to "RightTop" in any letter case, so
            // "righttop" is dropped as well.
            if (Position != null && !Position.Equals("RightTop",StringComparison.CurrentCultureIgnoreCase))
            {
                serializer.WriteElementString("Position", ReportUtil.GetString(this.Position));
            }
            if (Style != null)
            {
                Style.WriteElement(serializer);
            }
            if (!string.IsNullOrEmpty(DockToChartArea))
            {
                serializer.WriteElementString("DockToChartArea", DockToChartArea);
            }
            // The string != operator is case-sensitive: null and lower-case "false" are left out,
            // while "False" is written. AutoFitTextDisabled, InterlacedRows and
            // EquallySpacedItems below follow the same rule.
            if (DockOutsideChartArea != null && DockOutsideChartArea != "false")
            {
                serializer.WriteElementString("DockOutsideChartArea", ReportUtil.GetString(DockOutsideChartArea));
            }
            if (ChartElementPosition != null)
            {
                // The ChartElementPosition tags are opened and closed here, with only the object's
                // base content written inside them.
                serializer.WriteStartElement("ChartElementPosition");//Start ChartElementPosition element.
                ChartElementPosition.WriteBaseElement(serializer);
                serializer.WriteEndElement();//End ChartElementPosition element.
            }
            if (ChartLegendTitle != null)
            {
                // The title writes its own ChartLegendTitle element, nested inside this legend.
                ChartLegendTitle.WriteElement(serializer);
            }
            if (AutoFitTextDisabled != null && AutoFitTextDisabled != "false")
            {
                serializer.WriteElementString("AutoFitTextDisabled", ReportUtil.GetString(AutoFitTextDisabled));
            }
            if (MinFontSize != null)
            {
                serializer.WriteElementString("MinFontSize", ReportUtil.GetSizeString(MinFontSize));
            }
            // Separator.None counts as the default and is left out; every other value is written
            // through ReportUtil.GetString.
            if (HeaderSeparator != Separator.None)
            {
                serializer.WriteElementString("HeaderSeparator", ReportUtil.GetString(HeaderSeparator));
            }
            if (!string.IsNullOrEmpty(HeaderSeparatorColor))
            {
                serializer.WriteElementString("HeaderSeparatorColor", HeaderSeparatorColor);
            }
            if (ColumnSeparator != Separator.None)
            {
                serializer.WriteElementString("ColumnSeparator", ReportUtil.GetString(ColumnSeparator));
            }
            if (!string.IsNullOrEmpty(ColumnSeparatorColor))
            {
                serializer.WriteElementString("ColumnSeparatorColor", ColumnSeparatorColor);
            }
            // Only positive spacing is written; 0 and negative values are dropped.
            if (ColumnSpacing > 0)
            {
                serializer.WriteElementString("ColumnSpacing", ReportUtil.GetString(ColumnSpacing));
            }
            if (InterlacedRows != null && InterlacedRows != "false")
            {
                serializer.WriteElementString("InterlacedRows", ReportUtil.GetString(InterlacedRows));
            }
            if (!string.IsNullOrEmpty(InterlacedRowsColor))
            {
                serializer.WriteElementString("InterlacedRowsColor", InterlacedRowsColor);
            }
            if (EquallySpacedItems != null && EquallySpacedItems != "false")
            {
                serializer.WriteElementString("EquallySpacedItems", ReportUtil.GetString(EquallySpacedItems));
            }
            // Reversed has already gone through GetLegendReversed in its getter. It is left out
            // when empty or "Auto" in any case, and otherwise written with GetBoolString.
            if (!string.IsNullOrEmpty(Reversed) && !Reversed.Equals("Auto",StringComparison.CurrentCultureIgnoreCase))
            {
                serializer.WriteElementString("Reversed", ReportUtil.GetBoolString(Reversed));
            }
            // Written whenever not null, even when the string is empty.
            if (MaxAutoSize != null)
            {
                serializer.WriteElementString("MaxAutoSize", ReportUtil.GetString(MaxAutoSize));
            }
            if (TextWrapThreshold != null)
            {
                serializer.WriteElementString("TextWrapThreshold", ReportUtil.GetString(TextWrapThreshold));
            }
            serializer.WriteEndElement();//End ChartLegend element.
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Name of the ChartLegend.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the hidden of the ChartLegend.
        /// </summary>
        private string _hidden = "false";
        /// <summary>
        /// Backed by _hidden, which starts as "false" and is the only place the setter writes to.
        /// </summary>
        public string Hidden
        {
            get
            {
                if (_hidden != null)
                {
                    // A true or false value in any case is lower-cased, so "True" gives "true".
                    // Any other non-null text is returned unchanged, and null gives "false", so
                    // the getter never returns null.
                    if (_hidden.Equals("true", StringComparison.CurrentCultureIgnoreCase) || _hidden.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return _hidden.ToLower();
                    }
                    else
                        return _hidden;
                }
                else
                    return "false";
            }
            set
            {
                _hidden = value;
            }
        }

        /// <summary>
        /// Gets or sets the style of the ChartLegend.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the position of the ChartLegend.
        /// </summary>
        public string Position { get; set; }

        ///<summary>
        ///Gets or sets the layout of the ChartLegend. Defaults to AutoTable.
        ///</summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724: Type names should not match namespaces")]
        [System.ComponentModel.DefaultValue("AutoTable")]
        public string Layout { get; set; }

        /// <summary>
        /// Gets or sets the dock to chart area of the ChartLegend
        /// </summary>
        public string DockToChartArea { get; set; }

        /// <summary>
        /// Gets or sets the DockOutsideChartArea of the ChartLegend.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public string DockOutsideChartArea { get; set; }

        /// <summary>
        /// Gets or sets the ChartElementPosition of the ChartLegend.
        /// </summary>
        public ChartElementPosition ChartElementPosition { get; set; }

        /// <summary>
        /// Gets or sets the ChartLegendTitle of the ChartLegend.
        /// </summary>
        public ChartLegendTitle ChartLegendTitle { get; set; }

        /// <summary>
        /// Gets or sets the AutoFitTextDisabled of the ChartLegend.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public string AutoFitTextDisabled { get; set; }

        /// <summary>
        /// Gets or sets the MinFontSize of the ChartLegend.
        /// </summary>
        public Size MinFontSize { get; set; }

        /// <summary>
        /// Gets or sets the HeaderSparator of the ChartLegend.
        /// </summary>
        public Separator HeaderSeparator { get; set; }

        /// <summary>
        /// Gets or sets the HeaderSparatorColor of the ChartLegend.
        /// </summary>
        public string HeaderSeparatorColor { get; set; }

        /// <summary>
        /// Gets or sets the ColumnSparator of the ChartLegend.
        /// </summary>
        public Separator ColumnSeparator { get; set; }

        /// <summary>
        /// Gets or sets the ColumnSparatorColor of the ChartLegend.
        /// </summary>
        public string ColumnSeparatorColor { get; set; }

        /// <summary>
        /// Gets or sets the ColumnSpacing of the ChartLegend.
        /// </summary>
        public int ColumnSpacing { get; set; }

        /// <summary>
        /// Gets or sets the InterlacedRows of the ChartLegend.
        /// </summary>
        public string InterlacedRows { get; set; }

        /// <summary>
        /// Gets or sets the InterlacedRowsColor of the ChartLegend.
        /// </summary>
        public string InterlacedRowsColor { get; set; }

        /// <summary>
        /// Gets or sets the EquallySpacedItems of the ChartLegend.
        /// </summary>
        public string EquallySpacedItems { get; set; }

        /// <summary>
        /// Gets or sets the Reversed of the ChartLegend.
        /// </summary>
        string _reversed;
        /// <summary>
        /// Stores the raw value in _reversed and normalises it with ReportUtil.GetLegendReversed on
        /// every read, so the value read back can differ from the value set.
        /// </summary>
        public string Reversed
        {
            get
            {
                return ReportUtil.GetLegendReversed(_reversed);
            }
            set
            {
                _reversed = value;
            }
        }

        /// <summary>
        /// Follows the ShouldSerialize naming pattern of System.ComponentModel. It returns true
        /// when Reversed is set and not "auto" in any case, the same test WriteElement uses before
        /// writing Reversed.
        /// </summary>
        public bool ShouldSerializeReversed()
        {
            return !string.IsNullOrEmpty(Reversed) && (Reversed.ToLower() != "auto");
        }

        public void ResetReversed()
        {
            // Stores "Auto", the value that both WriteElement and ShouldSerializeReversed treat as
            // the default.
            this.Reversed = "Auto";
        }

        /// <summary>
        /// Gets or sets the MaxAutoSize of the ChartLegend.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public string MaxAutoSize { get; set; }

        /// <summary>
        /// Gets or sets the TextWrapThreshold of the ChartLegend.
        /// </summary>
        public string TextWrapThreshold { get; set; }
        #endregion
    }
}
