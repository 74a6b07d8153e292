/*
 * Holds one image resource for the report viewer, either as a System.Drawing Image or as a raw
 * byte array, together with a format and a resource ID, and is marked for JSON serialization.
 * ContentType derives a MIME string from the format. SVG gets a fixed string; other formats go
 * through GetImageFormat to a GDI+ ImageFormat, whose GUID is matched against the installed
 * encoders. WriteTo saves the held Image to a stream in that format, and Dispose releases the
 * Image and drops the byte array.
 */
namespace BoldReports.Web.ReportViewer.Internal
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using BoldReports.RDL.Internal;
    using System.IO;
    using Newtonsoft.Json;

    [JsonObject]
    internal class ImageResource
    {
        [JsonProperty]
        public ImageFormats format;
        [JsonProperty]
        private Image image;

        public ImageResource() { }

        [JsonProperty]
        public byte[] Byte { get; set; }

        [JsonProperty]
        public Image Image
        {
            get { return this.image; }
        }

        [JsonProperty]
        public string ResourceID { get; set; }

        [JsonProperty]
        public string ContentType
        {
            get { return GetMimeType(format); }
        }

        /// <summary>
        /// Used when the resource is a decoded Image; Byte stays null, so only this form can be
        /// written with WriteTo.
        /// </summary>
        public ImageResource(Image img, ImageFormats format, string name)
        {
            this.image = img;
            this.format = format;
            this.ResourceID = name;
        }

        /// <summary>
        /// Used when the resource is already encoded bytes; the Image stays null.
        /// </summary>
        public ImageResource(byte[] bytes, ImageFormats format, string name)
        {
            this.Byte = bytes;
            this.format = format;
            this.ResourceID = name;
        }

        /// <summary>
        /// Walks the GDI+ encoders and returns the MimeType of the first whose FormatID equals the
        /// mapped ImageFormat's Guid, so Png yields the PNG encoder's MIME type. An empty string
        /// comes back when no encoder matches.
        /// </summary>
        private string GetMimeType(ImageFormats imagesFormat)
        {
            if (imagesFormat == ImageFormats.Svg)
            {
                return "image/svg+xml";
            }
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
            ImageFormat imageFormat = GetImageFormat(format);
            foreach (ImageCodecInfo encoder in encoders)
            {
                if (encoder.FormatID == imageFormat.Guid)
                {
                    return encoder.MimeType;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps the five GDI+-backed enum values one to one; any other value, Svg included, returns
        /// null.
        /// </summary>
        public ImageFormat GetImageFormat(ImageFormats imagesFormat)
        {
            ImageFormat imageFormat = null;
            if (imagesFormat == ImageFormats.Bmp)
                imageFormat = ImageFormat.Bmp;
            else if (imagesFormat == ImageFormats.Emf)
                imageFormat = ImageFormat.Emf;
            else if (imagesFormat == ImageFormats.Gif)
                imageFormat = ImageFormat.Gif;
            else if (imagesFormat == ImageFormats.Jpeg)
                imageFormat = ImageFormat.Jpeg;
            else if (imagesFormat == ImageFormats.Png)
                imageFormat = ImageFormat.Png;
            return imageFormat;
        }

        /// <summary>
        /// Releases the Image only when one was supplied and clears the byte reference, so the
        /// object should not be written after this call.
        /// </summary>
        public void Dispose()
        {
            if (this.image != null)
            {
                this.image.Dispose();
            }
            this.Byte = null;
        }

        /// <summary>
        /// Needs the Image-based constructor and a format that GetImageFormat maps.
        /// </summary>
        public void WriteTo(Stream stream)
        {
            image.Save(stream, GetImageFormat(format));
        }
    }
}
