/*
 * A value a gauge shows or is bounded by: the value expression, the formula applied to it, the
 * percentage limits, multiplier and constant added, and its data rendering settings. The
 * subclasses (StartValue, EndValue, MinimumValue, MaximumValue) and the gauge items that hold one
 * run their own read loop and hand each node to UpdateBaseProperty; WriteBaseElement writes the
 * children into the element they have opened.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// An input value of a gauge.
    /// </summary>
    public class GaugeInputValue
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the GaugeInputValue class.
        /// </summary>
        public GaugeInputValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GaugeInputValue class from the GaugeInputValue element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public GaugeInputValue(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("GaugeInputValue"))
            {
                if (!serializer.CanIgnore())
                {
                    UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value expression.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the formula applied to the values.
        /// </summary>
        public Formula Formula { get; set; }

        /// <summary>
        /// Gets or sets the lower percentage limit of the formula.
        /// </summary>
        public float MinPercent { get; set; }

        /// <summary>
        /// Gets or sets the upper percentage limit of the formula.
        /// </summary>
        public float MaxPercent { get; set; }

        /// <summary>
        /// Gets or sets the factor the value is multiplied by.
        /// </summary>
        public float Multiplier { get; set; } = 1;

        /// <summary>
        /// Gets or sets the constant added to the value.
        /// </summary>
        public float AddConstant { get; set; }

        /// <summary>
        /// Gets or sets the name of the value in data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether the value appears in data renderings.
        /// </summary>
        public DataElementOutputGauge DataElementOutput { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the node the serializer is on when it is one of the GaugeInputValue properties.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Value"))
                this.Value = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("Formula"))
                this.Formula = ReportEnumConverter.GetFormula(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("MinPercent"))
                this.MinPercent = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("MaxPercent"))
                this.MaxPercent = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("Multiplier"))
                this.Multiplier = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("AddConstant"))
                this.AddConstant = ReportUtil.GetFloat(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("DataElementName"))
                this.DataElementName = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("DataElementOutput"))
                this.DataElementOutput = ReportEnumConverter.GetDataElementOutputGauge(serializer.ReadValueElementValue());
        }

        /// <summary>
        /// Writes the GaugeInputValue properties into the element the caller has opened.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (!string.IsNullOrEmpty(this.Value))
                serializer.WriteElementString("Value", this.Value);
            if (this.Formula != Formula.None)
                serializer.WriteElementString("Formula", ReportUtil.GetString(this.Formula));
            if (this.MinPercent != 0)
                serializer.WriteElementString("MinPercent", ReportUtil.GetString(this.MinPercent));
            if (this.MaxPercent != 0)
                serializer.WriteElementString("MaxPercent", ReportUtil.GetString(this.MaxPercent));
            if (this.Multiplier != 1)
                serializer.WriteElementString("Multiplier", ReportUtil.GetString(this.Multiplier));
            if (this.AddConstant != 0)
                serializer.WriteElementString("AddConstant", ReportUtil.GetString(this.AddConstant));
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementOutput != DataElementOutputGauge.Output)
                serializer.WriteElementString("DataElementOutput", ReportUtil.GetString(this.DataElementOutput));
        }

        #endregion
    }
}
