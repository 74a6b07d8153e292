using BoldReports.RDL.ItemModel;
using BoldReports.RDL.Layout;
using Syncfusion.DocIO.DLS;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Data;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;
using System.Diagnostics.CodeAnalysis;

namespace BoldReports.Writer
{
	/// <summary>
	/// WriterProgressChangedEventArgs
	/// </summary>
	internal class WriterProgressChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets page format
		/// </summary>
		public string Format { get; set; }
	}

	/// <summary>
	/// WriterPageProgressEventArgs
	/// </summary>
	internal class WriterPageProgressEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets format
		/// </summary>
		public string Format { get; set; }

		/// <summary>
		/// Gets or sets total page count
		/// </summary>
		public int TotalPageCount { get; set; }

		/// <summary>
		/// Gets or sets current page info
		/// </summary>
		public int CurrentPage { get; set; }

		/// <summary>
		/// Gets or sets preparation stage
		/// </summary>
		public string PreparationStage { get; set; }
	}

	/// <summary>
	/// WriterProgressCompletedEventArgs
	/// </summary>
	internal class WriterProgressCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets format
		/// </summary>
		public string Format { get; set; }
	}

	/// <summary>
	/// WriterProgressStartedEventArgs
	/// </summary>
	internal class WriterProgressStartedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets format type
		/// </summary>
		public string Format { get; set; }
	}

	/// <summary>
	/// Event arguments for the ExportCompleted event.
	/// </summary>
	public class ExportCompletedEventArgs : EventArgs
	{
		/// <summary>
		/// The byte array of the Exported document
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
		public byte[] ByteArray { get; set; }

		/// <summary>
		/// th Executed Detail of the Report if the Execution Logging is enabled.
		/// NOTE: This will be null if not
		/// </summary>
		public BoldReports.Processing.ExecutionInfo ExecutionInfo { get; set; }
	}

	/// <summary>
	/// report item cell model
	/// </summary>
	internal class ReportItemCellModel
	{
		/// <summary>
		/// Gets or sets the model top value
		/// </summary>
		public double Top { get; set; }

		/// <summary>
		/// Gets or sets the model left value
		/// </summary>
		public double Left { get; set; }

		/// <summary>
		/// Gets or sets the model height value
		/// </summary>
		public double Height { get; set; }

		/// <summary>
		/// Gets or sets width value of the model 
		/// </summary>
		public double Width { get; set; }

		/// <summary>
		/// Gets or sets end value of top in the model 
		/// </summary>
		public double ActualTop { get; set; }

		/// <summary>
		///  Gets or sets a value indicating whether check the model is container 
		/// </summary>
		public bool IsContainerModel { get; set; }

		/// <summary>
		/// Gets or sets  a value indicating whether check the model is header 
		/// </summary>
		public bool IsHeaderItem { get; set; }

		/// <summary>
		/// Gets or sets total width value of the model 
		/// </summary>
		public double TotalWidth { get; set; }

		/// <summary>
		/// Gets or sets total height value of the model 
		/// </summary>
		public double TotalHeight { get; set; }

		/// <summary>
		/// Gets or sets left increment value 
		/// </summary>
		public double LeftIncrement { get; set; }

		/// <summary>
		/// Gets or sets top incremental value 
		/// </summary>
		public double TopIncrement { get; set; }

		/// <summary>
		/// Gets or sets the row index value 
		/// </summary>
		public int RowIndex { get; set; }

		/// <summary>
		/// Gets or sets row count of the model
		/// </summary>
		public int ModelRowCount { get; set; }

		/// <summary>
		/// Gets or sets eval row index value
		/// </summary>
		public int EvalRowIndex { get; set; }

		/// <summary>
		/// Gets or sets eval column index value
		/// </summary>
		public int EvalColumnIndex { get; set; }

		/// <summary>
		/// Gets or sets table cell information
		/// </summary>
		public TablixCellInfo CellInfo { get; set; }

		/// <summary>
		/// Gets or sets value of the parent model value 
		/// </summary>
		public TablixModel ParentModel { get; set; }

		/// <summary>
		/// Gets or sets model type 
		/// </summary>
		public ModelType ModelType { get; set; }

		/// <summary>
		/// Gets or sets ReportItemModeler object
		/// </summary>
		public IReportItemModeler ReportItemModel { get; set; }
	}

	/// <summary>
	/// report item cell value
	/// </summary>
	internal class ReportItemCellValue
	{
		/// <summary>
		/// Gets or sets row index of model
		/// </summary>
		public int RowIndex { get; set; }

		/// <summary>
		/// Gets or sets total row index
		/// </summary>
		public int TotalRows { get; set; }

		/// <summary>
		/// Gets or sets total columns
		/// </summary>
		public int TotalColumns { get; set; }

		/// <summary>
		/// Gets or sets column index
		/// </summary>
		public int ColumnIndex { get; set; }

		/// <summary>
		/// Gets or sets row span
		/// </summary>
		public int RowSpan { get; set; }

		/// <summary>
		/// Gets or sets column span
		/// </summary>
		public int ColumnSpan { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether the header is enabled or not 
		/// </summary>
		public bool IsHeaderItem { get; set; }

		/// <summary>
		/// Gets or sets bottom value
		/// </summary>
		public double? Bottom { get; set; }

		/// <summary>
		/// Gets or sets right value
		/// </summary>
		public double? Right { get; set; }

		/// <summary>
		/// Gets or sets left increment value
		/// </summary>
		public double LeftIncrement { get; set; }

		/// <summary>
		/// Gets or sets top increment value
		/// </summary>
		public double TopIncrement { get; set; }

		/// <summary>
		/// Gets or sets value of report item cell model
		/// </summary>
		public ReportItemCellModel ReportItemCellModel { get; set; }
	}

	/// <summary>
	/// item model height
	/// </summary>
	internal class ItemModelHeight
	{
		/// <summary>
		/// Gets or sets value indicating whether the container model is enabled or not 
		/// </summary>
		internal bool IsContainerModel { get; set; }

		/// <summary>
		/// Gets or sets height of the model
		/// </summary>
		internal double Height { get; set; }
	}

	/// <summary>
	/// word layout helper
	/// </summary>
	internal class WordLayoutHelper
	{
		/// <summary>
		/// Gets or sets the page model factory
		/// </summary>
		internal PageModelFactory PageModelFactory { get; set; }

		/// <summary>
		/// Gets or sets report item view mode
		/// </summary>
		internal ReportItemViewMode ReportItemViewMode { get; set; }

		/// <summary>
		/// Gets or sets maximum page height 
		/// </summary>
		internal double MaxPageHeight { get; set; }

		/// <summary>
		/// Get cell models
		/// </summary>
		/// <param name="updateSection">update Section</param>
		/// <param name="pageNo">page number</param>
		/// <returns>report item cell models</returns>
		public List<ReportItemCellModel> GetCellModels(UpdateSection updateSection, int pageNo)
		{
			ReportModelContentCollection reportModels = new ReportModelContentCollection();
			if (updateSection == UpdateSection.Body)
			{
				if (ReportItemViewMode == ReportItemViewMode.Print)
				{
					reportModels = PageModelFactory.PrintLayoutPageDictionary[pageNo].ReportModelCollection;
				}
				else
				{
					reportModels = PageModelFactory.FlowLayoutDictionary[pageNo].ReportModelCollection;
				}
			}
			else if (updateSection == UpdateSection.Footer)
			{
				reportModels = PageModelFactory.Model.FooterReportItemModels;
			}
			else if (updateSection == UpdateSection.Header)
			{
				reportModels = PageModelFactory.Model.HeaderReportItemModels;
			}

			if (reportModels != null)
			{
				// Get all the child items to refer contaner layout information
				this.GetContainerChildItems(reportModels);
				// Remove all the inner items because we only have to consider root level items in 
				// word Rdl Writer while exporting word report.
				var childModels = new ReportModelContentCollection();
				childModels.AddRange(reportModels.Where(item => item.ContainerModel == null));
				reportModels = childModels;
			}

			return GetReportItemCellModels(reportModels, pageNo, updateSection);
		}

		/// <summary>
		/// get container child items proprty
		/// </summary>
		/// <param name="contentCollection">Content collection model</param>
		private void GetContainerChildItems(ReportModelContentCollection contentCollection)
		{
			if (contentCollection != null)
			{
				foreach (var model in contentCollection)
				{
					if (model.ContainerModel != null)
					{
						if (model.ContainerModel.ModelType == ModelType.RectangleModel || model.ContainerModel.ModelType == ModelType.SubReportModel)
						{
							this.containerCollections.Add(model);
						}
					}
				}
			}
		}

		/// <summary>
		/// cell model and process
		/// </summary>
		/// <param name="contentCollection">table content collection</param>
		/// <param name="pageNo">page number</param>
		/// <param name="updateSection">update Section</param>
		/// <returns>report item cell model</returns>
		internal List<ReportItemCellModel> GetReportItemCellModels(ReportModelContentCollection contentCollection, int pageNo, UpdateSection updateSection)
		{
			List<ReportItemCellModel> cellModels = new List<ReportItemCellModel>();

			if (contentCollection != null)
			{
				foreach (var model in contentCollection)
				{
					ReportItemCellModel itemCellModel = new ReportItemCellModel();
					if (model.ModelType==ModelType.SubReportModel && (model as SubReportModel).NoRowItemModel!=null)
					{
						itemCellModel.ModelType = ModelType.TextBoxModel;
						itemCellModel.ReportItemModel = (model as SubReportModel).NoRowItemModel;
					}
					else
					{
						itemCellModel.ReportItemModel = model;
						itemCellModel.ModelType = model.ModelType;
					}
					
					itemCellModel.IsHeaderItem = updateSection == UpdateSection.Header || updateSection == UpdateSection.Footer;
					
					itemCellModel.IsContainerModel = (model.ModelType == ModelType.RectangleModel || model.ModelType == ModelType.SubReportModel || model.ModelType == ModelType.TablixModel);
					var pageNumber = model.GetPage(pageNo, ReportItemViewMode);
					ReportItemLocationInfo locationInfo = null;
					
					// If the updateSection is body then only calculate Margin for current page
					// Otherwise (header/footer) no page number is used to calculate margin
					locationInfo = model.GetMargin(updateSection == UpdateSection.Body ? pageNumber : 0, ReportItemViewMode);
					bool isRound = model.Model.RoundLayoutMeasures;
					if (itemCellModel.IsHeaderItem && itemCellModel.ReportItemModel.HasRenderFormat)
					{
						itemCellModel.ReportItemModel.Evaluate();
					}
					if (locationInfo != null)
					{
						itemCellModel.Height = ReportUtil.GetRoundValue(isRound, locationInfo.Height,0);
						itemCellModel.Width = ReportUtil.GetRoundValue(isRound, locationInfo.Width,0);
						itemCellModel.Left = ReportUtil.GetRoundValue(isRound, locationInfo.Left,0);
						itemCellModel.Top = ReportUtil.GetRoundValue(isRound, locationInfo.Top,0);
					}
					else
					{
						itemCellModel.Height = ReportUtil.GetRoundValue(isRound, model.Height, 0);
						itemCellModel.Width = ReportUtil.GetRoundValue(isRound, model.Width, 0);
						itemCellModel.Left = ReportUtil.GetRoundValue(isRound, model.Left,0);
						itemCellModel.Top = ReportUtil.GetRoundValue(isRound, model.Top,0);
					}

					if (itemCellModel.Height == 0d)
					{
						itemCellModel.Height = 1;
					}
					if (itemCellModel.Width == 0d)
					{
						itemCellModel.Width = 1;
					}

					itemCellModel.TotalHeight = itemCellModel.Top + itemCellModel.Height;
					itemCellModel.TotalWidth = itemCellModel.Left + itemCellModel.Width; ;
					cellModels.Add(itemCellModel);
				}
			}

			this.ReOrderModelLocation(cellModels);
			return cellModels;
		}

		/// <summary>
		/// Reorder model location
		/// </summary>
		/// <param name="cellModels">cell models</param>
		private void ReOrderModelLocation(List<ReportItemCellModel> cellModels)
		{
			foreach (var cell in cellModels)
			{
				var incrementValue = cellModels.Where(element => element.Left > cell.TotalWidth - 1 && element.Left < cell.TotalWidth + 1).Count();
				if (incrementValue >= 0)
				{
					var childModels = cellModels.Where(element => element.Left > cell.TotalWidth - 1 && element.Left < cell.TotalWidth + 1 
						&& ((element.Top > cell.Top && element.Top < cell.TotalHeight) || (element.TotalHeight > cell.Top && element.TotalHeight < cell.TotalHeight) ));
					foreach (var child in childModels)
					{
						child.Left += 1;
						child.TotalWidth += 1;
						child.LeftIncrement += 1;
					}
				}
			}
		}

		/// <summary>
		/// cell models and container process
		/// </summary>
		/// <param name="containerModel">content collection</param>
		/// <param name="topIncr">top increment value</param>
		/// <param name="leftIncr">left increment value</param>
		/// <returns>report content collection</returns>
		internal ReportModelContentCollection GetReportItemCellModels(IReportItemModeler containerModel, double topIncr,double leftIncr)
		{
			var inner = new ReportModelContentCollection();
			inner.AddRange(containerCollections.Where(item => item.ContainerModel != null && item.ContainerModel == containerModel));
			// Update child elements location values using the container element location info
			if (inner != null)
			{

				UpdateChildLayout(inner, containerModel, topIncr, leftIncr);
			}

			return inner;
		}

		/// <summary>
		/// update child layout properties
		/// </summary>
		/// <param name="innerModel">inner model</param>
		/// <param name="containerModel">container model</param>
		/// <param name="topIncr">top increment value</param>
		/// <param name="leftIncr">left increment value</param>
		private void UpdateChildLayout(ReportModelContentCollection innerModel, IReportItemModeler containerModel, double topIncr, double leftIncr)
		{
			if (innerModel != null)
			{
				foreach (var model in innerModel)
				{
					if (this.ReportItemViewMode == ReportItemViewMode.Print)
					{
						model.PrintPageInfo.ActualTop = model.PrintPageInfo.ActualTop - containerModel.PrintPageInfo.ActualTop + topIncr;
						model.PrintPageInfo.ActualLeft = model.PrintPageInfo.ActualLeft - containerModel.PrintPageInfo.ActualLeft + leftIncr;
					}
					else
					{
						model.FlowLayoutInfo.ActualTop = model.FlowLayoutInfo.ActualTop - containerModel.FlowLayoutInfo.ActualTop + topIncr;
						model.FlowLayoutInfo.ActualLeft = model.FlowLayoutInfo.ActualLeft - containerModel.FlowLayoutInfo.ActualLeft + leftIncr;
					}

					if (model.ReportItemModelers != null && model.ReportItemModelers.Count > 0)
					{
						ReportModelContentCollection childElements = new ReportModelContentCollection();
						childElements.AddRange(model.ReportItemModelers.Where(item => item.ContainerModel != null && item.ContainerModel == model));
						if (childElements.Count > 0)
						{
							UpdateChildLayout(childElements, containerModel, topIncr, leftIncr);
						}
					}
				}
			}
		}

		/// <summary>
		/// update row height values
		/// </summary>
		/// <param name="reportItemCellModels">report item cell models</param>
		/// <param name="cellModels">cell models</param>
		/// <param name="updateSection">update section</param>
		/// <param name="isContainerModel">value whether container model</param>
		/// <param name="parentHeight">parent height</param>
		/// <returns>row height values</returns>
		public List<double> UpdateRowHeightValues(List<ReportItemCellModel> reportItemCellModels, List<ReportItemCellValue> cellModels, UpdateSection updateSection, bool isContainerModel,double parentHeight)
		{
			// creating model height list
			List<double> rowHeights = new List<double>();

			// sort report item model with top value
			reportItemCellModels.Sort((first, second) => first.Top.CompareTo(second.Top));

			this.GetRowHeights(rowHeights, reportItemCellModels, parentHeight);
			foreach (var cell in reportItemCellModels)
			{
				int m = 0;

				int rowIndex = 1;

				double totalRowHeight = 0;

				ReportItemCellValue cellModel = new ReportItemCellValue();
				cellModel.ReportItemCellModel = cell;
				cellModel.LeftIncrement = cell.LeftIncrement;
				cellModel.TopIncrement = cell.TopIncrement;
				cellModel.IsHeaderItem = cell.IsHeaderItem;

				foreach (var height in rowHeights)
				{
					if (totalRowHeight == cell.Top)
					{
						break;
					}
					totalRowHeight += height;
					rowIndex++;
				}
				for (int i = rowIndex - 1; i < rowHeights.Count; i++)
				{
					totalRowHeight += rowHeights[i];
					if (totalRowHeight == cell.TotalHeight)
					{
						break;
					}
					m += 1;
				}

				cellModel.RowIndex = rowIndex;
				cellModel.RowSpan = m;
				cellModels.Add(cellModel);
			}
			if (updateSection == UpdateSection.Body && !isContainerModel)
			{
				rowHeights.Add(PageModelFactory.BodyBottomGap);
			}

			return rowHeights;
		}

		/// <summary>
		/// update column width values
		/// </summary>
		/// <param name="reportItemCellModels">report item cell models</param>
		/// <param name="cellModels">cell models</param>
		/// <param name="updateSection">update section</param>
		/// <param name="isContainerModel">value whether container model</param>
		/// <param name="parentWidth">parent width</param>
		/// <returns>column width values</returns>
		public List<double> UpdateColumnWidthValues(List<ReportItemCellModel> reportItemCellModels, List<ReportItemCellValue> cellModels, UpdateSection updateSection, bool isContainerModel, double parentWidth)
		{
			// creating width column list
			List<double> columnWidths = new List<double>();

			// sort report item model with left value
			reportItemCellModels.Sort((first, second) => first.Left.CompareTo(second.Left));

			// get column width
			this.GetColumnWidths(columnWidths, reportItemCellModels, parentWidth);

			foreach (var cell in cellModels)
			{
				int m = 0;

				int columnIndex = 1;

				double totalColumnWidth = 0;
				foreach (var width in columnWidths)
				{
					if (totalColumnWidth == cell.ReportItemCellModel.Left)
					{
						break;
					}
					totalColumnWidth += width;
					columnIndex++;
				}
				for (int i = columnIndex - 1; i < columnWidths.Count; i++)
				{
					totalColumnWidth += columnWidths[i];
					if (totalColumnWidth == cell.ReportItemCellModel.TotalWidth)
					{
						break;
					}
					m += 1;
				}
				cell.ColumnIndex = columnIndex;
				cell.ColumnSpan = m;
			}

			if (updateSection == UpdateSection.Body && !isContainerModel)
			{
				double rightValue = ReportUtil.GetRoundValue(this.PageModelFactory.Model.RoundLayoutMeasures, this.PageModelFactory.BodyRightGap,0);
				if (rightValue > 0)
				{
					columnWidths.Add(rightValue);
				}
			}

			return columnWidths;
		}

		/// <summary>
		/// get row heights values
		/// </summary>
		/// <param name="rowHeights">row height</param>
		/// <param name="reportItemCellModels">report item cell model</param>
		/// <param name="parentHeight">parent height</param>
		private void GetRowHeights(List<double> rowHeights, List<ReportItemCellModel> reportItemCellModels, double parentHeight)
		{
			List<double> totalHeight = new List<double>();
			foreach (var model in reportItemCellModels)
			{
				totalHeight.Add(model.Top);
				totalHeight.Add(model.TotalHeight);
			}

			totalHeight.Add(parentHeight);

			totalHeight = totalHeight.Distinct().ToList();

			totalHeight.Sort();

			if (totalHeight.Count > 0)
			{
				rowHeights.Add(totalHeight.First());
				for (int i = 1; i < totalHeight.Count; i++)
				{
					if (totalHeight[i] - totalHeight[i - 1] > 0)
					{
						rowHeights.Add(totalHeight[i] - totalHeight[i - 1]);
					}
				}

				foreach (var height in rowHeights.ToList())
				{
					if (height == 0.0)
					{
						rowHeights.Remove(height);
					}
				}
			}
		}

		/// <summary>
		/// update is multipage row height
		/// </summary>
		/// <param name="top">top value</param>
		/// <param name="height">height value</param>
		/// <returns>value whether multipage row height</returns>
		internal bool IsMultipageRowHeight(double top, double height)
		{
			int pageIndex = (int)Math.Floor(top / MaxPageHeight);
			if (pageIndex != (int)Math.Floor((top + height) / MaxPageHeight))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// get column widths
		/// </summary>
		/// <param name="columnWidths">column width</param>
		/// <param name="reportItemCellModels">report item cell</param>
		/// <param name="parentWidth">parent width</param>
		private void GetColumnWidths(List<double> columnWidths, List<ReportItemCellModel> reportItemCellModels, double parentWidth)
		{
			List<double> totalWidth = new List<double>();
			foreach (var model in reportItemCellModels)
			{
				totalWidth.Add(model.Left);
				totalWidth.Add(model.TotalWidth);
			}
			totalWidth.Add(parentWidth);

			totalWidth = totalWidth.Distinct().ToList();

			totalWidth.Sort();
			if (totalWidth.Count > 0)
			{
				columnWidths.Add(totalWidth.First());
				for (int i = 1; i < totalWidth.Count; i++)
				{
					var remainingWidth = totalWidth[i] - totalWidth[i - 1];
					for (; remainingWidth > 2104; remainingWidth -= 2104)
					{
						columnWidths.Add(2104);
					}
					columnWidths.Add(remainingWidth);
				}

				foreach (var width in columnWidths.ToList())
				{
					if (width == 0.0)
					{
						columnWidths.Remove(width);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the collected child items of container models
		/// </summary>
		internal ReportModelContentCollection containerCollections = new ReportModelContentCollection();
	}

	/// <summary>
	/// section item model
	/// </summary>
	internal class SectionItemModel
	{
		/// <summary>
		/// Gets or sets value whether is child model
		/// </summary>
		internal bool IsChildModel { get; set; }

		/// <summary>
		/// Gets or sets value whether keep together
		/// </summary>
		internal bool KeepTogether { get; set; }

		/// <summary>
		/// Gets or sets value whether has multi column
		/// </summary>
		internal bool HasMultiColumn { get; set; }

		/// <summary>
		/// Gets or sets section heigth
		/// </summary>
		internal double SectionHeight { get; set; }

		/// <summary>
		/// Gets or sets section width
		/// </summary>
		internal double SectionWidth { get; set; }

		/// <summary>
		/// Gets or sets item models
		/// </summary>
		internal List<ReportItemCellModel> ItemModels = new List<ReportItemCellModel>();

		/// <summary>
		/// Gets or sets value whether is header
		/// </summary>
		internal bool IsHeader { get; set; }

		/// <summary>
		/// Gets or sets Name
		/// </summary>
		internal string Name { get; set; }

		/// <summary>
		/// Gets or sets ContainerModel as ReportItemModeler
		/// </summary>
		internal IReportItemModeler ContainerModel { get; set; }

		/// <summary>
		/// Gets or sets inner model
		/// </summary>
		internal List<SectionItemModel> InnerSectionModels { get; set;}

		/// <summary>
		/// dispose the model
		/// </summary>
		internal void Dispose()
		{
			ContainerModel = null;
			if (ItemModels != null)
			{
				foreach (var model in ItemModels)
				{
					model.ReportItemModel = null;
				}
				ItemModels.Clear();
				ItemModels = null;
			}
			if (InnerSectionModels != null)
			{
				foreach (var innerModel in InnerSectionModels)
				{
					innerModel.Dispose();
				}
				InnerSectionModels.Clear();
				InnerSectionModels = null;
			}
		}
	}
}
