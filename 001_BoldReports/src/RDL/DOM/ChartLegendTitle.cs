/*
 * Reads and writes a legend's title: its caption text, its separator and its style. Caption is
 * written every time, while the separator is left out at Separator.None and the style when null.
 */
using System.Text;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Visualizer for defining ChartLegendTitle
    /// </summary>
    public class ChartLegendTitle
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartLegendTitle class.
        /// </summary>
        public ChartLegendTitle()
        { }

        /// <summary>
        /// Initializes a new instance of the ChartLegendTitle class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartLegendTitle(ReportSerializer serializer)
        {
            // Consumes nodes up to the closing ChartLegendTitle tag; children that match none of
            // the three names are passed over.
            while (!serializer.IsEndElement("ChartLegendTitle"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Caption"))
                    {
                        Caption = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsElement("TitleSeparator"))
                    {
                        // The separator text is turned into a Separator value by
                        // ReportEnumConverter, and WriteElement turns it back into text with
                        // ReportUtil.GetString.
                        TitleSeparator = ReportEnumConverter.GetSeparator(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsElement("Style"))
                    {
                        Style = new Style(serializer);
                    }
                }
                serializer.Read();
            }
        }

        #endregion

        #region Write ChartLegendTitle Element
        
        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartLegendTitle");//Start ChartLegendTitle element.
            // Caption is written without a null or empty check, unlike the separator and style.
            serializer.WriteElementString("Caption", Caption);
            // A None separator writes no TitleSeparator element.
            if (TitleSeparator != Separator.None)
            {
                serializer.WriteElementString("TitleSeparator", ReportUtil.GetString(TitleSeparator));
            }
            if (Style != null)
            {
                // Style writes its own nested element inside the ChartLegendTitle tags.
                Style.WriteElement(serializer);
            }
            serializer.WriteEndElement();//End ChartLegendTitle element.
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Caption of the ChartLegendTitle.
        /// </summary>
        public string Caption { get; set; }
        
        /// <summary>
        /// Gets or sets the TitleSeparator of the ChartLegendTitle.
        /// </summary>
        public Separator TitleSeparator { get; set; }

        /// <summary>
        /// Gets or sets the Style of the ChartLegendTitle.
        /// </summary>
        public Style Style { get; set; }
        #endregion
    }
}
