using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.Web.ReportViewer.Internal
{
    #region ExportSetupOptions
    [JsonObject]
    public class ExportSetupOptions
    {
        /// <summary>
        /// Specify the Export Format Type name.
        /// </summary>
        public string WordFormat { get; set; }

        /// <summary>
        /// Specify the Export Format Type name.
        /// </summary>
        public string ExcelVersion { get; set; }

        /// <summary>
        /// Specify the quality of PPT and Excel exported format images.
        /// </summary>
        public double ImageQuality { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported Word document.
        /// </summary>
        [JsonProperty]
        public BoldReports.Writer.WordOptions WordOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported Excel document.
        /// </summary>
        [JsonProperty]
        public BoldReports.Writer.ExcelOptions ExcelOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported Image document.
        /// </summary>
        [JsonProperty]
        public BoldReports.Writer.ExportSettings CommonOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported PDF document.
        /// </summary>
        [JsonProperty]
        public BoldReports.Writer.PDFOptions PDFOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported PowerPoint document.
        /// </summary>
        [JsonProperty]
        public BoldReports.Writer.PPTOptions PPTOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported CSV Data.
        /// </summary>
        [JsonProperty]

        public BoldReports.Writer.CsvOptions CsvOptions { get; set; }

        /// <summary>
        /// Specify the options that customize the appearance of the exported HTML Document.
        /// </summary>
        [JsonProperty]

        public BoldReports.Writer.HTMLOptions HTMLOptions { get; set; }
    }


    #endregion

    #region ReportsDataSource
    /// <summary>
    /// Represents ReportsDataSource class
    /// </summary>
    [JsonObject]
    public class ReportsDataSource : IReportDispose
    {
        /// <summary>
        /// Specify the control Id.
        /// </summary>
        [JsonProperty]
        public string ControlId { get; set; }

        /// <summary>
        /// Specify the Data Source Name.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Specify the Datasource label.
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }

        public void Dispose()
        {
            this.ControlId = null;
            this.Name = null;
            this.Prompt = null;
        }
    }
    #endregion

    #region ReportsParameters
    /// <summary>
    /// Represents ReportsParameter Class.
    /// </summary>
    [JsonObject]
    public class ReportsParameter : IReportDispose
    {
        /// <summary>
        /// Specify the control Id.
        /// </summary>
        [JsonProperty]
        public string ControlId { get; set; }

        /// <summary>
        /// Specifies the Dictionary of parameter CustomUIProperty
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> CustomProperties { get; set; }

        /// <summary>
        /// Specifies the name of the parameter
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }

        /// <summary>
        /// Specifies the prompt of the parameter
        /// </summary>
        [JsonProperty]
        public string Prompt { get; set; }

        /// <summary>
        /// Specifies the operator for the report parameter.
        /// </summary>
        [JsonProperty]
        public string Operator { get; set; }

        /// <summary>
        /// Specifies the available label which will be displayed as parameter label to user.
        /// </summary>
        [JsonProperty]
        public List<string> AvailableLabels { get; set; }

        /// <summary>
        /// Specifies the available values of the parameter
        /// </summary>
        [JsonProperty]
        public List<string> AvailableValues { get; set; }

        /// <summary>
        /// Specifies the labels of the parameter.
        /// </summary>
        [JsonProperty]
        public List<string> Labels { get; set; }

        /// <summary>
        /// Specifies the values of the parameter
        /// </summary>
        [JsonProperty]
        public List<string> Values { get; set; }

        /// <summary>
        /// Specifies the default value of the parameter
        /// </summary>
        [JsonProperty]
        public List<string> DefaultValues { get; set; }
        /// <summary>
        /// Specifies the default value fields of the parameter
        /// </summary>
        [JsonProperty]
        public List<string> DefaultValuesfields { get; set; }
        /// <summary>
        /// Specifies the label to this parameter.
        /// </summary>
        [JsonProperty]
        public string Label { get; set; }

        /// <summary>
        /// Specifies the value to this parameter.
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }

        /// <summary>
        /// Specifies the date value to this parameter.
        /// </summary>
        [JsonProperty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:Identifiers should not contain underscores")]
        public string _dateValue { get; set; }

        /// <summary>
        /// Specifies the date time value to this parameter.
        /// </summary>
        [JsonProperty]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:Identifiers should not contain underscores")]
        public string _dateTimeValue { get; set; }

        /// <summary>
        /// Specifies the start date value to this parameter.
        /// </summary>
        [JsonProperty]
        public string _startDateValue { get; set; }

        /// <summary>
        /// Specifies the start date time value to this parameter.
        /// </summary>
        [JsonProperty]
        public string _startDateTimeValue { get; set; }

        /// <summary>
        /// Specifies the end date value to this parameter.
        /// </summary>
        [JsonProperty]
        public string _endDateValue { get; set; }

        /// <summary>
        /// Specifies the end date time value to this parameter.
        /// </summary>
        [JsonProperty]
        public string _endDateTimeValue { get; set; }

        [JsonProperty]
        public object DateTimeInfo { get; set; }

        [JsonProperty]
        public object StartDateTimeInfo { get; set; }

        [JsonProperty]
        public object EndDateTimeInfo { get; set; }

        /// <summary>
        /// Specifies the fullDateformatString to this parameter
        /// </summary>
        [JsonProperty]
        public string fullDateFormatString { get; set; }

        /// <summary>
        /// Specifies the longTimeFormatString to this parameter
        /// </summary>
        [JsonProperty]
        public string longTimeFormatString { get; set; }

        /// <summary>
        /// Specifies the DataType of the parameter value.
        /// </summary>
        [JsonProperty]
        public string DataType { get; set; }

        /// <summary>
        /// Specifies whether the parameter can accept multiple value.
        /// </summary>
        [JsonProperty]
        public bool IsMultiValue { get; set; }

        /// <summary>
        /// Specifies whether the parameter accepts null value.
        /// </summary>
        [JsonProperty]
        public bool IsNullable { get; set; }

        /// <summary>
        /// Specifies whether parameter accepts value.
        /// </summary>
        [JsonProperty]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Specifies whether the parameter should be empty while binding it to collection.
        /// </summary>
        [JsonProperty]
        public bool AllowBlank { get; set; }

        /// <summary>
        /// Specifies whether the parameter is hidden
        /// </summary>
        [JsonProperty]
        public bool Hidden { get; set; }

        /// <summary>
        /// Specifies whether this parameter is depending on other parameter
        /// </summary>
        [JsonProperty]
        public bool IsDependent { get; set; }

        /// <summary>
        /// Specifies the element type of the parameter.
        /// </summary>
        [JsonProperty]
        public string ParameterElementType { get; set; }

        [JsonProperty]
        public bool IsDisplayTime { get; set; }

        /// <summary>
        /// Specifies valuefield of queries when data type of the parameter is queried.
        /// </summary>
        [JsonProperty]
        public string ValueField { get; set; }

        /// <summary>
        /// Specifies labelfield of queries when data type of the parameter is queried.
        /// </summary>
        [JsonProperty]
        public string LabelField { get; set; }

        /// <summary>
        /// Specify the Parameter Data source.
        /// </summary>
        [JsonProperty]
        public System.Collections.IEnumerable DataSource { get; set; }

        /// <summary>
        /// Specifies relational parameter information on our client-side.   
        /// </summary>
        [JsonProperty]
        public ParameterRelationInfo RelationInfo { get; set; }

        public ReportsParameter()
        {
            AvailableLabels = new List<string>();
            AvailableValues = new List<string>();
            DefaultValues = new List<string>();
            DefaultValuesfields = new List<string>();
        }

        public void Dispose()
        {
            ControlId = null;
            Name = null;
            Prompt = null;
            Operator = null;
            Label = null;
            Value = null;
            _dateValue = null;
            _dateTimeValue = null;
            _startDateValue = null;
            _startDateTimeValue = null;
            _endDateValue = null;
            _endDateTimeValue = null;
            fullDateFormatString = null;
            longTimeFormatString = null;
            DateTimeInfo = null;
            StartDateTimeInfo = null;
            EndDateTimeInfo = null;
            DataType = null;
            ParameterElementType = null;
            ValueField = null;
            LabelField = null;
            this.DataSource = null;
            if(this.CustomProperties != null) {
                this.CustomProperties.Clear();
                this.CustomProperties = null;
            }
            if(this.AvailableLabels != null) {
                this.AvailableLabels.Clear();
                this.AvailableLabels = null;
            }
            if (this.AvailableValues != null) {
                this.AvailableValues.Clear();
                this.AvailableValues = null;
            }
            if (this.Labels != null) {
                this.Labels.Clear();
                this.Labels = null;
            }
            if (this.Values != null) {
                this.Values.Clear();
                this.Values = null;
            }
            if (this.DefaultValues != null) {
                this.DefaultValues.Clear();
                this.DefaultValues = null;
            }
            if (this.DefaultValuesfields != null) {
                this.DefaultValuesfields.Clear();
                this.DefaultValuesfields = null;
            }
            if (RelationInfo != null)
            {
                RelationInfo.Dispose();
                RelationInfo = null;
            }
        }
    }
    #endregion

    #region SortingModel
    /// <summary>
    /// Represents Sorting model.
    /// </summary>
    [JsonObject]
    public class SortingModel : IReportDispose
    {
        /// <summary>
        /// Specify the sorting item name.
        /// </summary>
        [JsonProperty]
        public string ItemName { get; set; }

        /// <summary>
        /// Specify the sorting direction.
        /// </summary>
        [JsonProperty]
        public string Sorting { get; set; }

        public void Dispose()
        {
            this.ItemName = null;
            this.Sorting = null;
        }
    }

    #endregion

    #region DrillDownClientModel
    /// <summary>
    /// Represents Drilldown Client model.
    /// </summary>
    public class DrillDownClientModel : IReportDispose
    {
        /// <summary>
        /// Specify the toggle item name.
        /// </summary>
        [JsonProperty]
        public string ToggleName { get; set; }

        /// <summary>
        /// Specify whether tablix model or not.
        /// </summary>
        [JsonProperty]
        public bool IsTablixModel { get; set; }

        /// <summary>
        /// Specify the row number.
        /// </summary>
        [JsonProperty]
        public int RowNo { get; set; }

        /// <summary>
        /// Specify the column number.
        /// </summary>
        [JsonProperty]
        public int ColNo { get; set; }

        /// <summary>
        /// Specify the parent item name.
        /// </summary>
        [JsonProperty]
        public string ParentName { get; set; }

        /// <summary>
        /// Specify the page index.
        /// </summary>
        [JsonProperty]
        public int PageIndex { get; set; }

        public void Dispose()
        {
            this.ToggleName = null;
            this.ParentName = null;
        }
    }
    #endregion

    #region NavigateInfo
    /// <summary>
    /// This is Navigate Info class
    /// </summary>
    [Serializable]
    [JsonObject]
    internal class NavigateInfo
    {
        [JsonProperty]
        public int PageNo { get; set; }

        [JsonProperty]
        public double LeftPos { get; set; }

        [JsonProperty]
        public double TopPos { get; set; }
    }
    #endregion

    #region DocumentMapNode
    /// <summary>
    /// This is DocumentMapNode class
    /// </summary>
    [JsonObject]
    internal class DocumentMapNode
    {
        [JsonProperty]
        public string NodeId { get; set; }

        [JsonProperty]
        public string ParentNodeId { get; set; }

        [JsonProperty]
        public string NodeLabel { get; set; }

        [JsonProperty]
        public bool Expanded { get; set; }

        [JsonProperty]
        public bool IsTablixChild { get; set; }

        [JsonProperty]
        public int PageNo { get; set; }

        [JsonProperty]
        public bool HasChildren { get; set; }
    }
    #endregion DocumentMapNode

    #region ReportResourceInfo
    /// <summary>
    /// Specify the ReportResourceInfo.
    /// </summary>
    [JsonObject]
    internal class ReportResourceInfo : IReportDispose
    {
        /// <summary>
        /// Specify the packagetype information.
        /// </summary>
        [JsonProperty]
        public string ContentType { get; set; }

        /// <summary>
        /// Specify the resource that is bytes.
        /// </summary>
        [JsonProperty]
        public object ResourceByte { get; set; }

        public void Dispose()
        {
            this.ContentType = null;
            if (this.ResourceByte != null)
            {
                this.ResourceByte = null;
            }
        }
    }
    #endregion
}
