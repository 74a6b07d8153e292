using BoldReports.Shared.Serializer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.ReportViewerEnums;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

namespace BoldReports.Models.ReportViewer
{
    #region Properties

    public class PageMarginsBuilder
    {
        private Margins PageMargins = new Margins();
        public PageMarginsBuilder(Margins pageMargins)
        {
            PageMargins = pageMargins;
        }
        public PageMarginsBuilder Top(double value)
        {
            PageMargins.Top = value;
            return this;
        }
        public PageMarginsBuilder Right(double value)
        {
            PageMargins.Right = value;
            return this;
        }
        public PageMarginsBuilder Bottom(double value)
        {
            PageMargins.Bottom = value;
            return this;
        }
        public PageMarginsBuilder Left(double value)
        {
            PageMargins.Left = value;
            return this;
        }
    }

    [Serializable]
    [HtmlTargetElement("b-export-settings", ParentTag = "bold-report-viewer")]
    public class ExportSettings : BoldReports.TagHelpers.ReportsTagHelper
    {
        /// <summary>Gets or sets the value of the ExcelFormat property.</summary>
        [JsonProperty("excelFormat")]
        [DefaultValue(ExcelFormats.Excel2013)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ExcelFormats ExcelFormat
        {
            get { return excelVersion; }
            set
            {
                if (excelVersion != value)
                    excelVersion = value;
            }
        }

        ExcelFormats excelVersion = ExcelFormats.Excel2013;

        /// <summary>Gets or sets the value of the ExportOptions property.Gets or sets the value used to export the content.</summary>
        [JsonProperty("exportOptions")]
        [DefaultValue(ExportOptions.All)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public ExportOptions ExportOptions
        {
            get { return exportOptions; }
            set
            {
                if (exportOptions != value)
                    exportOptions = value;
            }
        }

        ExportOptions exportOptions = ExportOptions.All;

        /// <summary>Gets or sets the value of the WordFormat property.Gets or sets the complete word document style.</summary>
        [JsonProperty("wordFormat")]
        [DefaultValue(WordFormats.Docx)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public WordFormats WordFormat
        {
            get { return wordFormatType; }
            set
            {
                if (wordFormatType != value)
                    wordFormatType = value;
            }
        }

        WordFormats wordFormatType = WordFormats.Docx;

        /// <summary>Gets or sets the value of the ImageQuality property of Export. Default value is 2.</summary>
        [JsonProperty("imageQuality")]
        [DefaultValue(2)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public int ImageQuality
        {
            get { return imageQuality; }
            set
            {
                imageQuality = value;
            }
        }

        int imageQuality = 2;

        /// <summary>Gets or sets the value of the PPTFormat property.Gets or sets the value used to export the content.Default value is PPTFormats.PowerPoint97to2003</summary>
        [JsonProperty("pptFormat")]
        [DefaultValue(PPTFormats.PowerPoint97to2003)]
        [JsonConverter(typeof(StringEnumConverter))]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public PPTFormats PPTFormat
        {
            get { return pptFormatType; }
            set
            {
                if (pptFormatType != value)
                    pptFormatType = value;
            }
        }

        PPTFormats pptFormatType = PPTFormats.PowerPoint97to2003;

        /// <summary>Gets or sets the value of the CustomItems property.Gets or sets the collection of custom export items.</summary>
        [JsonProperty("customItems")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public List<CustomExportItem> CustomItems
        {
            get { return customItems; }
            set { customItems = value; }
        }

        List<CustomExportItem> customItems = new List<CustomExportItem>();
    }

    [Serializable]
    [HtmlTargetElement("b-custom-exportitem", ParentTag = "bold-report-viewer")]
    public class CustomExportItem : BoldReports.TagHelpers.ReportsTagHelper
    {
        /// <summary>Gets or sets the value of the Index property.Gets or sets the value used to place the export item at the specified index.</summary>
        [JsonProperty("index")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        int index;

        /// <summary>Gets or sets the value of the CssClass property.Gets or sets the CSS class of the export option.</summary>
        [JsonProperty("cssClass")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }

        string cssClass;

        /// <summary>Gets or sets the value of the Value property.Gets or sets the value of the export item.</summary>
        [JsonProperty("value")]
        [DefaultValue(null)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        [Bindable(true)]
        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        string value;
    }

    [Serializable]
    [HtmlTargetElement("b-margins", ParentTag = "bold-report-viewer")]
    public class Margins : BoldReports.TagHelpers.ReportsTagHelper
    {

        /// <summary>Sets/Gets the property for Top margin.</summary>
        [JsonProperty("top")]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Top
        {
            get { return top; }
            set { top = value; }
        }

        double top = 0;

        /// <summary>Sets/Gets the Right of the margin.</summary>
        [JsonProperty("right")]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Right
        {
            get { return right; }
            set { right = value; }
        }

        double right = 0;

        /// <summary>Sets/Gets the Bottom margin.</summary>
        [JsonProperty("bottom")]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        double bottom = 0;

        /// <summary>Sets/Gets the Left of the margin.</summary>
        [JsonProperty("left")]
        [DefaultValue(0)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Left
        {
            get { return left; }
            set { left = value; }
        }

        double left = 0;
    }
    #endregion
}
