/*
 * Turns a laid-out custom report item into the JSON model the report viewer client receives.
 * GetModel runs on an existing instance and builds a separate new model, but it reads that
 * instance's EmbedImageData and ResourceHandler. It first copies identity flags and border sides
 * and works out a border width for each side. It then takes position and size either from the item
 * itself or from its page layout, and adds background, tooltip, action, direction and image data.
 * Because the image step uses the computed size, it must run after it. UpdateClientInfo attaches
 * toggle details last. Dispose releases the nested border, toggle and sorting objects before
 * calling the base Dispose.
 */
#define CODE_ANALYSIS
/// <summary>
/// Represents a EJ2 serializable JSON models for Custom report item
/// </summary>
namespace BoldReports.Serialization.JsonModels
{
    using BoldReports.RDL.Layout;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Data;
    using DrillThroughClientModel = BoldReports.Web.ReportViewer.Internal.DrillDownClientModel;
    using SortingModel = BoldReports.Web.ReportViewer.Internal.SortingModel;
    using System.Diagnostics.CodeAnalysis;
    using BoldReports.RDL.DOM;
    using Syncfusion.XlsIO;
    using Syncfusion.XlsIO.Implementation;
    using System;
    using BoldReports.Web.ReportViewer.Internal;

    /// <summary>
    /// Defines the serializable JSON object for Custom report item. 
    /// </summary>
    public class CustomReportItemJsonModel : ReportItemBaseModel
    {
        #region Private Members

        internal bool IsHeaderFooter;

        #endregion

        #region public members

