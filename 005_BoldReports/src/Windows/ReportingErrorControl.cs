using System.Windows.Controls;
using BoldReports.RDL.Internal;
using BoldReports.Web;
namespace BoldReports.Windows
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    ///  Represents the class that provides properties and methods to holds the ReportingErrorControl properties
    /// </summary>
    internal partial class ReportingErrorControl : Button
    {
        #region Fields

        #region Private Fields

        private bool isPrintMode;

        #endregion

        #endregion

        #region Properties

        #region Public Properties

        /// <summary>
        /// Sets or gets reportItem
        /// </summary>
        private BoldReports.RDL.Data.IReportItemModeler reportItem { get; set; }

        /// <summary>
        /// Sets Printmode value
        /// </summary>
        internal bool IsPrintMode
        {
            get { return isPrintMode; }
            set
            {
                isPrintMode = value;
                if (isPrintMode && this.reportItem.PrintPageInfo != null)
                {
                    this.Margin = new Thickness(
                        ReportUtil.GetRoundValue(this.reportItem.Model.RoundLayoutMeasures, this.reportItem.PrintPageInfo.ActualLeft, 0),
                        ReportUtil.GetRoundValue(this.reportItem.Model.RoundLayoutMeasures, this.reportItem.PrintPageInfo.ActualTop, 0),
                        0,
                        0);
                }
                else if (!isPrintMode && this.reportItem.PageInfo != null)
                {
                    this.Margin = new Thickness(
                        ReportUtil.GetRoundValue(this.reportItem.Model.RoundLayoutMeasures, this.reportItem.PageInfo.ActualLeft, 0),
                        ReportUtil.GetRoundValue(this.reportItem.Model.RoundLayoutMeasures, this.reportItem.PageInfo.ActualTop, 0),
                        0,
                        0);
                }
                else
                {
                    this.Margin = new Thickness(reportItem.Left, reportItem.Top, 0, 0);
                }
            }
        }

        #endregion

        #endregion

        #region Methods

        #region Private Methods

        /// <summary>
        /// To initialize the control.
        /// </summary>
        private void IntializeControl()
        {
            string toolTip = "Click here for more details.";
            this.InitializeComponent();
            this.Tag = reportItem.ErrorInformation;
            if (!ReportUtil.IsDataRegionModel(reportItem) && (reportItem.ParentModel == null || reportItem.ParentModel.ModelType != ModelType.TablixModel))
            {
                this.Height = 30;
                this.Width = 80;
            }
            else
            {
                this.Height = reportItem.ActualHeight;
                this.Width = reportItem.ActualWidth;
            }
            if (ReportUtil.IsDataRegionModel(reportItem))
                this.txtBox_ErrorText.Text = "An error occurred while rendering '" + reportItem.ModelType.ToString().Replace("Model", "") + "' report item";
            else
            {
                this.txtBox_ErrorText.Text = "#Error";
                toolTip = "An error occurred while rendering '" + reportItem.ModelType.ToString().Replace("Model", "") + "' report item, Click here for more detail";
            }
            if (reportItem != null && reportItem.ParentModel != null && reportItem.ParentModel.ModelType == ModelType.TablixModel)
            {
                this.BorderThickness = new Thickness(1.3);
                this.BorderBrush = ReportingBrushConverter.ConvertFromInvariantString("#D5D8DC");
            }
            this.txtBox_ToolTipText.Text = toolTip;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Initializes a new instance of the ReportingErrorControl class.
        /// </summary>
        /// <param name="rptItem">To pass the rptItem.</param>
        /// <param name="isPrintLayout">To get wether the layout is printLayout or not.</param>
        /// <param name="pageIndex">To get the pageIndex.</param>
        public ReportingErrorControl(BoldReports.RDL.Data.IReportItemModeler rptItem, bool isPrintLayout, int pageIndex)
        {
            this.reportItem = rptItem;
            this.IntializeControl();

            if (!this.reportItem.IsTablixChild)
            {
                this.PreviewMouseLeftButtonDown += Button_Click;
            }
            else
            {
                this.PreviewMouseLeftButtonUp += Button_Click;
            }
        }

        /// <summary>
        /// To check whether the model is a dataRegion or not
        /// </summary>
        /// <param name="modelType">To pass Modeltype in string</param>
        /// <returns>Whether the model is a dataregion or not</returns>
        private bool IsDataRegionModel(string modelType)
        {
            return !(modelType == "LineModel" || modelType == "ImageModel" || modelType == "TextBoxModel" || modelType == "RectangleModel");
        }

        /// <summary>
        /// Raises the show error event with the error details when the button is clicked
        /// </summary>
        /// <param name="sender">To get sender value</param>
        /// <param name="e">To pass the mouse button event args</param>
        private void Button_Click(object sender, MouseButtonEventArgs e)
        {
            ErrorInformation errorInformation = (sender as Button).Tag as ErrorInformation;
            ShowErrorEventArgs eventArgs = new ShowErrorEventArgs()
            {
                Message = errorInformation.Message,
                ErrorCode = errorInformation.Code,
                Detail = errorInformation.Detail,
            };
            if (reportItem != null && reportItem.Model != null)
            {
                reportItem.Model.RaiseShowErrorEvent(eventArgs);
            }
        }

        /// <summary>
        /// To set mouse cursor to Arrow when mouseLeave.
        /// </summary>
        /// <param name="sender">To get sender value</param>
        /// <param name="e">To pass e</param>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Button).Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// To set mouse cursor to Hand when mouseEnter.
        /// </summary>
        /// <param name="sender">To get sender value</param>
        /// <param name="e">To pass e</param>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Button).Cursor = Cursors.Hand;
        }
        #endregion

        #endregion
    }
}
