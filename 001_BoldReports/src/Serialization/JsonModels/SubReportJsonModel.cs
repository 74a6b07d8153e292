/*
 * Converts one sub report's layout model into a serializable model for a single rendered page, in
 * either the interactive or the print layout. GetModel looks up which page slice the requested
 * page maps to through GetPage, sets position and size, copies padding, font, alignment and border
 * values, and returns a new instance instead of filling this one. InnerReportItems then fills that
 * returned instance's child array, handing each child item to the converter for its model type.
 * Both methods share _subReportModel, _currentPage, IsPrintMode and subReportJsonModel, so
 * GetModel must run first. Callers set isHeader and TablixCurrentPage before calling
 * InnerReportItems.
 */
namespace BoldReports.Serialization.JsonModels
{
    using System.Collections.Generic;
    using RDL.ItemModel;
    using RDL.Internal;
    using RDL.Layout;
    using RDL.Data;
    using Web;
    using System;

    /// <summary>
    /// Represents the sub report json model.
    /// </summary>
    internal class SubReportJsonModel : ReportItemBaseModel
    {
        #region Fields
        /// <summary>
        /// Page slice index that GetPage derives from _pageNo. It indexes PageSizes, decides the
        /// Left and Top offsets, and is passed on to child converters.
        /// </summary>
        private int _currentPage = 0;

        /// <summary>
        /// Page number received by GetModel, kept so GetPage can map it to a slice index.
        /// </summary>
        private int _pageNo;

        /// <summary>
        /// Source layout model cast from GetModel's argument. Every later member reads it, so it
        /// must be assigned before GetPage, PageSizes or InnerReportItems are used.
        /// </summary>
        private SubReportModel _subReportModel;

        /// <summary>
        /// When true, InnerReportItems reads the sub report's own ReportItemModelers instead of the
        /// per-page collection stored in the page factory dictionaries.
        /// </summary>
        internal bool isHeader = false;

        /// <summary>
        /// Fresh instance that GetModel fills and returns. InnerReportItems writes the child models
        /// into this object, not into the current one, so the current object acts as a builder and
        /// the returned object carries the data.
        /// </summary>
        private SubReportJsonModel subReportJsonModel;
        #endregion
        #region Properties        
        /// <summary>
        /// GetModel overwrites this from its isPrintMode argument. It selects print or interactive
        /// page sizes, page mapping and page dictionaries throughout the class.
        /// </summary>
        internal bool IsPrintMode { get; set; }

        /// <summary>
        /// Key into the PageModelFactory page dictionaries used by InnerReportItems. It is passed
        /// unchanged to nested sub report converters.
        /// </summary>
        internal int TablixCurrentPage { get; set; }

        /// <summary>
        /// Chooses the print page size list in print mode and the interactive list otherwise. It
        /// dereferences _subReportModel, so it is only usable after GetModel has assigned it.
        /// </summary>
        internal List<ReportPageInfo> PageSizes
        {
            get
            {
                if (!IsPrintMode)
                {
                    return _subReportModel.PageSizes;
                }
                return _subReportModel.PrintPageSizes;
            }
        }
        /// <summary>
        /// Gets or sets the layout tooltip of the sub report.
        /// </summary>
        /// <value>The layout tooltip.</value>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the layout zindex of the sub report.
        /// </summary>
        /// <value>The layout zindex.</value>
        public int Zindex { get; set; }
        /// <summary>
        /// Gets or sets the layout padding of the sub report.
        /// </summary>
        /// <value>The layout padding.</value>
        public ThicknessExval Padding { get; set; }

        /// <summary>
        /// Gets or sets the layout VerticalAlign of the sub report.
        /// </summary>
        /// <value>The layout VerticalAlign.</value>
        public string VerticalAlign { get; set; }

        /// <summary>
        /// Gets or sets the layout border of the sub report.
        /// </summary>
        /// <value>The layout border.</value>
        public BorderVal Border { get; set; }

