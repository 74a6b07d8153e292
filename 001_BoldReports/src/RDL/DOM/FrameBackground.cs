/*
 * The background inside the frame of a gauge: its style, read from and written to a
 * FrameBackground element.
 */
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The background inside the frame of a gauge.
    /// </summary>
    public class FrameBackground
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FrameBackground class.
        /// </summary>
        public FrameBackground()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FrameBackground class from the FrameBackground element the serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        public FrameBackground(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("FrameBackground"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsElement("Style"))
                    this.Style = new Style(serializer);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the style of the background.
        /// </summary>
        public Style Style { get; set; }

        #endregion

        #region Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("FrameBackground");
            if (this.Style != null)
                this.Style.WriteElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
