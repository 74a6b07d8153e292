/*
 * Serializes a rectangle or subreport item, and recursively the items inside it, into models of a
 * rendered page. This object is a builder that carries the render settings. GetModel records the
 * source container and creates the output model, and InnerReportItems must follow it, because it
 * walks the container's direct children and stores their models on that output model. GetItemModel
 * picks a serializer per item type and passes the settings on; nested rectangles and subreports
 * repeat both steps. In client export, charts, gauges and maps are collected in a separate list.
 */
namespace BoldReports.Serialization.JsonModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.Internal;
    using BoldReports.RDL.ItemModel;
    using BoldReports.RDL.Layout;
    using BoldReports.Web;

    /// <summary>
    /// Serializes a rectangle, or a subreport in a tablix cell, of a rendered page with the items it contains.
    /// </summary>
    public class RectangleJsonModel : ReportItemBaseModel
    {
        /// <summary>
        /// The output model made by GetModel. InnerReportItems writes the child models onto this
        /// field rather than onto the builder itself.
        /// </summary>
        private RectangleJsonModel instance;

        /// <summary>
        /// Source container kept by GetModel for InnerReportItems. It is null when the item is not
        /// a ContainerItemModel, and then no children are read.
        /// </summary>
        internal ContainerItemModel _containerModel;

        /// <summary>
        /// Render settings saved by GetModel and handed on to the child serializers.
        /// </summary>
        internal bool IsPrintMode { get; set; }

        internal int CurrentPage { get; set; }

        /// <summary>
        /// Gets or sets the page of the rectangle the current page shows.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Gets or sets the names of the items the rectangle is in, as the client keys its items.
        /// </summary>
        internal string ParentName { get; set; }

        public string ToolTip { get; set; }

        public string PageName { get; set; }

        public string BackgroundColor { get; set; }

        public string BackgroundImageSrc { get; set; }

        public BorderVal Border { get; set; }

        /// <summary>
        /// Child item models; these are left unset in client export.
        /// </summary>
        public ReportItemBaseModel[] ReportItemModels { get; set; }

        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode, int pageNo)
        {
            this.IsPrintMode = isPrintMode;
            this.CurrentPage = pageNo;
            this._containerModel = model as ContainerItemModel;
            this.instance = new RectangleJsonModel();
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            // The item type is the name of the model type, so rectangles and subreports are told
            // apart.
            instance.ItemType = model.ModelType.ToString();
            instance.Hidden = model.Hidden;
            instance.IsTablixChild = model.IsTablixChild;
            instance.IsTablixInnerChild = model.IsTablixInnerChild;
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = model.Bookmark;
            // A negative PageIndex falls back to page 0. The view mode chooses the print or the
            // web layout of that page.
            ReportItemLocationInfo location = model.GetMargin(this.PageIndex >= 0 ? this.PageIndex : 0, isPrintMode ? ReportItemViewMode.Print : ReportItemViewMode.Web);
            instance.Top = location.Top;
            instance.Left = location.Left;
            instance.Height = location.Height;
            instance.Width = location.Width;

            // Only rectangles and subreports carry these properties. For any other type, the
            // tooltip, page name, color, border and image stay unset.
            RectangleItemExpVal properties = model is RectangleModel ? (model as RectangleModel).RectItemExpPro : model is SubReportModel ? (model as SubReportModel).SubReportItemExpVal : null;
            if (properties != null)
            {
                instance.ToolTip = properties.ToolTip;
                instance.PageName = properties.PageName;
                // For a subreport, the background color is read through SubReportItemExpVal.
                instance.BackgroundColor = model is SubReportModel ? (properties as SubReportItemExpVal).BackgroundColor : properties.BackgroundColor;
                if (properties.Border != null)
                {
                    instance.Border = TablixJsonModel.GetBorderModel(properties.Border);
                }
                // The image is resolved only when a resource handler is set. An external source
                // goes through the external lookup, and anything else is treated as embedded.
                if (properties.BackgroundImage != null && properties.BackgroundImage.Value != null && this.ResourceHandler != null)
                {
                    instance.BackgroundImageSrc = properties.BackgroundImage.Source == RDL.DOM.Source.External
                        ? this.GetExternalImageResource(properties.BackgroundImage.Value, model.Model) : this.GetEmbeddedImageResource(properties.BackgroundImage.Value, model.Model);
                }
            }
            return instance;
        }

        /// <summary>
        /// Serializes the items the rectangle contains into the model made by GetModel; data visualizations are added to
        /// the given list instead when the items are exported on the client.
        /// </summary>
        internal void InnerReportItems(List<object> visualModels)
        {
            // Without a prior GetModel, or for an item that is not a container, there is nothing
            // to read and the output model keeps no children.
            if (this._containerModel == null || this._containerModel.ReportItemModelers == null)
            {
                return;
            }
            // Only direct children are taken here. Deeper items are reached when a child rectangle
            // or subreport runs its own InnerReportItems.
            List<IReportItemModeler> items = this._containerModel.ReportItemModelers.Where(item => item.ContainerModel == this._containerModel).ToList();
            List<ReportItemBaseModel> models = new List<ReportItemBaseModel>();
            foreach (IReportItemModeler item in items)
            {
                // A failing item is logged and recorded in the report's exception details, and the
                // remaining items are still serialized.
                try
                {
                    ReportItemBaseModel itemModel = this.GetItemModel(item, visualModels);
                    if (itemModel != null)
                    {
                        models.Add(itemModel);
                    }
                }
                catch (Exception ex)
                {
                    ReportUtil.LogUnknownException(item.Model != null ? item.Model.CommonProperties : null, "RE0581", "Rectangle -" + item.Name, ex, "InnerReportItems", "RectangleJsonModel");
                    this._containerModel.Model.ExceptionDetails.Add(new ErrorInformation { Message = "Unable to load Rectangle Inner Reportitem " + item.Name + " Getting following error : " + ex.Message });
                }
            }
            // In client export, the child models are not attached to the output model.
            if (this.instance != null && !this.IsClientExport)
            {
                this.instance.ReportItemModels = models.ToArray();
            }
        }

        /// <summary>
        /// Returns the serialized item, or null when client export skips it or moves it to the
        /// visual list.
        /// </summary>
        private ReportItemBaseModel GetItemModel(IReportItemModeler item, List<object> visualModels)
        {
            ReportItemBaseModel model = null;
            switch (item.ModelType)
            {
                case ModelType.TextBoxModel:
                    // Text boxes, images, lines and custom items are left out entirely in client
                    // export.
                    if (!this.IsClientExport)
                    {
                        TextBoxJsonModel textBox = new TextBoxJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                        model = textBox.GetModel(item, this.IsPrintMode, this.CurrentPage);
                    }
                    break;
                case ModelType.ImageModel:
                    if (!this.IsClientExport)
                    {
                        ImageJsonModel image = new ImageJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                        model = image.GetModel(item, this.IsPrintMode);
                    }
                    break;
                case ModelType.LineModel:
                    if (!this.IsClientExport)
                    {
                        LineJsonModel line = new LineJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData };
                        model = line.GetModel(item, this.IsPrintMode);
                    }
                    break;
                case ModelType.CustomReportItemModel:
                    if (!this.IsClientExport)
                    {
                        CustomReportItemJsonModel customItem = new CustomReportItemJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                        model = customItem.GetModel(item, this.IsPrintMode);
                    }
                    break;
                case ModelType.RectangleModel:
                case ModelType.SubReportModel:
                    // The child's ParentName appends its own name and a caret, so a rectangle
                    // whose ParentName is R1^ gives its child R2 the name R1^R2^. PageIndex and
                    // the export settings are inherited.
                    RectangleJsonModel rectangle = new RectangleJsonModel()
                    {
                        IsClient = this.IsClient,
                        IsClientExport = this.IsClientExport,
                        EmbedImageData = this.EmbedImageData,
                        ResourceHandler = this.ResourceHandler,
                        ParentName = this.ParentName + item.Name + "^",
                        PageIndex = this.PageIndex
                    };
                    // GetModel must run first, because InnerReportItems attaches the children to
                    // the model GetModel just created.
                    model = rectangle.GetModel(item, this.IsPrintMode, this.CurrentPage);
                    rectangle.InnerReportItems(visualModels);
                    break;
                case ModelType.TablixModel:
                    TablixJsonModel tablix = new TablixJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, IsClientExport = this.IsClientExport, ResourceHandler = this.ResourceHandler };
                    // A tablix gets the current prefix unchanged, without its own name.
                    tablix.ParentName = this.ParentName;
                    model = tablix.GetModel(item, this.IsPrintMode, this.CurrentPage, visualModels);
                    break;
                case ModelType.ChartModel:
                    ChartJsonModel chart = new ChartJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                    model = chart.GetModel(item, this.IsPrintMode);
                    break;
                case ModelType.GaugeModel:
                    GaugeJsonModel gauge = new GaugeJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                    model = gauge.GetModel(item, this.IsPrintMode);
                    break;
                case ModelType.MapModel:
                    MapJsonModel map = new MapJsonModel() { IsClient = this.IsClient, EmbedImageData = this.EmbedImageData, ResourceHandler = this.ResourceHandler };
                    model = map.GetModel(item, this.IsPrintMode);
                    break;
            }
            // In client export, charts, gauges and maps go to the shared list and nothing is
            // returned for them; without a list, they are returned as usual.
            if (this.IsClientExport && visualModels != null && model != null && (item.ModelType == ModelType.ChartModel || item.ModelType == ModelType.GaugeModel || item.ModelType == ModelType.MapModel))
            {
                visualModels.Add(model);
                return null;
            }
            return model;
        }

        /// <summary>
        /// Drops the references and disposes the border before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            this.instance = null;
            this._containerModel = null;
            this.ToolTip = null;
            this.PageName = null;
            this.BackgroundColor = null;
            this.BackgroundImageSrc = null;
            this.ReportItemModels = null;
            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }
            base.Dispose();
        }
    }
}