        /// <summary>
        /// Get the padding information.
        /// </summary>
        public ThicknessExval Padding { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the direction.
        /// </summary>
        public string Direction { get; set; }

        /// <summary>
        /// Gets or sets the background image.
        /// </summary>
        public string BackgroundImage { get; set; }

        /// <summary>
        /// Gets or sets the background image source.
        /// </summary>
        public string BackgroundSrc { get; set; }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the border details.
        /// </summary>
        public BorderVal Border { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the ActionInfo.
        /// </summary>

        public string TextboxActionInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the vertical alignment.
        /// </summary>
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the writing mode.
        /// </summary>
        public string WritingMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the document map.
        /// </summary>
        public string DocumentMap { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the toggle info.
        /// </summary>
        public DrillDownClientModel ToggleInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the tool tip.       
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the image resource URL.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056: URI properties should not be strings")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the sorting.
        /// </summary>
        public SortingModel Sorting { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether textbox toggled or not.
        /// </summary>
        public bool IsToggle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether tablix as no row message.
        /// </summary>
        public bool IsNoRowMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the action information.
        /// </summary>
        public ItemModels.ReportActionInfoExpVal ActionInfo { get; set; }

        internal int Pagenumber = -1;
        internal int TotalPages = -1;
       

        #endregion
        #region Internal methods

        /// <summary>
        /// Writes onto the jsonModel argument rather than this instance, and does nothing unless
        /// criModel is non-null and marked as a toggle. A tablix child toggles through its tablix
        /// name, and any other item through its own name. ParentName is left empty when the parent
        /// is the tablix itself.
        /// </summary>
        internal void UpdateClientInfo(CustomReportItemJsonModel jsonModel, CustomReportItemModel criModel, int row, int col, int pageIndex, string tablixName, string parentName)
        {
            if (criModel != null && criModel.IsToggle)
            {
                string _toggleName = criModel.IsTablixChild ? tablixName : criModel.Name;
                jsonModel.ToggleInfo = new DrillDownClientModel() { ToggleName = _toggleName, IsTablixModel = criModel.IsTablixChild, RowNo = row, ColNo = col, ParentName = tablixName == parentName ? string.Empty : parentName, PageIndex = pageIndex };
            }
        }

        /// <summary>
        /// The model argument is expected to be a CustomReportItemModel, because criModel is used
        /// without a null check. The instance this runs on only supplies EmbedImageData,
        /// ResourceHandler and the image helpers, and the returned object is a new model.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode)
        {
            CustomReportItemJsonModel crijModel = new CustomReportItemJsonModel();
            CustomReportItemModel criModel = model as CustomReportItemModel;

            // Each side starts at zero, so a missing border takes nothing off the size computed
            // below.
            double borderLeftWidth = 0;
            double borderRightWidth = 0;
            double borderTopWidth = 0;
            double borderBottomWidth = 0;

            crijModel.Name = model.Name;
            crijModel.ItemName = model.ItemName;
            crijModel.ItemType = "CustomReportItemModel";
            crijModel.Hidden = model.Hidden;
            crijModel.IsTablixChild = criModel.IsTablixChild;
            crijModel.DocumentMap = criModel.DocumentMapLabel;
            crijModel.IsNoRowMessage = criModel.IsNoRowMessage;
            crijModel.EmbedImageData = EmbedImageData;
            crijModel.ErrorInformation = model.ErrorInformation;
            // The choice between print and on-screen layout only matters in the branch that does
            // not position the item as a direct tablix child.
            LayoutReportItemModel layoutReportModel = isPrintMode ? criModel.PrintPageInfo : criModel.PageInfo;

            if (criModel.ItemProperties != null && criModel.ItemProperties.Border != null)
            {
                crijModel.Border = new BorderVal();
                if (criModel.ItemProperties.Border.Default != null)
                {
                    crijModel.Border.Default = GetBorderProperties(criModel.ItemProperties.Border.Default);
                    // The Default border first sets all four widths, or zero when its style is
                    // None. Each explicit side then overrides its own width, unless that side's
                    // style is None, in which case it keeps the default. Example: Default Solid 2,
                    // TopBorder Dashed 3 and LeftBorder None give top 3, left 2, right 2 and
                    // bottom 2.
                    double _borderWidth = criModel.ItemProperties.Border.Default.BorderStyle != BorderStyles.None ? crijModel.Border.Default.Thickness : 0;
                    borderBottomWidth = _borderWidth;
                    borderTopWidth = _borderWidth;
                    borderRightWidth = _borderWidth;
                    borderLeftWidth = _borderWidth;
                }
                if (criModel.ItemProperties.Border.TopBorder != null)
                {
                    crijModel.Border.TopBorder = GetBorderProperties(criModel.ItemProperties.Border.TopBorder);
                    borderTopWidth = criModel.ItemProperties.Border.TopBorder.BorderStyle != BorderStyles.None ? crijModel.Border.TopBorder.Thickness : borderTopWidth;
                }
                if (criModel.ItemProperties.Border.RightBorder != null)
                {
                    crijModel.Border.RightBorder = GetBorderProperties(criModel.ItemProperties.Border.RightBorder);
                    borderRightWidth = criModel.ItemProperties.Border.RightBorder.BorderStyle != BorderStyles.None ? crijModel.Border.RightBorder.Thickness : borderRightWidth;
                }
                if (criModel.ItemProperties.Border.BottomBorder != null)
                {
                    crijModel.Border.BottomBorder = GetBorderProperties(criModel.ItemProperties.Border.BottomBorder);
                    borderBottomWidth = criModel.ItemProperties.Border.BottomBorder.BorderStyle != BorderStyles.None ? crijModel.Border.BottomBorder.Thickness : borderBottomWidth;
                }
                if (criModel.ItemProperties.Border.LeftBorder != null)
                {
                    crijModel.Border.LeftBorder = GetBorderProperties(criModel.ItemProperties.Border.LeftBorder);
                    borderLeftWidth = criModel.ItemProperties.Border.LeftBorder.BorderStyle != BorderStyles.None ? crijModel.Border.LeftBorder.Thickness : borderLeftWidth;
                }
            }
            // A direct tablix child uses its own coordinates, with border widths taken off the
            // size. Items nested deeper in a tablix, and items outside a tablix, use the layout's
            // actual values instead.
            if (criModel.IsTablixChild && !criModel.IsTablixInnerChild)
            {
                crijModel.Top = criModel.Top;
                crijModel.Left = criModel.Left;
                // Each width is truncated to an int before subtracting. Example: Height 50 with
                // top and bottom borders of 1.5 gives 50 - (1 + 1) = 48.
                crijModel.Height = criModel.Height - ((int)borderTopWidth + (int)borderBottomWidth);
                crijModel.Width = criModel.Width - ((int)borderLeftWidth + (int)borderRightWidth);
            }
            else
            {
                crijModel.Top = layoutReportModel.ActualTop;
                crijModel.Left = layoutReportModel.ActualLeft;
                crijModel.Height = layoutReportModel.ActualHeight;
                crijModel.Width = layoutReportModel.ActualWidth;
            }
            if (criModel.ItemProperties != null)
            {
                if (!string.IsNullOrEmpty(criModel.ItemProperties.BackGroundColor))
                {
                    // A nine-character value starting with "#" loses the two characters after "#"
                    // and is lowercased. For example, "#FF00AAFF" becomes "#00aaff". The result is
                    // written back into the source item's properties, so a later call sees seven
                    // characters and leaves the value as it is.
                    if (criModel.ItemProperties.BackGroundColor.StartsWith("#") && criModel.ItemProperties.BackGroundColor.Length == 9)
                    {
                        criModel.ItemProperties.BackGroundColor = "#" + criModel.ItemProperties.BackGroundColor.Substring(3).ToLower();
                    }
                    crijModel.BackgroundColor = criModel.ItemProperties.BackGroundColor;
                }
                if (!string.IsNullOrEmpty(criModel.ItemProperties.ToolTip))
                {
                    crijModel.ToolTip = criModel.ItemProperties.ToolTip;
                }
                if (criModel.ItemProperties.ItemActionInfo != null)
                {
                    crijModel.ActionInfo = criModel.ItemProperties.ItemActionInfo;
                    // When a bookmark link is present, the report model resolves it into
                    // BookmarkInfo, which the client uses for navigation.
                    if (!string.IsNullOrEmpty(criModel.ItemProperties.ItemActionInfo.BookmarkLink))
                    {
                        crijModel.ActionInfo.BookmarkInfo = criModel.Model.GetBookMarkLink(criModel.ItemProperties.ItemActionInfo.BookmarkLink);
                    }
                }
                // Left-to-right is the default here, so Direction stays null for LTR items and
                // only other directions are sent.
                if (criModel.ItemProperties.Direction != BoldReports.RDL.DOM.Direction.LTR)
                {
                    crijModel.Direction = criModel.ItemProperties.Direction.ToString();
                }
                // Only embedded background images are resolved into BackgroundSrc. Any other
                // source leaves it null.
                if (criModel.ItemProperties.BackgroundImage != null && criModel.ItemProperties.BackgroundImage.ImageSource == Source.Embedded)
                {
                    crijModel.BackgroundSrc = GetEmbeddedImageResource(criModel.ItemProperties.BackgroundImage.ImageValue, criModel.Model);
                }
                crijModel.VerticalAlign = criModel.ItemProperties.VerticalAlignment.ToString();
            }
            if (criModel.ImageData != null && this.ResourceHandler != null)
            {
                // The image is inlined as Base64 only when EmbedImageData is set and one of three
                // conditions holds: request limiting is on, storage settings exist, or page
                // creation is not Default. Otherwise it is registered through the resource handler
                // as a PNG sized with the width and height computed above.
                if ((ReportViewerInternalHelper.enableRequestLimiting || model.Model.StorageSettings != null || ((criModel.Model != null && model.Model.PerformanceSetting != null) && model.Model.PerformanceSetting.PageCreation != RDL.Data.PageCreation.Default)) && EmbedImageData)
                {
                    crijModel.ImageUrl = System.Convert.ToBase64String(criModel.ImageData);
                }
                else
                {
                    crijModel.ImageUrl = this.GetImageResource(criModel.ImageData, criModel.Name, crijModel.Width, crijModel.Height, RDL.Internal.ImageFormats.Png);
                }
            }
            // Passing the same name as tablix and parent, with -1 for row, column and page, makes
            // any toggle info carry an empty ParentName and no cell position.
            UpdateClientInfo(crijModel, criModel, -1, -1, -1, "reportItem", "reportItem");
            return crijModel;
        }

        /// <summary>
        /// Copies brush, thickness and radius as they are, and turns the style enum into its name
        /// string for the client.
        /// </summary>
        private BorderProperties GetBorderProperties(RDL.ItemModel.BorderExpvalProperties border)
        {
            BorderProperties borderProperties = new BorderProperties();
            borderProperties.BorderBrush = border.BorderBrush;
            borderProperties.BorderStyle = border.BorderStyle.ToString();
            borderProperties.Thickness = border.Thickness;
            borderProperties.BorderRadius = border.BorderRadius;
            return borderProperties;
        }


        #endregion
        #region dispose
        /// <summary>
        /// Clear the private members used in report control.
        /// </summary>
        public override void Dispose()
        {
            // The nested Border, ToggleInfo and Sorting objects are disposed before their
            // references are cleared. base.Dispose runs last, after this class's own fields are
            // released. Sorting is not set by GetModel, so it is only disposed when another caller
            // assigned it.
            this.ActionInfo = null;
            this.Direction = null;
            this.BackgroundImage = null;
            this.BackgroundSrc = null;
            this.BackgroundColor = null;
            this.TextboxActionInfo = null;
            this.VerticalAlign = null;
            this.WritingMode = null;
            this.DocumentMap = null;
            this.ToolTip = null;
            this.ImageUrl = null;
            this.Padding = null;
            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }
            if (this.ToggleInfo != null)
            {
                this.ToggleInfo.Dispose();
                this.ToggleInfo = null;
            }
            if (this.Sorting != null)
            {
                this.Sorting.Dispose();
                this.Sorting = null;
            }
            base.Dispose();
        }
        #endregion
    }
}
