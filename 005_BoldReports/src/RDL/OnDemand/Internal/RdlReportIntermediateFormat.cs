using System.Collections.Generic;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.ItemModel;
using System.Linq;
#if WPF
using System.Windows.Controls;
#endif
using System;
using BoldReports.RDL.Internal;
using BoldReports.Writer;
using BoldReports.RDL.Logger;
using BoldReports.RDL.Schema.Common;
using BoldReports.RDL.Layout;
using System.Runtime.Serialization;
using Bold.Licensing;
using Syncfusion.Licensing;
using BoldReports.Web;
using Newtonsoft.Json;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.OnDemand.Internal
{
    [JsonObject]
    internal class TablixRow
    {
        public TablixRow()
        {
            CellEvalInfo = new List<TablixCellEvalInfo>();
            CellInfo = new List<TablixCellInfo>();
            MaxRowHeight = 0.0;
        }
        [OnSerializing]
        void OnSerializingAttribute(StreamingContext context)
        {
            ReportUtil.IsSerializer = true;
        }
        [OnDeserializing]
        void OnDeserializingAttribute(StreamingContext context)
        {
            ReportUtil.IsSerializer = true;
        }
        [OnSerialized]
        void OnSerializedAttribute(StreamingContext context)
        {
            ReportUtil.IsSerializer = false;
        }
        [OnDeserialized]
        void OnDeserializedAttribute(StreamingContext context)
        {
            ReportUtil.IsSerializer = false;
        }
        [JsonProperty]
        public List<TablixCellEvalInfo> CellEvalInfo { get; set; }
        [JsonProperty]
        public List<TablixCellInfo> CellInfo { get; set; }
        [JsonProperty]
        public double MaxRowHeight { get; set; }
        [JsonProperty]
        public long RowSpan { get; set; }
        [JsonProperty]
        public bool IsHeader { get; set; }
        internal void Dispose()
        {
            if (CellEvalInfo != null)
            {
                foreach (TablixCellEvalInfo InfoItem in CellEvalInfo)
                {
                    if (InfoItem != null)
                        InfoItem.Dispose();
                }
                CellEvalInfo.Clear();
                CellEvalInfo = null;
            }
            if (CellInfo != null)
            {
                foreach (TablixCellInfo InfoItem in CellInfo)
                {
                    if (InfoItem != null && InfoItem.ItemModel != null)
                    {
                        InfoItem.ItemModel.DisposeReportItemObj();
                    }
                }
                CellInfo.Clear();
                CellInfo = null;
            }
            MaxRowHeight = 0.0;
            RowSpan = 0;
            IsHeader = false;
            GC.SuppressFinalize(this);
        }
    }
    [JsonObject]
    internal class TablixCellInfo : IDisposable
    {
        [JsonProperty]
        internal IReportItemModeler ItemModel { get; set; }
        [JsonProperty]
        internal BorderExpval Border { get; set; }
        [JsonProperty]
        internal int RowSpan { get; set; }
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        [JsonProperty]
        internal double Height { get; set; }
        [JsonProperty]
        internal double Width { get; set; }
        [JsonProperty]
        internal string ToggleGroupKey { get; set; }

        internal TablixCellInfo()
        {
        }

        public void EvaluateCellInfo(ItemModel.TablixModel tablixModel, int row, int column)
        {
            if (tablixModel != null)
            {
                tablixModel.Model.PushData();
                GetTablixCellEvalInfo(tablixModel, row, column);
                ItemModel.Evaluate();
                tablixModel.Model.PopData();
                UpdateCellBorder();
            }
        }

        private void UpdateCellBorder()
        {
            BorderExpval border = null;
            if (!this.ItemModel.Hidden && !this.ItemModel.HasError(this.ItemModel.ErrorInformation))
            {
                if (this.ItemModel is TextboxModel)
                {
                    border = (this.ItemModel as TextboxModel).TextBoxProperties.Border;
                }
                else if (this.ItemModel is RectangleModel)
                {
                    border = (this.ItemModel as RectangleModel).RectItemExpPro.Border;
                }
                else if (this.ItemModel is ImageModel)
                {
                    border = (this.ItemModel as ImageModel).ImageProperties.Border;
                }
                else if (this.ItemModel is SubReportModel)
                {
                    border = (this.ItemModel as SubReportModel).SubReportItemExpVal.Border;
                }
                else if (this.ItemModel is GaugeModel)
                {
                    border = (this.ItemModel as GaugeModel).GaugePanelProperties.Border;
                }
                else if (this.ItemModel is MapModel)
                {
                    border = (this.ItemModel as MapModel).MapProperties.Border;
                }
                else if (this.ItemModel is ChartModel)
                {
                    border = (this.ItemModel as ChartModel).ChartProperties.Border;
                }
                else if (this.ItemModel is CustomReportItemModel)
                {
                    border = (this.ItemModel as CustomReportItemModel).ItemProperties.Border;
                }
                else if (this.ItemModel is TablixModel)
                {
                    border = (this.ItemModel as TablixModel).BorderExpVal;
                }
            }
            this.Border = border;
        }
        private TablixCellEvalInfo GetTablixCellEvalInfo(ItemModel.TablixModel tablixModel, int row, int column)
        {
            foreach (KeyValuePair<int, TablixRow> items in tablixModel.Data)
            {
                TablixRow innerItem = items.Value;
                if (column >= innerItem.CellEvalInfo.Count)
                {
                    for (int i = innerItem.CellEvalInfo.Count; i <= column; i++)
                        innerItem.CellEvalInfo.Add(null);
                }
                TablixCellEvalInfo evalItem = innerItem.CellEvalInfo[column];
                if (evalItem == null)
                {
                    evalItem = new TablixCellEvalInfo();
                    innerItem.CellEvalInfo[column] = evalItem;
                    return evalItem;
                }
                else
                {
                    return evalItem;
                }
            }
            return null;
        }

        public void Dispose()
        {
            if (ItemModel != null)
            {
                this.ItemModel.DisposeReportItemObj();
                this.ItemModel = null;
            }
            if (Border != null)
            {
                Border.Dispose();
                Border = null;
            }
            this.RowSpan = 0;
            this.ColumnSpan = 0;
            this.Height = 0.0;
            this.Width = 0.0;            
            GC.SuppressFinalize(this);                     
        }
    }
    [JsonObject]
    internal class TablixCellEvalInfo : IDisposable
    {
        [JsonProperty]
        internal int ColumnSpan { get; set; }
        [JsonProperty]
        internal double Height { get; set; }
        [JsonProperty]
        internal double Width { get; set; }
        [JsonProperty]
        internal bool Hidden { get; set; }
        [JsonProperty]
        internal ReportItemEvaluationItems EvalItem { get; set; }

        public void Dispose()
        {
            this.ColumnSpan = 0;
            this.Height = 0.0;
            this.Width = 0.0; 
            this.Hidden = false;
            this.EvalItem = null;
            GC.SuppressFinalize(this);
        }
    }
}
