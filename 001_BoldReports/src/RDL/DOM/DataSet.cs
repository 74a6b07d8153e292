/*
 * A dataset of a report: its name, fields, the query that fills it or the shared dataset it
 * refers to, the collation options and filters. The reading constructor starts on the DataSet
 * start tag, which carries the Name attribute. HashFields is not read or written: the expression
 * engine fills it to look fields up by name.
 */
using System.Collections;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Contains information about a set of data to be shown in a report.
    /// </summary>
    public class DataSet
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the DataSet class.
        /// </summary>
        public DataSet()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DataSet class from the DataSet element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public DataSet(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("DataSet"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsElement("Fields"))
                        this.Fields = new Fields(serializer);
                    else if (serializer.IsElement("Query"))
                        this.Query = new Query(serializer);
                    else if (serializer.IsElement("SharedDataSet"))
                        this.SharedDataSet = new SharedDataSetInfo(serializer);
                    else if (serializer.IsValueElement("CaseSensitivity"))
                        this.CaseSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("Collation"))
                        this.Collation = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("AccentSensitivity"))
                        this.AccentSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("KanatypeSensitivity"))
                        this.KanatypeSensitivity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("WidthSensitivity"))
                        this.WidthSensitvity = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("InterpretSubtotalsAsDetails"))
                        this.InterpretSubtotalsAsDetails = ReportEnumConverter.GetBooleanOptions(serializer.ReadValueElementValue());
                    else if (serializer.IsElement("Filters"))
                        this.Filters = new Filters(serializer);
                }
                serializer.Read();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name of the dataset.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the fields of the dataset.
        /// </summary>
        public Fields Fields { get; set; }

        /// <summary>
        /// Gets or sets the fields by name; filled by the expression engine, not read or written.
        /// </summary>
        public Hashtable HashFields { get; set; }

        /// <summary>
        /// Gets or sets the query that fills the dataset.
        /// </summary>
        public Query Query { get; set; }

        /// <summary>
        /// Gets or sets the shared dataset the dataset refers to.
        /// </summary>
        public SharedDataSetInfo SharedDataSet { get; set; }

        /// <summary>
        /// Gets or sets whether comparisons are case sensitive.
        /// </summary>
        public BooleanOptions CaseSensitivity { get; set; }

        /// <summary>
        /// Gets or sets the collation used to compare data.
        /// </summary>
        public string Collation { get; set; }

        /// <summary>
        /// Gets or sets whether comparisons are accent sensitive.
        /// </summary>
        public BooleanOptions AccentSensitivity { get; set; }

        /// <summary>
        /// Gets or sets whether comparisons are kanatype sensitive.
        /// </summary>
        public BooleanOptions KanatypeSensitivity { get; set; }

        /// <summary>
        /// Gets or sets whether comparisons are width sensitive.
        /// </summary>
        public BooleanOptions WidthSensitvity { get; set; }

        /// <summary>
        /// Gets or sets whether subtotal rows of the data provider count as detail rows.
        /// </summary>
        public BooleanOptions InterpretSubtotalsAsDetails { get; set; }

        /// <summary>
        /// Gets or sets the filters applied to the dataset rows.
        /// </summary>
        public Filters Filters { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("DataSet");
            serializer.WriteAttributeString("Name", this.Name);
            if (this.Query != null)
                this.Query.WriteElement(serializer);
            if (this.SharedDataSet != null)
                this.SharedDataSet.WriteElement(serializer);
            if (this.Fields != null && this.Fields.Count > 0)
                this.Fields.WriteElement(serializer);
            if (this.CaseSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString("CaseSensitivity", ReportUtil.GetString(this.CaseSensitivity));
            if (!string.IsNullOrEmpty(this.Collation))
                serializer.WriteElementString("Collation", this.Collation);
            if (this.AccentSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString("AccentSensitivity", ReportUtil.GetString(this.AccentSensitivity));
            if (this.KanatypeSensitivity != BooleanOptions.Auto)
                serializer.WriteElementString("KanatypeSensitivity", ReportUtil.GetString(this.KanatypeSensitivity));
            if (this.WidthSensitvity != BooleanOptions.Auto)
                serializer.WriteElementString("WidthSensitivity", ReportUtil.GetString(this.WidthSensitvity));
            if (this.InterpretSubtotalsAsDetails != BooleanOptions.Auto)
                serializer.WriteElementString("InterpretSubtotalsAsDetails", ReportUtil.GetString(this.InterpretSubtotalsAsDetails));
            if (this.Filters != null && this.Filters.Count > 0)
                this.Filters.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        /// <summary>
        /// Returns a copy of this dataset whose fields, query, shared dataset and filters are copies too.
        /// </summary>
        public object Clone()
        {
            DataSet dataSet = (DataSet)this.MemberwiseClone();
            if (this.Fields != null)
            {
                dataSet.Fields = new Fields();
                dataSet.Fields.AddRange(this.Fields.Clone());
            }
            dataSet.HashFields = this.HashFields != null ? (Hashtable)this.HashFields.Clone() : null;
            dataSet.Query = this.Query != null ? (Query)this.Query.Clone() : null;
            dataSet.SharedDataSet = this.SharedDataSet != null ? (SharedDataSetInfo)this.SharedDataSet.Clone() : null;
            if (this.Filters != null)
            {
                dataSet.Filters = new Filters();
                dataSet.Filters.AddRange(this.Filters.Clone());
            }
            return dataSet;
        }

        #endregion
    }
}
