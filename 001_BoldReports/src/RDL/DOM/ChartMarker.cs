/*
 * Describes a chart series marker: its type, size and style. These are read from a ChartMarker
 * element and written back with only the parts that are set, so a marker with nothing set writes
 * an empty element.
 */
using System;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// C# Visualizer for defining ChartMarker
    /// </summary>
    public class ChartMarker
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ChartMarker class.
        /// </summary>
        public ChartMarker()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ChartMarker class.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        public ChartMarker(ReportSerializer serializer)
        {
            // Loops node by node to the closing ChartMarker tag. A repeated child overwrites the
            // earlier value, and unknown children are passed over.
            while (!serializer.IsEndElement("ChartMarker"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Type"))
                    {
                        Type = serializer.ReadValueElementValue();
                    }
                    else if (serializer.IsValueElement("Size"))
                    {
                        // Size text is parsed into a Size object here, and WriteElement turns it
                        // back into text with ReportUtil.GetSizeString.
                        Size = new Size(serializer.ReadValueElementValue());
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

        #region Write ChartMarker Element
        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartMarker");//Start ChartMarker element.
            {
                // Type is a plain string, and null or empty is left out. The DefaultValue of
                // "None" on the property does not initialise it, so a marker built in code starts
                // with no Type.
                if (!string.IsNullOrEmpty(Type))
                {
                    serializer.WriteElementString("Type", Type);
                }
                if (Size != null)
                {
                    serializer.WriteElementString("Size", ReportUtil.GetSizeString(Size));
                }
                if (Style != null)
                {
                    // Style writes its own nested element between the ChartMarker tags.
                    Style.WriteElement(serializer);
                }
            }
            serializer.WriteEndElement();//End ChartMarker element.
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the ChartSeries ChartMarker type
        /// </summary>
        [System.ComponentModel.DefaultValue("None")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; set; }
        
        /// <summary>
        ///  Gets or sets the size of the ChartSeries ChartMarker.
        /// </summary>
        public Size Size { get; set; }
       
        ///<summary>
        ///Defines the ChartMarker Style.
        ///</summary>
        public Style Style { get; set; }
        #endregion
    }
}
