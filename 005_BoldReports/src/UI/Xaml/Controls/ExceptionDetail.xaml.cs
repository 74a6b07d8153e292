/*
 * Shows an error's message, optional detail and optional code in a WPF dialog, with colors picked
 * by a visual style name and labels localized. The constructor builds the controls, applies the
 * theme, loads localized text and then fills the fields from the ErrorInformation. It keeps the
 * helper link for the hyperlink click handler. The detail toggle swaps its label and shows or
 * collapses the solution panel, closing returns false from the dialog, and a left-button press
 * drags the window.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BoldReports.RDL.Internal;
using BoldReports.Web;
using BoldReports.WPF.Resources;

namespace BoldReports.UI.Xaml.Controls
{
    internal partial class ExceptionDetail : Window
    {
        /// <summary>
        /// Target opened by HyperLink_Clicked; stays empty until the constructor assigns the
        /// helperLink argument.
        /// </summary>
        private string Hyperlink = string.Empty;
        public ExceptionDetail(ErrorInformation errorInformation, string helperLink, string visualStyle)
        {
            // Must run before anything else here, because the named controls used below are
            // created by it and are null until then.
            InitializeComponent();
            ApplyDialogTheme(visualStyle);
            UpdateResources();
            tbx_Solution.Text = errorInformation.Detail;
            Hyperlink = helperLink;
            tbx_ErrorMessage.AppendText(errorInformation.Message);
            // With no detail text the toggle is hidden, so the user cannot open an empty solution
            // panel.
            if (string.IsNullOrEmpty(errorInformation.Detail))
            {
                toggle_ShowDetail.Visibility = Visibility.Collapsed;
            }
            // An empty code hides the whole code block; otherwise the code text becomes a
            // TextBlock inline inside the hyperlink.
            if (string.IsNullOrEmpty(errorInformation.Code))
            {
                stpnl_CodeBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock block = new TextBlock();
                block.Text = errorInformation.Code;
                hyperlink_ErrorCode.Inlines.Add(block);
            }
        }

        /// <summary>
        /// Method used for updating localized resources.
        /// </summary>
        void UpdateResources()
        {
            toggle_ShowDetail.Content = SR.GetString(CultureInfo.CurrentUICulture, "ShowDetails");
            dialogTitle.Text = SR.GetString(CultureInfo.CurrentUICulture, "ErrorDetailsText");
            tbx_ErrorCode.Text = SR.GetString(CultureInfo.CurrentUICulture, "ErrorCodeText");
            buttonOk.Content = SR.GetString(CultureInfo.CurrentUICulture, "OkButtonText");
        }

        private void ApplyDialogTheme(string visualStyle)
        {
            // Comparisons are exact and case-sensitive, so an unknown or null style changes
            // nothing and the XAML defaults stay. The Blend and Office2010Black/Blue branches also
            // lighten the close glyph and the title.
            if (visualStyle == "Metro")
            {
                grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#EAEAE9"));
            }
            else if (visualStyle == "Blend")
            {
                btn_ClosePath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                dialogTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#717171"));
            }
            else if (visualStyle == "Office2010Black")
            {
                btn_ClosePath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                dialogTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A1A1A1"));
            }
            else if (visualStyle == "Office2010Blue")
            {
                btn_ClosePath.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                dialogTitle.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FBFCFC"));
                grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D2E0EF"));
            }
            else if (visualStyle == "Office2010Silver")
            {
               grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E9ECEF"));
            }
            else if (visualStyle == "Office2013")
            {
                grd_layout.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7790BF"));
            }
        }

        void ShowSolutionDetails(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; GetValueOrDefault treats null as unchecked, so an
            // indeterminate toggle collapses the panel.
            if (toggle_ShowDetail.IsChecked.GetValueOrDefault())
            {
                toggle_ShowDetail.Content = SR.GetString(CultureInfo.CurrentUICulture, "HideDetails");
                stpnl_Solution.Visibility = Visibility.Visible;
            }
            else
            {
                toggle_ShowDetail.Content = SR.GetString(CultureInfo.CurrentUICulture, "ShowDetails");
                stpnl_Solution.Visibility = Visibility.Collapsed;
            }
        }

        void CloseDialog(object sender, RoutedEventArgs e)
        {
            // Makes ShowDialog return false to the caller.
            this.DialogResult = false;
            this.Close();
        }

        private void HyperLink_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the operating system open the link with its default
                // handler. Without it, a URL would be started as an executable path and fail.
                Process.Start(new ProcessStartInfo(Hyperlink) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty or unopenable link, is logged with this code
                // instead of escaping the click handler.
                ReportUtil.LogUnknownException(null, "RE0588", "hyperlink - click", ex, "HyperLink_Clicked", "ExceptionDetail");
            }
        }

        private void ShowHideDetail_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hand cursor while the pointer is over the show/hide toggle.
            this.Cursor  = System.Windows.Input.Cursors.Hand;
        }

        private void ShowHideDetail_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Null clears the window's own cursor, so the default applies again.
            this.Cursor = null;
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove moves the window with the mouse and is only valid while the left button is
            // down, which this handler guarantees.
            this.DragMove();
        }
    }
}
