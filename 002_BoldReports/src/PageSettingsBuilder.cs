using BoldReports.Models;
using BoldReports.Models.ReportViewer;
using System;
using Microsoft.AspNetCore.Http;


namespace BoldReports
{
    /// <summary>
    /// Represents the PageSettings class
    /// </summary>
    public class PageSettingsBuilder
    {
        PageSettings pageSettings = new PageSettings();

        /// <summary>
        /// Extension method for Report Page Settings method
        /// </summary>
        /// <param name="pageSettings"></param>
        public PageSettingsBuilder(PageSettings pageSettings)
        {
            this.pageSettings = pageSettings;
        }

        /// <summary>
        /// Specifies the type of Orientation for page setings
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public PageSettingsBuilder Orientation(BoldReports.ReportViewerEnums.Orientation value)
        {
            pageSettings.Orientation = value;
            return this;
        }

        /// <summary>
        /// Specifies the type of Papersize for page setings
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public PageSettingsBuilder PaperSize(BoldReports.ReportViewerEnums.PaperSize value)
        {
            pageSettings.PaperSize = value;
            return this;
        }

        /// <summary>
        /// Specifies the height for the page settings
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public PageSettingsBuilder Height(double value)
        {
            pageSettings.Height = value;
            return this;
        }

        /// <summary>
        ///  Specifies the width for the page settings
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public PageSettingsBuilder Width(double value)
        {
            pageSettings.Width = value;
            return this;
        }

        /// <summary>
        /// Specifies the type of Minusmargin for page setings
        /// </summary>
        /// <param name="pageMarginsBuilder"></param>
        /// <returns></returns>
        public PageSettingsBuilder Margins(Action<PageMarginsBuilder> pageMarginsBuilder)
        {
            Margins margin = new Margins();
            pageSettings.Margins = margin;
            PageMarginsBuilder mbuilder = new PageMarginsBuilder(margin);

            if (pageMarginsBuilder != null)
            {
                pageMarginsBuilder(mbuilder);
            }
            return this;
        }

        /// <summary>
        /// Specifies the type of Minusmargin for page setings
        /// </summary>
        /// <param name="margin"></param>
        /// <returns></returns>
        public PageSettingsBuilder Margins(Margins margin)
        {
            pageSettings.Margins = margin;
            return this;
        }
    }
}
