/*
 * Builds the model of a report image item in two phases. The constructor reads the item's position
 * and size in pixels, maps its sizing mode, and stores expression keys for its properties in
 * ImageExp. Evaluate then settles visibility, bookmark and document map label, and calls
 * EvaluateItemProperties, which resolves the keys into ImageProperties and loads the image bytes
 * and format. Both phases catch every exception and record it as error information instead of
 * throwing. GetModel makes a copy that shares the expression set.
 */
using System;
using BoldReports.RDL.Data;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Internal;
using Newtonsoft.Json;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// How an image fills its bounds.
    /// </summary>
    internal enum ImageStretch
    {
        /// <summary>
        /// The image keeps its own size (AutoSize and Clip).
        /// </summary>
        None,

        /// <summary>
        /// The image is stretched to the bounds (Fit).
        /// </summary>
        Fill,

        /// <summary>
        /// The image is scaled to the bounds keeping its aspect ratio (FitProportional).
        /// </summary>
        Uniform
    }

    /// <summary>
    /// Represents the model of an image: an embedded image, an external image read by its address, or an image from a data field.
    /// </summary>
    [JsonObject]
    internal class ImageModel : ReportItemModeler
    {
        /// <summary>
        /// Built once in the constructor; GetModel hands the same instance to each copy.
        /// </summary>
        [JsonProperty]
        internal ImagePropertiesExp ImageExp { get; set; }

        /// <summary>
        /// Replaced by a new object on each EvaluateItemProperties call.
        /// </summary>
        [JsonProperty]
        public ImagePropertiesExpVal ImageProperties { get; set; }

        /// <summary>
        /// Gets or sets the image bytes; an external image stays null until a writer reads it from its address.
        /// </summary>
        [JsonProperty]
        public object ImageData { get; set; }

        /// <summary>
        /// Png unless the evaluated MIME type names another format; an embedded image's own format
        /// overrides both.
        /// </summary>
        [JsonProperty]
        public ImageFormats ImageFormat { get; set; }

        [JsonProperty]
        public ImageStretch ImageSize { get; set; }

        /// <summary>
        /// Used by GetModel to create an empty copy that UpdateModel then fills.
        /// </summary>
        internal ImageModel()
        {
        }

        internal ImageModel(ReportItem reportItem, ReportModel pageModel, bool isTablixChild, bool isKeepTogether)
        {
            try
            {
                DOM.Image image = reportItem as DOM.Image;
                this.IsTablixChild = isTablixChild;
                this.KeepTogether = isKeepTogether;
                this.ModelType = ModelType.ImageModel;
                this.Model = pageModel;
                this.ReportItem = reportItem;
                this.Name = this.ItemName = reportItem.Name;
                // A missing position or size counts as 0 pixels.
                this.Top = reportItem.Top != null ? reportItem.Top.PixelValue : 0;
                this.Left = reportItem.Left != null ? reportItem.Left.PixelValue : 0;
                this.Width = reportItem.Width != null ? reportItem.Width.PixelValue : 0;
                this.Height = reportItem.Height != null ? reportItem.Height.PixelValue : 0;
                // Fit maps to Fill, FitProportional to Uniform, and any other sizing to None.
                this.ImageSize = image.Sizing == Sizing.Fit ? ImageStretch.Fill : image.Sizing == Sizing.FitProportional ? ImageStretch.Uniform : ImageStretch.None;
                // The expression engine is reached through the report model, so it is pointed at
                // this item before any keys are built; Evaluate does the same.
                this.Model.ExpressionEngine.ReportItemName = this.Name;

                ImagePropertiesExp exp = new ImagePropertiesExp();
                this.ImageExp = exp;
                // Source is copied as is, not as an expression, so the kind of image is fixed when
                // the model is built.
                exp.Source = image.Source;
                exp.Value = GetExpressionKey(image.Value);
                exp.MIMEType = GetExpressionKey(image.MIMEType);
                exp.Hidden = this.UpdateVisibility(image.Visibility);
                exp.Bookmark = GetExpressionKey(image.Bookmark);
                exp.DocumentMapLabel = GetExpressionKey(image.DocumentMapLabel);
                // Passes true whenever the item has a non-empty document map label.
                Model.UpdateOnDemandProcessLimitation(!string.IsNullOrEmpty(image.DocumentMapLabel));
                exp.ToolTip = GetExpressionKey(image.ToolTip);
                exp.ActionInfo = GetActionInfo(image.ActionInfo);
                exp.CustomProperties = GetCustomPropertiesExp(image.CustomProperties);
                // Without a style, Border and Padding stay null; EvaluateItemProperties then uses
                // zero padding.
                if (image.Style != null)
                {
                    exp.Border = GetBorderExp(image.Style);
                    // Padding is kept as size objects here and converted to pixels only at
                    // evaluation.
                    exp.Padding = new ThicknessExp()
                    {
                        TopSize = image.Style.PaddingTop,
                        LeftSize = image.Style.PaddingLeft,
                        RightSize = image.Style.PaddingRight,
                        BottomSize = image.Style.PaddingBottom
                    };
                }
            }
            catch (Exception ex)
            {
                // A ReportException already carries its error information; any other exception is
                // wrapped with code RE0556 and the item's name.
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    ReportException reportException = ReportUtil.UpdateException(Model.CommonProperties, "RE0556", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            // Runs after the try and catch, whether or not an exception was caught.
            this.SetErrorInformation("RE0555");
        }

        public override void Evaluate()
        {
            try
            {
                // An item that failed during construction skips all evaluation except the base
                // step.
                if (HasError(ErrorInformation))
                {
                    base.Evaluate();
                    return;
                }
                this.Model.ExpressionEngine.ReportItemName = this.Name;
                // A null key means visible; otherwise the item is hidden only when TryParse<bool>
                // on the evaluated string returns true.
                this.Hidden = this.ImageExp.Hidden != null && this.TryParse<bool>(GetEvalExpressionString(this.ImageExp.Hidden));
                if (!string.IsNullOrEmpty(this.ImageExp.Bookmark))
                {
                    this.Bookmark = GetEvalExpressionString(this.ImageExp.Bookmark);
                    UpdateBookmarkModel();
                }
                if (!string.IsNullOrEmpty(this.ImageExp.DocumentMapLabel))
                {
                    this.DocumentMapLabel = GetEvalExpressionString(this.ImageExp.DocumentMapLabel);
                    // An expression that evaluates to an empty label adds no document map entry.
                    if (!string.IsNullOrEmpty(this.DocumentMapLabel))
                    {
                        UpdateDocumentMapModel();
                    }
                }
                // Hidden items, and under virtual evaluation any item inside a tablix, skip this
                // step, so ImageProperties and ImageData keep whatever they held before.
                if (!this.IsItemHidden() && (!this.Model.EnableVirtualEvaluation || (!this.IsTablixChild && !this.IsTablixInnerChild)))
                {
                    this.EvaluateItemProperties();
                }
            }
            catch (Exception ex)
            {
                if (ex is ReportException)
                {
                    AddExceptionDetails(((ReportException)ex).ErrorInformation);
                }
                else
                {
                    // Same handling as the constructor, with code RE0559 for evaluation failures.
                    ReportException reportException = ReportUtil.UpdateException(this.Model.CommonProperties, "RE0559", null, Name, null, null, null, ex.StackTrace, ex, null, null);
                    AddExceptionDetails(reportException.ErrorInformation);
                }
            }
            SetErrorInformation("RE0560");
            base.Evaluate();
        }

        public override void EvaluateItemProperties()
        {
            ImagePropertiesExp exp = this.ImageExp;
            ImagePropertiesExpVal value = new ImagePropertiesExpVal();
            value.Source = exp.Source;
            value.MIMEType = GetEvalExpressionString(exp.MIMEType);
            value.ToolTip = GetEvalExpressionString(exp.ToolTip);
            // Reuses the label Evaluate already computed instead of evaluating it again.
            value.DocumentMapLabel = this.DocumentMapLabel;
            value.ZIndex = this.ReportItem.ZIndex;
            value.ImageActionInfo = GetActionInfoVal(exp.ActionInfo);
            value.CustomProperties = GetCustomPropertiesEval(exp.CustomProperties);
            value.Border = GetBorderEval(exp.Border);
            value.Padding = new ThicknessExpval();
            // Each missing side counts as 0, and with no padding at all every side is 0.
            if (exp.Padding != null)
            {
                value.Padding.Top = exp.Padding.TopSize != null ? exp.Padding.TopSize.PixelValue : 0;
                value.Padding.Left = exp.Padding.LeftSize != null ? exp.Padding.LeftSize.PixelValue : 0;
                value.Padding.Right = exp.Padding.RightSize != null ? exp.Padding.RightSize.PixelValue : 0;
                value.Padding.Bottom = exp.Padding.BottomSize != null ? exp.Padding.BottomSize.PixelValue : 0;
            }
            CustomPropertyExpVal angle;
            // An ANGLE custom property, when present and not null, sets the image's rotation
            // angle.
            if (GetCustomPropertyObject("ANGLE", value.CustomProperties, out angle) && angle != null)
            {
                value.Angle = angle.Value;
            }
            this.ImageFormat = !string.IsNullOrEmpty(value.MIMEType) ? ReportUtil.GetImageFormat(value.MIMEType) : ImageFormats.Png;
            // Cleared so that bytes from an earlier evaluation do not carry over; an external
            // image keeps it null.
            this.ImageData = null;

            object data = GetEvalExpression(exp.Value);
            // Field values are unwrapped to the raw value they hold.
            if (data is ReportFieldValue)
            {
                data = (data as ReportFieldValue).Value;
            }
            // A database image takes a byte array as it is, or decodes a non-empty string as
            // base64; any other value leaves both the bytes and Value null. A string that is not
            // valid base64 makes Convert.FromBase64String throw, which Evaluate's catch records.
            if (exp.Source == Source.Database)
            {
                byte[] bytes = data as byte[];
                if (bytes == null && data is string && !string.IsNullOrEmpty((string)data))
                {
                    bytes = Convert.FromBase64String((string)data);
                }
                this.ImageData = bytes;
                // The bytes are encoded back to base64 so that the serialized properties carry
                // them as text.
                value.Value = bytes != null ? Convert.ToBase64String(bytes) : null;
            }
            else
            {
                // For other sources the value's string form is kept, such as an embedded image's
                // name or an external image's address.
                value.Value = data != null ? data.ToString() : null;
                if (exp.Source == Source.Embedded && value.Value != null)
                {
                    // The name is checked first, then looked up; if no image is found, ImageData
                    // stays null and the format stays as derived from the MIME type.
                    this.Model.ValidateEmbeddedImage(this.Name, value.Value, null);
                    EmbeddedImageInfo embeddedImage = this.Model.GetEmbeddedImage(value.Value);
                    if (embeddedImage != null)
                    {
                        this.ImageData = embeddedImage.Data;
                        this.ImageFormat = embeddedImage.ImageFormat;
                    }
                }
            }
            this.ImageProperties = value;
            if (!string.IsNullOrEmpty(this.ToggleItem))
            {
                GetTextBoxModel(this.ToggleItem);
            }
        }

        public override void EvaluateItemBorder()
        {
            // This method can run before any EvaluateItemProperties call, so an empty properties
            // object is made to hold the border.
            if (this.ImageProperties == null)
            {
                this.ImageProperties = new ImagePropertiesExpVal();
            }
            this.ImageProperties.Border = GetBorderEval(this.ImageExp.Border);
        }

        public override IReportItemModeler GetModel()
        {
            // Apart from what UpdateModel copies, only the expression set and sizing mode carry
            // over; the image properties, bytes and format are not set here.
            ImageModel image = new ImageModel();
            UpdateModel(image);
            image.ImageExp = this.ImageExp;
            image.ImageSize = this.ImageSize;
            return image;
        }

        public override void DisposeReportItemObj()
        {
            // Drops the image's references before the base class releases its own.
            this.ImageExp = null;
            this.ImageProperties = null;
            this.ImageData = null;
            base.DisposeReportItemObj();
        }
    }
}
