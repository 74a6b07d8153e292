/*
 * Turns an evaluated image item into this object for the client, where the picture is referenced
 * by a resource key instead of inline bytes. GetModel sets the common fields, bounds and sizing,
 * then stops early on missing properties or an error. Otherwise it copies the tooltip, action,
 * rotation, border and padding, and finally picks the resource according to the image source.
 * Dispose releases the source, tooltip, action and border.
 */
namespace BoldReports.Serialization.JsonModels
{
    using BoldReports.ItemModels;
    using BoldReports.RDL.Data;
    using BoldReports.RDL.DOM;
    using BoldReports.RDL.ItemModel;
    using BoldReports.Web.ReportViewer.Internal;

    /// <summary>
    /// Serializes an image of a rendered page; the image itself is served as a resource.
    /// </summary>
    public class ImageJsonModel : ReportItemBaseModel
    {
        public string ImageSrc { get; set; }

        public string Sizing { get; set; }

        public string ToolTip { get; set; }

        public int Angle { get; set; }

        public BorderVal Border { get; set; }

        public ThicknessExval Padding { get; set; }

        public ReportActionInfoExpVal ActionInfo { get; set; }

        /// <summary>
        /// Expects an ImageModel, because the cast result is read for the bookmark, sizing,
        /// properties and image data.
        /// </summary>
        internal ReportItemBaseModel GetModel(IReportItemModeler model, bool isPrintMode)
        {
            ImageModel imageModel = model as ImageModel;
            ImageJsonModel instance = new ImageJsonModel();
            instance.Name = model.Name;
            instance.ItemName = model.ItemName;
            instance.ItemType = "ImageModel";
            instance.Hidden = model.Hidden;
            instance.IsTablixChild = model.IsTablixChild;
            instance.IsTablixInnerChild = model.IsTablixInnerChild;
            instance.EmbedImageData = this.EmbedImageData;
            instance.ErrorInformation = model.ErrorInformation;
            instance.Bookmark = imageModel.Bookmark;
            // Sizing is set before the early return, so it is sent even for an image with an
            // error.
            instance.Sizing = imageModel.ImageSize.ToString();
            LineJsonModel.SetBounds(instance, model, isPrintMode);
            ImagePropertiesExpVal properties = imageModel.ImageProperties;
            if (properties == null || model.HasError(model.ErrorInformation))
            {
                return instance;
            }
            instance.ToolTip = properties.ToolTip;
            instance.ActionInfo = properties.ImageActionInfo;
            // The stored angle is converted by the report utility into the integer Angle sent to
            // the client.
            instance.Angle = BoldReports.RDL.Internal.ReportUtil.GetImageRotateAngle(properties.Angle);
            if (properties.Border != null)
            {
                instance.Border = TablixJsonModel.GetBorderModel(properties.Border);
            }
            if (properties.Padding != null)
            {
                // Padding is copied field by field into a new value rather than shared.
                instance.Padding = new ThicknessExval() { Top = properties.Padding.Top, Left = properties.Padding.Left, Right = properties.Padding.Right, Bottom = properties.Padding.Bottom };
            }
            // ImageSrc stays null without a resource handler or an image value.
            if (this.ResourceHandler != null && !string.IsNullOrEmpty(properties.Value))
            {
                // Embedded and external sources are resolved through the item's report model. Any
                // other source uses the already loaded bytes, and only when ImageData is a byte
                // array.
                if (properties.Source == Source.Embedded)
                {
                    instance.ImageSrc = this.GetEmbeddedImageResource(properties.Value, model.Model);
                }
                else if (properties.Source == Source.External)
                {
                    instance.ImageSrc = this.GetExternalImageResource(properties.Value, model.Model);
                }
                else if (imageModel.ImageData is byte[])
                {
                    instance.ImageSrc = this.ResourceHandler.AddResource(new ImageResource((byte[])imageModel.ImageData, imageModel.ImageFormat, model.Name));
                }
            }
            return instance;
        }

        public override void Dispose()
        {
            this.ImageSrc = null;
            this.ToolTip = null;
            this.ActionInfo = null;
            if (this.Border != null)
            {
                this.Border.Dispose();
                this.Border = null;
            }
            base.Dispose();
        }
    }
}
