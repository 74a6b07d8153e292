/*
 * Turns an evaluated chart item of a rendered page into this flat object, which is serialized for
 * the client. GetModel copies the identity, visibility, error and bounds first. It returns early
 * when the chart has no evaluated properties or reports an error, so a failed chart still carries
 * its name, position and error text. Otherwise it copies the chart type names, palette, border and
 * the area, legend and title lists. Dispose drops these references and disposes the border.
 */
namespace BoldReports.Serialization.JsonModels
{
    using System.Collections.Generic;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.ItemModel;

    /// <summary>
    /// Serializes a chart of a rendered page: its evaluated areas with their series, its legends and titles, which the
    /// client draws.
    /// </summary>
    internal class ChartJsonModel : ReportItemBaseModel
    {
        public string ToolTip { get; set; }

        public string PageName { get; set; }

        public string Type { get; set; }

        public string SubType { get; set; }

        public string ColorPalette { get; set; }

        public List<string> PaletteColors { get; set; }

        public BorderVal Border { get; set; }

        public List<ChartAreasExpVal> ChartAreas { get; set; }

        public List<ChartLegendExpVal> ChartLegends { get; set; }

        public List<ChartTileExpVal> ChartTiles { get; set; }

        public ChartTileExpVal ChartNoDataMessage { get; set; }

        public ChartBorderSkinExpVal ChartBorderSkin { get; set; }

        public ItemStyleExpVal ChartStyle { get; set; }

        /// <summary>
        /// Expects a ChartModel, because the cast result is read for the bookmark and chart
        /// properties without a null check. isPrintMode is passed only to the bounds helper.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode)
        {
            ChartModel chartModel = model as ChartModel;
            ChartJsonModel instance = new ChartJsonModel();
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            instance.ItemType = "ChartModel";
            instance.Hidden = model.Hidden;
            instance.IsTablixChild = model.IsTablixChild;
            instance.IsTablixInnerChild = model.IsTablixInnerChild;
            // Taken from this serializer instance rather than from the item, so the caller's
            // setting carries over to the new instance.
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = chartModel.Bookmark;
            LineJsonModel.SetBounds(instance, model, isPrintMode);
            ChartItemExpVal properties = chartModel.ChartProperties;
            // Everything above is filled even on this path, while the chart-specific properties
            // below stay null.
            if (properties == null || model.HasError(model.ErrorInformation))
            {
                return instance;
            }
            instance.ToolTip = properties.ToolTip;
            instance.PageName = properties.PageName;
            // Type and SubType are sent as the strings produced by ToString.
            instance.Type = properties.Type.ToString();
            instance.SubType = properties.SubType.ToString();
            instance.ColorPalette = properties.ColorPalette;
            instance.PaletteColors = properties.PaletteColors;
            if (properties.Border != null)
            {
                instance.Border = TablixJsonModel.GetBorderModel(properties.Border);
            }
            // The lists and nested values are shared with the evaluated properties, not copied.
            instance.ChartAreas = properties.ChartAreas;
            instance.ChartLegends = properties.ChartLegends;
            instance.ChartTiles = properties.ChartTiles;
            instance.ChartNoDataMessage = properties.ChartNoDataMessage;
            instance.ChartBorderSkin = properties.ChartBorderSkin;
            instance.ChartStyle = properties.ChartStyle;
            return instance;
        }

        public override void Dispose()
        {
            this.ToolTip = null;
            this.PageName = null;
            this.PaletteColors = null;
            this.ChartAreas = null;
            this.ChartLegends = null;
            this.ChartTiles = null;
            this.ChartNoDataMessage = null;
            this.ChartBorderSkin = null;
            this.ChartStyle = null;
            // Only the border is disposed; the other members are just set to null, which leaves
            // the shared lists themselves untouched.
            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }
            base.Dispose();
        }
    }
}
