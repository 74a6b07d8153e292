namespace BoldReports.RDL.Internal
{
    /// <summary>
    /// Specifies the format of an image in a report.
    /// </summary>
    public enum ImageFormats
    {
        /// <summary>
        /// Bitmap.
        /// </summary>
        Bmp,

        /// <summary>
        /// Enhanced metafile.
        /// </summary>
        Emf,

        /// <summary>
        /// Windows metafile.
        /// </summary>
        Wmf,

        /// <summary>
        /// GIF.
        /// </summary>
        Gif,

        /// <summary>
        /// JPEG.
        /// </summary>
        Jpeg,

        /// <summary>
        /// PNG.
        /// </summary>
        Png,

        /// <summary>
        /// Scalable vector graphics.
        /// </summary>
        Svg
    }
}
