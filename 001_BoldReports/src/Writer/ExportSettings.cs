using System.Collections.Generic;

namespace BoldReports.Writer
{
    /// <summary>
    /// Defines the page settings to render the report.
    /// </summary>
    public class PageSettings
    {
        /// <summary>
        /// Defines the top margin of the page.
        /// </summary>
        public double TopMargin { get; set; }

        /// <summary>
        /// Defines the left margin of the page.
        /// </summary>
        public double LeftMargin { get; set; }

        /// <summary>
        /// Defines the right margin of the page.
        /// </summary>
        public double RightMargin { get; set; }

        /// <summary>
        /// Defines the bottom margin of the page.
        /// </summary>
        public double BottomMargin { get; set; }

        /// <summary>
        /// Defines the page height of the report.
        /// </summary>
        public double PageHeight { get; set; }

        /// <summary>
        /// Defines the page width of the report.
        /// </summary>
        public double PageWidth { get; set; }
    }

    /// <summary>
    /// Defines the export settings to render the report.
    /// </summary>
    public class ExportSettings 
    {
        private int m_imageQuality = 2;
        /// <summary>
        /// Defines the quality of the images in the given document.
        /// </summary>
        public int ImageQuality
        {
            get { return m_imageQuality; }
            set { m_imageQuality = value; }
        }
        /// <summary>
        /// Defines the file name of the document.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// Defines whether the document is rendered with print sizes or not.
        /// </summary>
        public bool UsePrintSizes { get; set; }
        /// <summary>
        /// To convert the html content to image.
        /// </summary>
        /// <param name="url">Report of the HTML file</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:URI parameters should not be strings")]
        public virtual string GetImageFromHTML(string url)
        {
            return null;
        }
        /// <summary>
        /// It is used for changing the appearance or properties of Syncfusion
        /// Document.
        /// </summary>
        /// <param name="document">report of the Syncfusion Document</param>
        public virtual void CustomizeDocument(object document)
        {
        }
    }

    internal class ExportReportParameter
    {
        public string Name { get; set; }
        public List<object> Label { get; set; }
        public List<object> Value { get; set; }
    }

    internal class ExportReportDataSource
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    internal class ExportReportServerFormsCredential
    {
        public string UserName { get; set; }
        public string PassWord { get; set; }
    }

    internal class ExportDataSourceCredentials
    {
        public bool IntegratedSecurity { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
    }

    /// <summary>
    /// Container for Paragraph Spacing at Top and Bottom of each paragraph.
    /// </summary>
    public class ParagraphSpacing
    { 
        private float _top = 1;
        /// <summary>
        /// Spacing at Top of each paragraph in points.
        /// </summary>
        public float Top
        {
            get { return _top; }
            set { _top = value; }
        }

        private float _bottom = 1;
        /// <summary>
        /// Spacing at Bottom of each paragraph in points.
        /// </summary>
        public float Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }
    }
}