        /// <summary>
        /// Gets or sets the layout BackgroundColor of the sub report.
        /// </summary>
        /// <value>The layout BackgroundColor.</value>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the layout DocumentMapLabel of the sub report.
        /// </summary>
        /// <value>The layout DocumentMapLabel.</value>
        public string DocumentMapLabel { get; set; }

        /// <summary>
        /// Gets or sets the layout model of the sub report.
        /// </summary>
        public ReportItemBaseModel[] ReportItemModels { get; set; }

        /// <summary>
        /// Gets or sets the NoRowsMessage of the SubReport.
        /// </summary>
        /// <value> The layout NoRowsMessage.</value>
        public string NoRowsMessage { get; set; }

        /// <summary>
        /// Gets or sets the layout Style of the sub report.
        /// </summary>
        /// <value>The layout Style.</value>
        public StyleEval Style { get; set; }

        /// <summary>
        /// Gets or sets the layout TextAlign of the sub report.
        /// </summary>
        /// <value>The layout TextAlign.</value>
        public string TextAlign { get; set; }

        /// <summary>
        /// Gets or sets the text LineHeight of the sub report.
        /// </summary>
        /// <value>The text LineHeight.</value>
        public double LineHeight { get; set; }

        /// <summary>
        /// Gets or sets the Direction of the sub report.
        /// </summary>
        /// <value>The Direction value.</value>
        public double Direction { get; set; }

        /// <summary>
        /// Gets or sets the Calendar of the sub report.
        /// </summary>
        /// <value>The Calendar.</value>
        public string Calendar { get; set; }

        /// <summary>
        /// Gets or sets the NumeralLanguage of the sub report.
        /// </summary>
        /// <value>The NumeralLanguage.</value>
        public string NumeralLanguage { get; set; }

        /// <summary>
        /// Gets or sets the TextEffect value of the sub report.
        /// </summary>
        /// <value>The Layout TextEffect value.</value>
        public string TextEffect { get; set; }
                /// <summary>
        /// Gets or sets the BackgroundHatchType value of the sub report.
        /// </summary>
        /// <value>The Layout BackgroundHatchType value.</value>
        public string BackgroundHatchType { get; set; }

        /// <summary>
        /// Gets or sets the Shadow color value of the sub report.
        /// </summary>
        /// <value>The Layout ShadowColor value.</value>
        public string ShadowColor { get; set; }
        #endregion

        #region Constructor

        #endregion
        #region Methods

        /// <summary>
        /// Maps a page number to a slice index through the BelongsTo dictionary of the layout for
        /// the current mode, returning -1 when the number is not a key. For example, with BelongsTo
        /// {5→1}, GetPage(5) returns 1 and GetPage(6) returns -1. It reads IsPrintMode and
        /// _subReportModel, so both must be set first.
        /// </summary>
        internal int GetPage(int page)
        {
            Dictionary<int, int> pageInfo = null;
            if (IsPrintMode)
            {
                pageInfo = _subReportModel.PrintPageInfo.BelongsTo;
            }
            else
            {
                pageInfo = _subReportModel.PageInfo.BelongsTo;
            }

            if (pageInfo.ContainsKey(page))
            {
                return pageInfo[page];
            }

            return -1;
        }

