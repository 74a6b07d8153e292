/*
 * Abstract base for serialized report items that carries layout geometry, visibility and export
 * flags, and turns image sources into resource identifiers through a shared ResourceHandler. A
 * base64 string can be decoded to a stream, or an image value can be resized to PNG. Embedded and
 * external images are looked up on a ReportModel, and their raw bytes are registered. Every
 * resource helper calls ResourceHandler, so it must be assigned before those calls;
 * RemoveReferences and Dispose set it back to null.
 */
using System;
using BoldReports.Web;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using BoldReports.Web.ReportViewer.Internal;
using Image = System.Drawing.Image;
using System.Drawing;
using BoldReports.RDL.DOM;
using BoldReports.RDL.Data;
using BoldReports.RDL.Internal;

namespace BoldReports.Serialization.JsonModels
{
    public abstract class ReportItemBaseModel : IReportDispose
    {
        internal ResourceHandler ResourceHandler;
        public string Name { get; set; }
        public string ItemName { get; set; }
        public double Top { get; set; }
        public double Left { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public string ItemType { get; set; }
        public bool IsTablixChild { get; set; }
        public bool IsTablixInnerChild { get; set; }
        public bool CanGrow { get; set; }
        public bool Hidden { get; set; } = false;
        public bool CanShrink { get; set; } = false;
        internal bool IsClient { get; set; } = false;

        public bool EmbedImageData { get; set; } = false;
        public bool IsClientExport { get; set; } = false;
        public string Bookmark { get; set; }

        public List<CustomPropertyExpVal> CustomProperties { get; set; }
        public ErrorInformation ErrorInformation { get; set; }

        internal Stream GetImgStream(string imgstr)
        {
            // Invalid base64 makes Convert.FromBase64String throw FormatException; the stream
            // starts at position 0 over the decoded bytes, and the caller owns it.
            byte[] imageBytes = Convert.FromBase64String(imgstr);
            MemoryStream stream = new MemoryStream(imageBytes);
            return stream;
        }
        internal string GetImageResource(object value, string name, double width, double height, ImageFormats imageFormat)
        {

            MemoryStream memoryStreamIn = new MemoryStream();
            // ImageConverter turns the value, for example a byte array, into an Image, and the
            // Bitmap constructor scales it to the requested size after width and height are
            // truncated, so 120.9 by 40.2 becomes 120 by 40.
            Image image = (Image)(new ImageConverter()).ConvertFrom(value);
            Bitmap bmp = new Bitmap(image, (int)width, (int)height);
            // The bitmap is encoded as PNG into memory before both images are disposed, so the
            // bytes outlive the GDI objects.
            bmp.Save(memoryStreamIn, ImageFormat.Png);           
            bmp.Dispose();
            image.Dispose();
            // ToArray copies the whole buffer regardless of the stream position, so no rewind is
            // needed after Save.
            var imageResource = new ImageResource(memoryStreamIn.ToArray(), ImageFormats.Png, name);
            return ResourceHandler.AddResource(imageResource);
        }
        internal string GetEmbeddedImageResource(string embeddedImageName, ReportModel model)
        {
            EmbeddedImageInfo embeddedImageInfo = model.GetEmbeddedImage(embeddedImageName);
            // Any format other than SVG is labelled Bmp; when the lookup returned null the format
            // is computed but unused because null is returned below.
            ImageFormats imageFormat = embeddedImageInfo?.ImageFormat == ImageFormats.Svg ? ImageFormats.Svg : ImageFormats.Bmp;
            if (embeddedImageInfo != null)
            {
                var imageResource = new ImageResource(embeddedImageInfo.Data, imageFormat, embeddedImageName);
                return ResourceHandler.AddResource(imageResource);
            }
            // Null signals that the model had no image under that name.
            return null;
        }
        internal string GetExternalImageResource(string value, ReportModel model)
        {
            // For "images/logo.png" the resource name becomes "logo".
            var imageFileName = Path.GetFileNameWithoutExtension(value);
            EmbeddedImageInfo embeddedImageInfo = model.GetExternalImage(value, imageFileName, String.Empty);
            ImageFormats imageFormat = embeddedImageInfo?.ImageFormat == ImageFormats.Svg ? ImageFormats.Svg : ImageFormats.Bmp;
            if (embeddedImageInfo != null)
            {
                var imageResource = new ImageResource(embeddedImageInfo.Data, imageFormat, imageFileName);
                return ResourceHandler.AddResource(imageResource);
            }
            return null;
        }

        internal virtual void RemoveReferences()
        {
            // After this, any Get...Resource call throws NullReferenceException until a handler is
            // assigned again.
            this.ResourceHandler = null;
        }

        internal string GetDatabaseImageResource()
        {
            // Always returns null.
            return null;
        }

        public virtual void Dispose()
        {
            // Only Name, ErrorInformation and ResourceHandler are cleared; geometry, flags and
            // CustomProperties keep their values.
            this.Name = null;
            this.ErrorInformation = null;
            this.ResourceHandler = null;
        }
    }
}
