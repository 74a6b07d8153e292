/*
 * A parameter of a report: its name, data type, default value, the values it may take, and the
 * prompt and options the parameter pane shows. The reading constructor starts on the
 * ReportParameter start tag, which carries the Name attribute.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about a parameter of a report.
    /// </summary>
    public class ReportParameter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ReportParameter class.
        /// </summary>
        public ReportParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReportParameter class from the ReportParameter element
        /// the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public ReportParameter(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ReportParameter"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("DataType"))
                        this.DataType = ReportEnumConverter.GetDataTypes(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Nullable"))
                        this.Nullable = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("DefaultValue"))
                        this.DefaultValue = new DefaultValue(serializer);
                    else if (serializer.IsValueElement("AllowBlank"))
                        this.AllowBlank = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Prompt"))
                        this.Prompt = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("ValidValues"))
                        this.ValidValues = new ValidValues(serializer);
                    else if (serializer.IsValueElement("Hidden"))
                        this.Hidden = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("MultiValue"))
                        this.MultiValue = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("UsedInQuery"))
                        this.UsedInQuery = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the data type of the parameter.
        /// </summary>
        public DataTypes DataType { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter may be null.
        /// </summary>
        public bool Nullable { get; set; }

        /// <summary>
        /// Gets or sets the default value of the parameter.
        /// </summary>
        public DefaultValue DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets whether a string parameter may be empty.
        /// </summary>
        public bool AllowBlank { get; set; }

        /// <summary>
        /// Gets or sets the text that asks the user for the value.
        /// </summary>
        public string Prompt { get; set; }

        /// <summary>
        /// Gets or sets the values the parameter may take.
        /// </summary>
        public ValidValues ValidValues { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter is hidden from the user.
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter takes several values.
        /// </summary>
        public bool MultiValue { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter is used in a query (True, False or Auto).
        /// </summary>
        public string UsedInQuery { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ReportParameter");
            serializer.WriteAttributeString("Name", this.Name);
            serializer.WriteElementString("DataType", ReportUtil.GetString(this.DataType));
            if (this.Nullable)
                serializer.WriteElementString("Nullable", ReportUtil.GetString(this.Nullable));
            if (this.DefaultValue != null)
                this.DefaultValue.WriteElement(serializer);
            if (this.AllowBlank)
                serializer.WriteElementString("AllowBlank", ReportUtil.GetString(this.AllowBlank));
            if (this.Prompt != null)
                serializer.WriteElementString("Prompt", this.Prompt);
            if (this.ValidValues != null)
                this.ValidValues.WriteElement(serializer);
            if (this.Hidden)
                serializer.WriteElementString("Hidden", ReportUtil.GetString(this.Hidden));
            if (this.MultiValue)
                serializer.WriteElementString("MultiValue", ReportUtil.GetString(this.MultiValue));
            if (!string.IsNullOrEmpty(this.UsedInQuery))
                serializer.WriteElementString("UsedInQuery", this.UsedInQuery);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