        /// <summary>
        /// Builds the returned model for one page. model is expected to be a SubReportModel,
        /// because the cast result is dereferenced without a check. Each call replaces the
        /// builder's state, so one builder instance serves only the most recent call when
        /// InnerReportItems follows.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode, int pageno)
        {
            subReportJsonModel = new SubReportJsonModel();
            IsPrintMode = isPrintMode;
            _pageNo = pageno;
            _subReportModel = model as SubReportModel;

            // This has to come after the three assignments above, because GetPage reads both
            // IsPrintMode and _subReportModel.
            _currentPage = GetPage(_pageNo);

            //Set Name, ItemName, ItemType
            subReportJsonModel.Name = model.Name;
            subReportJsonModel.ItemName = model.ItemName;
            // The item type is a fixed string, not taken from the model, so every instance built
            // here reports the sub report type.
            subReportJsonModel.ItemType = "SubReportModel";
            subReportJsonModel.IsTablixChild = model.IsTablixChild;

            //Set EmbedImageData
            subReportJsonModel.EmbedImageData = EmbedImageData;

            //set error messages
            subReportJsonModel.ErrorInformation = model.ErrorInformation;

            // Layout for the active mode. A null value means no paginated layout exists for this
            // sub report in that mode.
            LayoutReportItemModel _layout = IsPrintMode ? _subReportModel.PrintPageInfo : _subReportModel.PageInfo;
            // Items inside a tablix, and sub reports nested in another sub report that have no
            // layout for this mode, keep their design-time size and position converted to pixels.
            // All other cases use the paginated layout for the current slice.
            if (_subReportModel.IsTablixChild || (_subReportModel.IsSubReportChild && _layout == null))
            {
                subReportJsonModel.Height = _subReportModel.Height.GetPixel();
                subReportJsonModel.Width = _subReportModel.Width.GetPixel();
                subReportJsonModel.Top = _subReportModel.Top.GetPixel();
                subReportJsonModel.Left = _subReportModel.Left.GetPixel();
            }
            else
            {
                // Print layout can lay slices out in columns, so offsets depend on the slice's
                // place in that grid.
                if (IsPrintMode)
                {
                    // Only a slice whose index is a multiple of the column count keeps the actual
                    // left offset. With PrintPageColumnCount 3, slices 0 and 3 get ActualLeft and
                    // slices 1, 2 and 4 get 0.
                    subReportJsonModel.Left = (int)((_currentPage % _subReportModel.PrintPageColumnCount) == 0 ? _subReportModel.PrintPageInfo.ActualLeft : 0);
                    // Only slices in the first row keep the actual top offset. With
                    // PrintPageColumnCount 3, slices 0 to 2 get ActualTop and slice 3 onward get
                    // 0.
                    subReportJsonModel.Top = (int)((_currentPage < _subReportModel.PrintPageColumnCount) ? _subReportModel.PrintPageInfo.ActualTop : 0);
                }
                else
                {
                    // Interactive layout keeps the left offset on every slice, but only slice 0
                    // keeps the top offset, so continuation slices start at the top of their page.
                    subReportJsonModel.Left = (int)_subReportModel.PageInfo.ActualLeft;
                    subReportJsonModel.Top = (int)((_currentPage == 0) ? _subReportModel.PageInfo.ActualTop : 0);
                }
                // Size comes from the slice's own page size entry, so a sub report that spans
                // pages can have a different height and width on each page.
                subReportJsonModel.Height = PageSizes[_currentPage].Height.GetPixel();
                subReportJsonModel.Width = PageSizes[_currentPage].Width.GetPixel();
            }

            //Set BackgroundColor
            if (_subReportModel.SubReportItemExpVal.BackgroundColor != null)
            {
                subReportJsonModel.BackgroundColor = _subReportModel.SubReportItemExpVal.BackgroundColor;
            }
            //Set Style
            if (_subReportModel.SubReportItemExpVal != null)
            {
                // Padding, Style and Font are created whenever expression values exist, even if
                // every individual value below is null. Consumers then receive empty objects
                // rather than null.
                subReportJsonModel.Padding = new ThicknessExval();
                subReportJsonModel.Style = new StyleEval();
                subReportJsonModel.Style.Font = new FontEval();

                // Each padding side is set only when present, converted through its PixelValue.
                // Missing sides keep the default of the new ThicknessExval.
                if (_subReportModel.SubReportItemExpVal.PaddingTop != null)
                {
                    subReportJsonModel.Padding.Top = _subReportModel.SubReportItemExpVal.PaddingTop.PixelValue.GetPixel();
                }
                if (_subReportModel.SubReportItemExpVal.PaddingRight != null)
                {
                    subReportJsonModel.Padding.Right = _subReportModel.SubReportItemExpVal.PaddingRight.PixelValue.GetPixel();
                }
                if (_subReportModel.SubReportItemExpVal.PaddingBottom != null)
                {
                    subReportJsonModel.Padding.Bottom = _subReportModel.SubReportItemExpVal.PaddingBottom.PixelValue.GetPixel();
                }
                if (_subReportModel.SubReportItemExpVal.PaddingLeft != null)
                {
                    subReportJsonModel.Padding.Left = _subReportModel.SubReportItemExpVal.PaddingLeft.PixelValue.GetPixel();
                }

                if (_subReportModel.SubReportItemExpVal.FontFamily != null)
                {
                    subReportJsonModel.Style.Font.FontFamily = _subReportModel.SubReportItemExpVal.FontFamily;
                }
                if (_subReportModel.SubReportItemExpVal.FontSize != null)
                {
                    // Font size goes through the same pixel conversion as padding, not the raw
                    // expression value.
                    subReportJsonModel.Style.Font.FontSize = _subReportModel.SubReportItemExpVal.FontSize.PixelValue.GetPixel();
                }
                if (_subReportModel.SubReportItemExpVal.FontStyle != null)
                {
                    subReportJsonModel.Style.Font.FontStyle = _subReportModel.SubReportItemExpVal.FontStyle.ToString();
                }
                if (_subReportModel.SubReportItemExpVal.FontWeight != null)
                {
                    subReportJsonModel.Style.Font.FontWeight = _subReportModel.SubReportItemExpVal.FontWeight.ToString();
                }
                if (_subReportModel.SubReportItemExpVal.Color != null)
                {
                    subReportJsonModel.Style.TextColor = _subReportModel.SubReportItemExpVal.Color;
                }
                if (_subReportModel.SubReportItemExpVal.Format != null)
                {
                    subReportJsonModel.Style.Format = _subReportModel.SubReportItemExpVal.Format;
                }
                if (_subReportModel.SubReportItemExpVal.TextDecoration != null)
                {
                    // Comparison uses the lowercased value. "Baseline" becomes "underline",
                    // "LineThrough" becomes "line-through", and any unlisted value becomes "none".
                    var textDecoration = _subReportModel.SubReportItemExpVal.TextDecoration.ToLower();
                    if (textDecoration == "underline" || textDecoration == "baseline")
                    {
                        subReportJsonModel.Style.TextDecoration = "underline";
                    }
                    else if (textDecoration == "overline")
                    {
                        subReportJsonModel.Style.TextDecoration = "overline";
                    }
                    else if (textDecoration == "strikethrough" || textDecoration == "linethrough")
                    {
                        subReportJsonModel.Style.TextDecoration = "line-through";
                    }
                    else
                    {
                        subReportJsonModel.Style.TextDecoration = "none";
                    }
                }
                if (_subReportModel.SubReportItemExpVal.TextAlign != null)
                {
                    // Only center and right survive, and they keep their original casing. "Center"
                    // stays "Center", while "Justify" or "General" becomes "left".
                    subReportJsonModel.TextAlign = _subReportModel.SubReportItemExpVal.TextAlign.ToLower() == "center" || _subReportModel.SubReportItemExpVal.TextAlign.ToLower() == "right" ? _subReportModel.SubReportItemExpVal.TextAlign : "left";
                }
                if (_subReportModel.SubReportItemExpVal.VerticalAlign != null)
                {
                    // "Default" in any casing becomes "middle"; any other value passes through
                    // unchanged.
                    subReportJsonModel.VerticalAlign = (_subReportModel.SubReportItemExpVal.VerticalAlign.ToLower() == "default") ? "middle" : _subReportModel.SubReportItemExpVal.VerticalAlign;
                }
                if (_subReportModel.SubReportItemExpVal.LineHeight != null)
                {
                    subReportJsonModel.LineHeight = _subReportModel.SubReportItemExpVal.LineHeight.PixelValue.GetPixel();
                }
            }
            //Set ToolTip
            if (_subReportModel.SubReportItemExpVal.ToolTip != null)
            {
                subReportJsonModel.ToolTip = _subReportModel.SubReportItemExpVal.ToolTip;
            }
            //Set DocumentMapLabel
            if (_subReportModel.SubReportItemExpVal.DocumentMapLabel != null)
            {
                subReportJsonModel.DocumentMapLabel = _subReportModel.SubReportItemExpVal.DocumentMapLabel;
            }

            //Set Bookmark value
            subReportJsonModel.Bookmark = _subReportModel.SubReportItemExpVal.Bookmark;
            // Bookmark and Zindex are copied without a null check, unlike the optional values
            // around them.
            subReportJsonModel.Zindex = _subReportModel.SubReportItemExpVal.Zindex;
            // A new BorderVal is created only when border values exist. Each side is converted
            // only if present, so absent sides stay null.
            if (_subReportModel.SubReportItemExpVal.Border != null)
            {
                subReportJsonModel.Border = new BorderVal();
                if (_subReportModel.SubReportItemExpVal.Border.Default != null)
                {
                    subReportJsonModel.Border.Default = GetBorderModel(_subReportModel.SubReportItemExpVal.Border.Default);
                }
                if (_subReportModel.SubReportItemExpVal.Border.TopBorder != null)
                {
                    subReportJsonModel.Border.TopBorder = GetBorderModel(_subReportModel.SubReportItemExpVal.Border.TopBorder);
                }
                if (_subReportModel.SubReportItemExpVal.Border.RightBorder != null)
                {
                    subReportJsonModel.Border.RightBorder = GetBorderModel(_subReportModel.SubReportItemExpVal.Border.RightBorder);
                }
                if (_subReportModel.SubReportItemExpVal.Border.BottomBorder != null)
                {
                    subReportJsonModel.Border.BottomBorder = GetBorderModel(_subReportModel.SubReportItemExpVal.Border.BottomBorder);
                }
                if (_subReportModel.SubReportItemExpVal.Border.LeftBorder != null)
                {
                    subReportJsonModel.Border.LeftBorder = GetBorderModel(_subReportModel.SubReportItemExpVal.Border.LeftBorder);
                }
            }
            return subReportJsonModel;
        }

