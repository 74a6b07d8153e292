#if (!EJ3 && !REPORTSSERVER)
namespace BoldReports.Serialization.JsonModels
{
	using System.Collections.Generic;
	using Bold.Licensing;
	using System;
	using BoldReports.RDL.DOM;
	using System.Globalization;
	using BoldReports.RDL.Data;
	using BoldReports.RDL.Layout;
	using BoldReports.RDL.ItemModel;
	using System.Linq;
	using BoldReports.RDL.Internal;
	using BoldReports.ItemModels;

	/// <summary>
	/// to serialize the TextBoxJsonModel object.
	/// </summary>
	public class TextBoxJsonModel : ReportItemBaseModel
	{
		internal int Pagenumber = -1;
		internal int TotalPages = -1;
		internal bool IsHeaderFooter;

		/// <summary>
		/// Gets or sets the ShowToggle value.
		/// </summary>
		public bool ShowToggle { get; set; }

		/// <summary>
		/// Gets or sets the Padding value.
		/// </summary>
		public ThicknessExval Padding { get; set; }

		/// <summary>
		/// Gets or sets the Direction value.
		/// </summary>
		public string Direction { get; set; }

		/// <summary>
		/// Gets or sets the BackgroundImage value.
		/// </summary>
		public string BackgroundImage { get; set; }

		/// <summary>
		/// Gets or sets the BackgroundSrc value.
		/// </summary>
		public string BackgroundSrc { get; set; }

		/// <summary>
		/// Gets or sets the BackgroundImageFormat.
		/// </summary>
		public string BackgroundImageFormat { get; set; }

		/// <summary>
		/// Gets or sets the TextBoxTextColor value.
		/// </summary>
		public string TextBoxTextColor { get; set; }

		/// <summary>
		/// Gets or sets the TextBoxBackgroundColor.
		/// </summary>
		public string TextBoxBackgroundColor { get; set; }

		/// <summary>
		/// Gets or sets the Border.
		/// </summary>
		public BorderVal Border { get; set; }

		/// <summary>
		/// Gets or sets the TextboxActionInfo.
		/// </summary>
		public string TextboxActionInfo { get; set; }

		/// <summary>
		/// Gets or sets the VerticalAlign.
		/// </summary>
		public string VerticalAlign { get; set; }

		/// <summary>
		/// Gets or sets the WritingMode value.
		/// </summary>
		public string WritingMode { get; set; }

		/// <summary>
		///  Gets or sets the value of DocumentMap.
		/// </summary>
		public string DocumentMap { get; set; }

		/// <summary>
		/// Gets or sets the paragraph value.
		/// </summary>
		public List<ParagraphEval> Paragraphval { get; set; }

		/// <summary>
		/// Gets or sets the ToolTip value.
		/// </summary>
		public string ToolTip { get; set; }


		/// <summary>
		/// Gets or sets the ToggleInfo.
		/// </summary>
		public string ToggleInfo { get; set; }

		/// <summary>
		/// Gets or set the Sorting value.
		/// </summary>
		public BoldReports.Web.ReportViewer.Internal.SortingModel Sorting { get; set; }

		/// <summary>
		/// Gets or sets the IsToggle.
		/// </summary>
		public bool IsToggle{ get; set; }

		/// <summary>
		/// Gets or sets IsNoRowMessage.
		/// </summary>
		public bool IsNoRowMessage { get; set; }

		/// <summary>
		/// Gets or sets the Action information for client.
		/// </summary>
		public ReportActionInfoExpVal ActionInfo { get; set; }

		/// <summary>
		/// Gets or sets background-repeat.
		/// </summary>
		public string BackgroundRepeat { get; set; }

