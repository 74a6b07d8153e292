using System;
using System.ComponentModel;
using BoldReports.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;
using BoldReports.Shared.Serializer;
using BoldReports;

namespace BoldReports.Models.ReportViewer
{
    /// <summary>
    /// A option to change the page setting orientation, size and margins in print layout.
    /// </summary>
    [Serializable]
    [HtmlTargetElement("b-page-settings", ParentTag = "bold-report-viewer")]
    public class PageSettings : ReportsTagHelper
    {
        #region Private variables

        private ReportViewerEnums.Orientation orientation = ReportViewerEnums.Orientation.Portrait;
        private ReportViewerEnums.PaperSize paperSize = ReportViewerEnums.PaperSize.A3;
        private double height = 0;
        private double width = 0;
        private Margins margins = new Margins();

        #endregion

        #region Public Properties

        /// <summary>
        /// Defines the orientation for a page. Accepted values are Landscape and Portrait. The default value is Portrait.
        /// </summary>
        /// <example>
        /// This example will show how to set the orientation to the report.
        /// <code>
        /// <![CDATA[
        /// <b-page-settings orientation="Orientation.Landscape"></b-page-settings>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("orientation")]
        [DefaultValue(ReportViewerEnums.Orientation.Portrait)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportViewerEnums.Orientation Orientation
        {
            get { return orientation; }
            set
            {
                if (this.orientation != value)
                {
                    this.orientation = value;
                }
            }
        }

        /// <summary>
        /// Sets the size of the paper based on sheet.
        /// </summary>
        /// <example>
        /// This example will show how to set the size of the paper to the report.
        /// <code>
        /// <![CDATA[
        /// <b-page-settings papersize="PaperSize.Letter"></b-page-settings>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("paperSize")]
        [DefaultValue(ReportViewerEnums.PaperSize.A3)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReportViewerEnums.PaperSize PaperSize
        {
            get { return paperSize; }
            set
            {
                if (this.paperSize != value)
                {
                    this.paperSize = value;
                }
            }
        }

        /// <summary>
        /// Sets the height for a page.
        /// </summary>
        /// <example>
        /// This example will show how to set the height of the paper to the report.
        /// <code>
        /// <![CDATA[
        /// <b-page-settings height="6in"></b-page-settings>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("height")]
        [DefaultValue(0d)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Height
        {
            get { return height; }
            set { height = value; }
        }

        /// <summary>
        /// Sets the width for a page.
        /// </summary>
        /// <example>
        /// This example will show how to set the width of the paper to the report.
        /// <code>
        /// <![CDATA[
        /// <b-page-settings width="8.5in"></b-page-settings>
        /// ]]>
        /// </code>
        /// </example>
        [JsonProperty("width")]
        [DefaultValue(0d)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Sets the margin based on three sub properties.
        /// </summary>
        /// <example>
        /// This example will show margins for the paper to the report.
        /// <code>
        /// <![CDATA[
        /// <b-page-settings>
        ///    <b-margins left="2in" right="2in" top="2in" bottom="2in"/>
        /// </b-page-settings>
        /// ]]>
        /// </code>
        /// </example>
        [DefaultValue(null)]
        [JsonProperty("margins")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [MergableProperty(false)]
        [NotifyParentProperty(true)]
        public Margins Margins
        {
            get { return margins; }
            set { margins = value; }
        }
        #endregion
    }
}