        /// <summary>
        /// Converts the sub report's child items for the current slice into serializable models and
        /// stores them on the instance GetModel returned. It depends on GetModel having set
        /// _subReportModel, _currentPage and subReportJsonModel, and on the caller having set
        /// isHeader and TablixCurrentPage.
        /// </summary>
        internal void InnerReportItems()
        {
            ReportModelContentCollection _temsModel ;
            // Picks the item source: the sub report's own items when isHeader is set, otherwise
            // the page entry at TablixCurrentPage in the print or interactive page dictionary.
            if (isHeader)
            {
                _temsModel = _subReportModel.ReportItemModelers;
            }
            else if(IsPrintMode)
            {
                _temsModel = _subReportModel.PageModelFactory.PrintLayoutPageDictionary[TablixCurrentPage].ReportModelCollection;
            }
            else
            {
                _temsModel = _subReportModel.PageModelFactory.PageDictionary[TablixCurrentPage].ReportModelCollection;
            }

            // Children are converted only for a sub report inside a tablix that is not an inner
            // tablix child, and only for a non-empty collection. In every other case
            // ReportItemModels on the returned instance is left untouched.
            if (_subReportModel.IsTablixChild && !_subReportModel.IsTablixInnerChild && _temsModel != null && _temsModel.Count > 0)
            {
                // The array is sized to the item count, so slot i matches item i. An item of an
                // unlisted model type, or one whose conversion throws, leaves a null in its slot.
                subReportJsonModel.ReportItemModels = new ReportItemBaseModel[_temsModel.Count];
                for (int i = 0; i < _temsModel.Count; i++)
                {
                    IReportItemModeler _ireport = _temsModel[i];

                    // Each item is converted in its own try block, so one failing child is
                    // recorded and the loop continues with the remaining children.
                    try
                    {
                        // Each branch follows the same pattern: create the converter for the model
                        // type, pass on the client and image flags, convert, keep only the
                        // returned model, then dispose the converter.
                        if (_ireport.ModelType == ModelType.TextBoxModel)
                        {
                            TextBoxJsonModel _textBox = new TextBoxJsonModel();
                            _textBox.IsClient = IsClient;
                            _textBox.EmbedImageData = EmbedImageData;
                            // Text boxes receive the slice index so their output matches the page
                            // being built.
                            subReportJsonModel.ReportItemModels[i] = _textBox.GetModel(_ireport, IsPrintMode, _currentPage);
                            _textBox.Dispose();
                            _textBox = null;
                        }
                        else if (_ireport.ModelType == ModelType.ImageModel)
                        {
                            ImageJsonModel _image = new ImageJsonModel();
                            _image.IsClient = IsClient;
                            _image.EmbedImageData = EmbedImageData;
                            _image.ResourceHandler = this.ResourceHandler;
                            // Image, custom item, rectangle, tablix and sub report converters also
                            // receive the resource handler.
                            subReportJsonModel.ReportItemModels[i] = _image.GetModel(_ireport, IsPrintMode);
                            _image.Dispose();
                            _image = null;
                        }
                        //Custom Reportitem support
                        else if (_ireport.ModelType == ModelType.CustomReportItemModel)
                        {
                            CustomReportItemJsonModel _customreport = new CustomReportItemJsonModel();
                            _customreport.IsClient = IsClient;
                            _customreport.EmbedImageData = EmbedImageData;
                            _customreport.ResourceHandler = this.ResourceHandler;
                            subReportJsonModel.ReportItemModels[i] = _customreport.GetModel(_ireport, IsPrintMode);
                            _customreport.Dispose();
                            _customreport = null;
                        }
                        else if (_ireport.ModelType == ModelType.RectangleModel)
                        {
                            RectangleJsonModel _rect = new RectangleJsonModel();
                            _rect.IsClient = IsClient;
                            _rect.EmbedImageData = EmbedImageData;
                            _rect.ResourceHandler = this.ResourceHandler;
                            // The rectangle converter gets the mode and slice both as properties
                            // and as GetModel arguments.
                            _rect.IsPrintMode = IsPrintMode;
                            _rect.CurrentPage = _currentPage;
                            subReportJsonModel.ReportItemModels[i] = _rect.GetModel(_ireport, this.IsPrintMode, _currentPage);
                            _rect.Dispose();
                            _rect = null;
                        }
                        else if (_ireport.ModelType == ModelType.TablixModel)
                        {
                            TablixJsonModel _tablixJsonModel = new TablixJsonModel();
                            _tablixJsonModel.IsClient = this.IsClient;
                            _tablixJsonModel.EmbedImageData = this.EmbedImageData;
                            _tablixJsonModel.ResourceHandler = this.ResourceHandler;
                            // A tablix child is converted for the same slice index as this sub
                            // report.
                            subReportJsonModel.ReportItemModels[i] = _tablixJsonModel.GetModel(_ireport, IsPrintMode, _currentPage, null);
                            _tablixJsonModel.Dispose();
                            _tablixJsonModel = null;
                        }
                        else if (_ireport.ModelType == ModelType.ChartModel)
                        {
                            ChartJsonModel _chart = new ChartJsonModel();
                            _chart.IsClient = IsClient;
                            _chart.EmbedImageData = EmbedImageData;
                            subReportJsonModel.ReportItemModels[i] = _chart.GetModel(_ireport, IsPrintMode);
                            _chart.Dispose();
                            _chart = null;
                        }
                        else if (_ireport.ModelType == ModelType.GaugeModel)
                        {
                            GaugeJsonModel _gauge = new GaugeJsonModel();
                            _gauge.IsClient = IsClient;
                            _gauge.EmbedImageData = EmbedImageData;
                            subReportJsonModel.ReportItemModels[i] = _gauge.GetModel(_ireport, IsPrintMode);
                            _gauge.Dispose();
                            _gauge = null;
                        }
                        else if (_ireport.ModelType == ModelType.SubReportModel)
                        {
                            SubReportJsonModel _sub = new SubReportJsonModel();
                            _sub.IsClient = IsClient;
                            _sub.EmbedImageData = EmbedImageData;
                            _sub.ResourceHandler = this.ResourceHandler;
                            _sub.IsPrintMode = IsPrintMode;
                            // Only GetModel is called on the nested converter, so this loop does
                            // not convert the nested sub report's own children.
                            _sub.TablixCurrentPage = TablixCurrentPage;
                            subReportJsonModel.ReportItemModels[i] = _sub.GetModel(_ireport, IsPrintMode, _currentPage);
                            _sub.Dispose();
                            _sub = null;
                        }
                        else if (_ireport.ModelType == ModelType.LineModel)
                        {
                            LineJsonModel _line = new LineJsonModel();
                            _line.IsClient = IsClient;
                            _line.EmbedImageData = EmbedImageData;
                            subReportJsonModel.ReportItemModels[i] = _line.GetModel(_ireport, IsPrintMode);
                            _line.Dispose();
                            _line = null;
                        }
                        else if (_ireport.ModelType == ModelType.MapModel)
                        {
                            MapJsonModel _map = new MapJsonModel();
                            _map.IsClient = IsClient;
                            _map.EmbedImageData = EmbedImageData;
                            subReportJsonModel.ReportItemModels[i] = _map.GetModel(_ireport, IsPrintMode);
                            _map.Dispose();
                            _map = null;
                        }
                    }

                    catch (Exception ex)
                    {
                        // The item's common properties are logged when its Model exists; otherwise
                        // null is passed. The message text, including the exception text, is also
                        // added to the sub report model's exception details.
                        ReportUtil.LogUnknownException(_ireport.Model != null ? _ireport.Model.CommonProperties : null, "RE0581", "Rectangle -" + _ireport.Name, ex, "InnerReportItems", "SubReportJsonModel");
                        _subReportModel.Model.ExceptionDetails.Add(new ErrorInformation
                        {
                            Message = "Unable to load Rectangle Inner Reportitem " + _ireport.Name + " Getting following error : " + ex.Message
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Copies brush, thickness and radius as they are and turns the style into its string form.
        /// The caller passes only non-null sides.
        /// </summary>
        private BorderProperties GetBorderModel(BorderExpvalProperties borderProperties)
        {
            var border = new BorderProperties();
            border.BorderBrush = borderProperties.BorderBrush;
            border.BorderStyle = borderProperties.BorderStyle.ToString();
            border.Thickness = borderProperties.Thickness;
            border.BorderRadius = borderProperties.BorderRadius;

            return border;
        }

        /// <summary>
        /// Releases string values and references, disposes Border and Style before dropping them,
        /// then runs the base cleanup. The child models in ReportItemModels are dropped without
        /// being disposed here.
        /// </summary>
        public override void Dispose()
        {
            this.ToolTip = null;
            this.Bookmark = null;
            this.VerticalAlign = null;
            this.BackgroundColor = null;
            this.DocumentMapLabel = null;
            this.NoRowsMessage = null;
            this.TextAlign = null;
            this.Calendar = null;
            this.NumeralLanguage = null;
            this.TextEffect = null;
            this.BackgroundHatchType = null;
            this.ShadowColor = null;
            // Both the built instance and the source layout model are released, so GetModel must
            // run again before PageSizes, GetPage or InnerReportItems can be used.
            this.subReportJsonModel = null;
            this._subReportModel = null;

            if (this.ReportItemModels != null)
            {
                this.ReportItemModels = null;
            }
            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }
            if (this.Style != null)
            {
                this.Style.Dispose();
                this.Style = null;
            }

            if (this.subReportJsonModel != null)
            {
                this.subReportJsonModel.Dispose();
                this.subReportJsonModel = null;
            }

            // Base cleanup runs last, after this class's own references are cleared.
            base.Dispose();
        }

        #endregion
    }
}