		internal void UpdateClientInfo(TextBoxJsonModel jsonModel, TextboxModel txtModel, TablixModel tablixModel, string tablixName)
		{			
			if(tablixModel == null)
			{
				this.ShowToggle = jsonModel.ShowToggle = txtModel.IsToggle;
			}

			if (txtModel != null && txtModel.IsToggle && this.ShowToggle
				&& txtModel.TextBoxProperties!=null && txtModel.ToggleInfo != null
				&& !txtModel.TextBoxProperties.ToggleHidden)
			{					
				//Toggle Item Model update.
				jsonModel.IsToggle = txtModel.ToggleInfo.State;				
				jsonModel.ToggleInfo = txtModel.Model.GetToggleKey(txtModel.ToggleInfo);
			}

			if (txtModel.HasUserSort)
			{
				jsonModel.Sorting = new Web.ReportViewer.Internal.SortingModel();
				jsonModel.Sorting.Sorting = "UpDown";
				SortDirection dir = txtModel.Model.GetSortInfo(txtModel.Name).SortDirection;
				jsonModel.Sorting.ItemName = txtModel.Name;
				if (dir != SortDirection.None)
				{
					jsonModel.Sorting.Sorting = dir == SortDirection.Ascending ? "Up" : "Down";
				}
			}
		}

		internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode, int pageNo)
		{
			TextBoxJsonModel jsonTextbox = new TextBoxJsonModel();
			TextboxModel txtModel = model as TextboxModel;
			double height = 0,width =0;
			double topThickness = 0, leftThickness = 0, rightThickness = 0, bottomThickness = 0, spacingTop = 0 , spacingBottom = 0, spacingLeft = 0, spacingRight = 0;

			jsonTextbox.Name = model.Name;
			jsonTextbox.ItemName = model.ItemName;
			jsonTextbox.ItemType = "TextBoxModel";
			jsonTextbox.CanGrow = model.CanGrow;
			jsonTextbox.CanShrink = model.CanShrink;
			jsonTextbox.Hidden = model.Hidden;
			jsonTextbox.DocumentMap = txtModel.DocumentMapLabel;
			jsonTextbox.IsNoRowMessage = txtModel.IsNoRowMessage;
			jsonTextbox.EmbedImageData = this.EmbedImageData;
			jsonTextbox.ErrorInformation = model.ErrorInformation;
			jsonTextbox.IsTablixChild = model.IsTablixChild;

			LayoutReportItemModel reportItem = isPrintMode ? txtModel.PrintPageInfo : txtModel.PageInfo;

			if (txtModel.TextBoxProperties != null
				&& txtModel.TextBoxProperties.CustomProperties != null
				&& txtModel.TextBoxProperties.CustomProperties.Count > 0)
			{
				jsonTextbox.CustomProperties = new List<CustomPropertyExpVal>();
				foreach (var customProperty in txtModel.TextBoxProperties.CustomProperties)
				{
					if (customProperty.Name.ToUpper() != "TOGGLEHIDDEN")
					{
						CustomPropertyExpVal cpExpVal = new CustomPropertyExpVal();
						cpExpVal.Name = customProperty.Name;
						cpExpVal.Value = customProperty.Value;
						jsonTextbox.CustomProperties.Add(cpExpVal);
					}
				}
			}
			// Updating border model
			if (txtModel.TextBoxProperties != null
				&& txtModel.TextBoxProperties.Border != null)
			{
				jsonTextbox.Border = new BorderVal();

				// reset default border border
				if (txtModel.TextBoxProperties.Border.Default != null)
				{
					jsonTextbox.Border.Default = this.GetBorderProperties(txtModel.TextBoxProperties.Border.Default);

					double thickness = txtModel.TextBoxProperties.Border.Default.BorderStyle != BorderStyles.None ? jsonTextbox.Border.Default.Thickness : 0;
					bottomThickness = thickness;
					topThickness = thickness;
					rightThickness = thickness;
					leftThickness = thickness;
				}

				//update top border
				if (txtModel.TextBoxProperties.Border.TopBorder != null)
				{
					jsonTextbox.Border.TopBorder = this.GetBorderProperties(txtModel.TextBoxProperties.Border.TopBorder);

					topThickness = txtModel.TextBoxProperties.Border.TopBorder.BorderStyle != BorderStyles.None ? jsonTextbox.Border.TopBorder.Thickness : topThickness;
				}
				//update right border
				if (txtModel.TextBoxProperties.Border.RightBorder != null)
				{
					jsonTextbox.Border.RightBorder = this.GetBorderProperties(txtModel.TextBoxProperties.Border.RightBorder);
					rightThickness = txtModel.TextBoxProperties.Border.RightBorder.BorderStyle != BorderStyles.None ? jsonTextbox.Border.RightBorder.Thickness : rightThickness;
				}
				//update bottom border
				if (txtModel.TextBoxProperties.Border.BottomBorder != null)
				{
					jsonTextbox.Border.BottomBorder = this.GetBorderProperties(txtModel.TextBoxProperties.Border.BottomBorder);
					bottomThickness = txtModel.TextBoxProperties.Border.BottomBorder.BorderStyle != BorderStyles.None ? jsonTextbox.Border.BottomBorder.Thickness : bottomThickness;
				}
				//update left border
				if (txtModel.TextBoxProperties.Border.LeftBorder != null)
				{
					jsonTextbox.Border.LeftBorder = this.GetBorderProperties(txtModel.TextBoxProperties.Border.LeftBorder);
					leftThickness = txtModel.TextBoxProperties.Border.LeftBorder.BorderStyle != BorderStyles.None ? jsonTextbox.Border.LeftBorder.Thickness : leftThickness;
				}
			}
			var type = isPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.View;
			int pageIndex = txtModel.GetPage(pageNo, type);

			if (pageIndex == -1 && txtModel.IsTablixChild && !txtModel.IsTablixInnerChild && model.PrintPageInfo != null && model.PrintPageInfo.BelongsTo != null)
			{
				pageIndex = model.PrintPageInfo.BelongsTo.Values.First();
			}
			
			ThicknessExpval padding = null;
			if (txtModel.IsMultiSplit)
			{
				txtModel.UpdateSplitText(pageIndex, type);
				padding = txtModel.SplitPadding;
			}
			else if (txtModel.TextBoxProperties != null)
			{
				padding = txtModel.TextBoxProperties.Padding;
			}

			if (txtModel.TextBoxProperties != null && padding != null)
			{
				jsonTextbox.Padding = new ThicknessExval();

				spacingTop = jsonTextbox.Padding.Top = padding.Top;

				if (!this.IsClient)
				{
					txtModel.UpdateVerticalAlign();
					if (txtModel.VerticalPadding > 0)
					{
						spacingTop = jsonTextbox.Padding.Top = txtModel.VerticalPadding;
					}
				}
				spacingRight = jsonTextbox.Padding.Right = padding.Right;
				spacingBottom = jsonTextbox.Padding.Bottom = padding.Bottom;
				spacingLeft = jsonTextbox.Padding.Left = padding.Left;
			}
			if (txtModel.IsTablixChild && !txtModel.IsTablixInnerChild)
			{
				var pageSizes = isPrintMode ? txtModel.PrintPageSizes : txtModel.PageSizes;

				if (pageSizes != null && pageSizes.Count > 0 && pageIndex >= 0 && pageIndex < pageSizes.Count &&
					pageSizes[pageIndex] != null)
				{
					jsonTextbox.Height = PixelUtil.GetPixel(pageSizes[pageIndex].Height);
					jsonTextbox.Width = PixelUtil.GetPixel(pageSizes[pageIndex].Width);
				}
				else
				{
					jsonTextbox.Height = jsonTextbox.CanGrow && txtModel.ActualHeight > txtModel.Height ? txtModel.ActualHeight : txtModel.Height;
					jsonTextbox.Width = txtModel.Width;
				}
				height = jsonTextbox.Height;
				width = jsonTextbox.Width;

				if (!this.IsClient && height > 0)
				{
					height = height - (topThickness + bottomThickness + spacingTop + spacingBottom);
				}
			}
			else
			{
				jsonTextbox.Top = reportItem.ActualTop;
				jsonTextbox.Left = reportItem.ActualLeft;
				if (txtModel.IsMultiSplit && !this.IsHeaderFooter)
				{
					var margin = txtModel.GetMargin(pageIndex, type);
					height = margin.Height;
					width = margin.Width;
					jsonTextbox.Top = margin.Top;
					jsonTextbox.Left = margin.Left;
				}
				else
				{
					height = reportItem.ActualHeight;
					width = reportItem.ActualWidth;
				}
				if (!this.IsClient)
				{
					height = height - (topThickness + bottomThickness + spacingTop + spacingBottom);
					width = width - (leftThickness + rightThickness + spacingLeft + spacingRight);
				}
			}
			jsonTextbox.Width = width;
			jsonTextbox.Height = height;

			if (txtModel.TextBoxProperties != null)
			{
				if (!String.IsNullOrEmpty(txtModel.TextBoxProperties.BackGroundColor))
				{
					if (txtModel.TextBoxProperties.BackGroundColor.StartsWith("#") && txtModel.TextBoxProperties.BackGroundColor.Length == 9)
					{
						txtModel.TextBoxProperties.BackGroundColor = "#" + txtModel.TextBoxProperties.BackGroundColor.Substring(3).ToLower();
					}
					jsonTextbox.TextBoxBackgroundColor = txtModel.TextBoxProperties.BackGroundColor;
				}

				if (txtModel.TextBoxProperties.WritingMode != null)
				{
					jsonTextbox.WritingMode = txtModel.TextBoxProperties.WritingMode;
				}

				if (txtModel.TextBoxProperties.ItemActionInfo != null)
				{
					jsonTextbox.TextboxActionInfo = txtModel.TextBoxProperties.ItemActionInfo.ToString();
					jsonTextbox.ActionInfo = txtModel.Model.EnableVirtualEvaluation && txtModel.IsTablixChild ? txtModel.TextBoxProperties.ItemActionInfo.Clone() as ReportActionInfoExpVal : txtModel.TextBoxProperties.ItemActionInfo;
					if (!String.IsNullOrEmpty(txtModel.TextBoxProperties.ItemActionInfo.BookmarkLink))
					{
						jsonTextbox.ActionInfo.BookmarkInfo = txtModel.Model.GetBookMarkLink(txtModel.TextBoxProperties.ItemActionInfo.BookmarkLink);
					}
				}

                if (!String.IsNullOrEmpty(txtModel.TextBoxProperties.ToolTip))
                {
                    jsonTextbox.ToolTip = txtModel.TextBoxProperties.ToolTip;
                }

				jsonTextbox.Bookmark = txtModel.Bookmark;				

				jsonTextbox.Direction = txtModel.TextBoxProperties.Direction != RDL.DOM.Direction.LTR ? txtModel.TextBoxProperties.Direction.ToString() : "Default";

				if (txtModel.TextBoxProperties.BackgroundImage != null)
				{
					string img = txtModel.TextBoxProperties.BackgroundImage.ImageValue;
					jsonTextbox.BackgroundSrc = this.GetEmbeddedImageResource(img, txtModel.Model);
					jsonTextbox.BackgroundImageFormat = txtModel.TextBoxProperties.BackgroundImage.ImageFormat == null ? "png" : (ReportUtil.GetImageFormat(txtModel.TextBoxProperties.BackgroundImage.ImageFormat) == ImageFormats.Svg ? "svg" : "png");
					jsonTextbox.BackgroundRepeat = txtModel.TextBoxProperties.BackgroundImage.BackgroundRepeat;
				}
				jsonTextbox.VerticalAlign = txtModel.TextBoxProperties.VerticalAlignment.ToString();
			}

			if (txtModel.IsToggle || txtModel.HasUserSort)
			{
				UpdateClientInfo(jsonTextbox, txtModel, null, "reportItem");
			}

			var paras = txtModel.IsMultiSplit ? txtModel.SplitParaExpVal : txtModel.ParaExpval;

			if (paras != null && txtModel.TextBoxProperties != null && !txtModel.TextBoxProperties.HideDuplicate)
			{
				jsonTextbox.Paragraphval = new List<ParagraphEval>();
				for (int j = 0; j < paras.Count; j++)
				{
					var parapval = paras[j];
					ParagraphEval paval = new ParagraphEval();
					paval.Runs = new List<TextRunEval>();
					foreach (var item in parapval.Runs)
					{
						TextRunEval tmp = new TextRunEval();
						tmp.Style = new StyleEval();

						if (item.Style != null)
						{
							if (item.Style.Font != null)
							{
								tmp.Style.Font.FontFamily = item.Style.Font.FontFamily;
								tmp.Style.Font.FontSize = item.Style.Font.FontSize;
								tmp.Style.Font.FontStyle = item.Style.Font.FontStyle.ToString();
								tmp.Style.Font.FontWeight = item.Style.Font.FontWeight.ToString();
							}

							if (item.Style.TextDecoration != null)
							{
								string textdecor = item.Style.TextDecoration.ToLower();
								if (textdecor == "underline" || textdecor == "baseline")
								{
									tmp.Style.TextDecoration = "underline";
								}
								else if (textdecor == "overline")
								{
									tmp.Style.TextDecoration = "overline";
								}
								else if (textdecor == "strikethrough" || textdecor == "linethrough")
								{
									tmp.Style.TextDecoration = "line-through";
								}
								else
								{
									tmp.Style.TextDecoration = "none";
								}
							}
						}

						if (item.ActionInfoExpVal != null)
						{
							tmp.ActionInfo = item.ActionInfoExpVal;
							if (!String.IsNullOrEmpty(item.ActionInfoExpVal.BookmarkLink))
							{
								tmp.ActionInfo.BookmarkInfo = txtModel.Model.GetBookMarkLink(item.ActionInfoExpVal.BookmarkLink);
							}
						}
						tmp.IsHtmlText = item.IsMarkup;
						if (item.Text != null)
						{
							if (IsHeaderFooter)
							{
								string updatedText = item.Text;
								if (item.Text.Contains("Globals.PageNumber"))
									tmp.RunText = updatedText = updatedText.Replace("Globals.PageNumber", Pagenumber.ToString());
								if (item.Text.Contains("Globals.TotalPages"))
									tmp.RunText = updatedText = updatedText.Replace("Globals.TotalPages", TotalPages.ToString());
								if (item.Text.Contains("User.Language"))
									tmp.RunText = updatedText = updatedText.Replace("User.Language", CultureInfo.CurrentCulture.Name);
							}
							if (item.Text != null && tmp.RunText == null)
							{
								tmp.RunText = txtModel.IsMultiSplit ? item.SplitText : item.Text;
							}
							else
							{
								tmp.RunText += "\xA0";
							}
							if (item.Style != null)
							{
								tmp.Style.TextColor = item.Style.TextColor;
							}
						}
						paval.Runs.Add(tmp);
					}
					if (parapval.TextAlignment != null)
					{
						paval.TextAlignment = parapval.TextAlignment;
					}

					paval.HangingIndent = PixelUtil.GetPixel(parapval.HangingIndent);
					paval.LeftIndent = PixelUtil.GetPixel(parapval.LeftIndent);
					paval.RightIndent = PixelUtil.GetPixel(parapval.RightIndent);
					paval.SpaceAfter = PixelUtil.GetPixel(parapval.SpaceAfter);
					paval.SpaceBefore = PixelUtil.GetPixel(parapval.SpaceBefore);

					if (!Double.IsNaN(parapval.LineHeight) && parapval.LineHeight > 0)
						paval.LineHeight = parapval.LineHeight;

					if (parapval.ListLevel != 0)
					{
						double listLevel = parapval.ListLevel + parapval.LeftIndent;
						paval.ListLevel = listLevel;
					}

					paval.ListStyle = parapval.ListStyle != ListStyle.None ? parapval.ListStyle.ToString() : "None";
					jsonTextbox.Paragraphval.Add(paval);
				}				
			}
			return jsonTextbox;
		}

		private BorderProperties GetBorderProperties(BorderExpvalProperties border)
		{
			BorderProperties jsonBorder = new BorderProperties();
			if(!String.IsNullOrEmpty(border.BorderBrush) && border.BorderBrush.StartsWith("#") && border.BorderBrush.Length == 9)
				border.BorderBrush = "#" + border.BorderBrush.Substring(3).ToLower();
			jsonBorder.BorderBrush = border.BorderBrush;
			jsonBorder.BorderStyle = border.BorderStyle.ToString();
			jsonBorder.Thickness = border.Thickness;
			jsonBorder.BorderRadius = border.BorderRadius;
			return jsonBorder;
		}
		
		/// <summary>
		/// Dispose the current objects
		/// </summary>
		public override void Dispose()
		{			
			this.Padding = null;
			this.Direction = null;
			this.BackgroundImage = null;
			this.BackgroundSrc = null;
			this.TextBoxTextColor = null;
			this.TextBoxBackgroundColor = null;
			this.TextboxActionInfo = null;
			this.VerticalAlign = null;
			this.WritingMode = null;
			this.DocumentMap = null;
			this.ToolTip = null;
			this.ToggleInfo = null;
			this.ActionInfo = null;

			if (this.Sorting != null)
			{
				this.Sorting.Dispose();
				this.Sorting = null;
			}
			if (this.Border != null)
			{
				this.Border.Dispose();
				this.Border = null;
			}
			if (this.Paragraphval != null)
			{
				for (int i = 0; i < this.Paragraphval.Count; i++)
				{
					if (this.Paragraphval[i] != null)
					{
						this.Paragraphval[i].Dispose();
					}
					this.Paragraphval[i] = null;
				}
				this.Paragraphval.Clear();
				this.Paragraphval = null;
			} base.Dispose();
		}
	}

	/// <summary>
	///  Paragraph model for Json
	/// </summary>
	public class ParagraphEval : IReportDispose
	{
		/// <summary>
		/// Gets or sets the text alignment value.
		/// </summary>
		public string TextAlignment { get; set; }

		/// <summary>
		/// Gets the left indent value.
		/// </summary>
		public double? LeftIndent { get; set; }

		/// <summary>
		/// Gets the right indent value.
		/// </summary>
		public double? RightIndent { get; set; }

		/// <summary>
		/// Gets the hanging indent value.
		/// </summary>
		public double? HangingIndent { get; set; }

		/// <summary>
		/// Gets the space before value.
		/// </summary>
		public double? SpaceBefore { get; set; }

		/// <summary>
		/// Gets the space after value.
		/// </summary>
		public double? SpaceAfter { get; set; }

		/// <summary>
		/// Gets the line height.
		/// </summary>
		public double? LineHeight { get; set; }

		/// <summary>
		/// Gets the list level left.
		/// </summary>
		public double? ListLevel { get; set; }

		/// <summary>
		/// gets or sets the list style of the paragraph.
		/// </summary>
		public string ListStyle { get; set; }

		/// <summary>
		/// Gets the paragraph text.
		/// </summary>
		public List<TextRunEval> Runs { get; set; }

		/// <summary>
		/// Dispose the current object.
		/// </summary>
		public void Dispose()
		{
			this.TextAlignment = null;
			this.ListStyle = null;
			this.LeftIndent = null;
			this.RightIndent = null;
			this.HangingIndent = null;
			this.SpaceBefore = null;
			this.SpaceAfter = null;
			this.LineHeight = null;
			this.ListLevel = null;
			if (this.Runs != null)
			{
				for (int i = 0; i < this.Runs.Count; i++)
				{
					if (this.Runs[i] != null)
					{
						this.Runs[i].Dispose();
					}
					this.Runs[i] = null;
				}
				this.Runs.Clear();
				this.Runs = null;
			}
		}
	}

	/// <summary>
	/// TextRun model for client report.
	/// </summary>
	public class TextRunEval : IReportDispose 
	{
		/// <summary>
		/// Gets the style value.
		/// </summary>
		public StyleEval Style { get; set; }

		/// <summary>
		/// Gets the Text value.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Gets the RunText value.
		/// </summary>
		public string RunText { get; set; }

		/// <summary>
		/// Gets IsHtmlText value.
		/// </summary>
		public bool IsHtmlText { get; set; }

		/// <summary>
		/// Gets the ActionInfo value.
		/// </summary>
		public ReportActionInfoExpVal ActionInfo { get; set; }
		
		/// <summary>
		/// Dispose the current object
		/// </summary>
		public void Dispose()
		{
			this.Text = null;
			this.RunText = null;
			this.ActionInfo = null;

			if(this.Style != null)
			{
				this.Style.Dispose();
				this.Style = null;
			}
		}
	}

	/// <summary>
	/// Style model for Client Report.
	/// </summary>
	public class StyleEval : IReportDispose
	{
		/// <summary>
		/// Initialize the Font object
		/// </summary>
		public StyleEval()
		{
			this.Font = new FontEval();
		}
		
		/// <summary>
		/// Gets the TextColor value.
		/// </summary>
		public string TextColor { get; set; }
		
		/// <summary>
		/// Gets the TextDecoration value.
		/// </summary>
		public string TextDecoration { get; set; }

		/// <summary>
		/// Gets the WritingMode value.
		/// </summary>
		public string WritingMode { get; set; }

		/// <summary>
		/// Gets the Format value.
		/// </summary>
		public string Format { get; set; }

		/// <summary>
		/// Gets the Language value.
		/// </summary>
		public string Language { get; set; }
		
		/// <summary>
		/// Gets the Font value.
		/// </summary>
		public FontEval Font { get; set; }
		
		/// <summary>
		/// Dispose the current object
		/// </summary>
		public void Dispose()
		{
			 this.TextColor = null;
			 this.TextDecoration = null;
			 this.WritingMode = null;
			 this.Format = null;
			 this.Language = null;
			 if (this.Font != null)
			{
				this.Font.Dispose();
				this.Font = null;
			}
		}
	}

	/// <summary>
	/// Font model for client report.
	/// </summary>
	public class FontEval : IReportDispose
	{
		/// <summary>
		/// Gets the FontSize value.
		/// </summary>
		public double? FontSize { get; set; }

		/// <summary>
		/// Gets the font family value.
		/// </summary>
		public string FontFamily { get; set; }

		/// <summary>
		/// Gets the font weight value.
		/// </summary>
		public string FontWeight { get; set; }

		/// <summary>
		/// Gets the font style value.
		/// </summary>
		public string FontStyle { get; set; }
		
		/// <summary>
		/// Dispose the current object
		/// </summary>
		public void Dispose()
		{
			this.FontFamily = null;
			this.FontWeight = null;
			this.FontStyle = null;
			this.FontSize = null;
		}
	}

	/// <summary>
	/// Thickness like padding, border.
	/// </summary>
	public class ThicknessExval
	{
		/// <summary>
		/// gets or sets the bottom padding value.
		/// </summary>
		public double Bottom { get; set; }

		/// <summary>
		/// gets or sets the left padding value.
		/// </summary>
		public double Left { get; set; }

		/// <summary>
		/// gets or sets the right padding value.
		/// </summary>
		public double Right { get; set; }

		/// <summary>
		/// gets or sets the top padding value.
		/// </summary>
		public double Top { get; set; }
	}
}
#endif
