/*
 * Holds the color, style and width of one side of a report item's border, and reads and writes
 * them as XML. SideBorder keeps the three values and the logic shared by all sides.
 * UpdateBaseProperty assigns whichever of Width, Color or Style the reader is on, and
 * WriteBaseElement emits them. Each subclass only supplies its element name. When reading, it
 * loops over children until its own closing tag. When writing, it wraps the shared output in that
 * element.
 */
using System.Linq;
using System.Drawing;
using BoldReports.RDL.DOM;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Defines base border properties for an item in a report.
    /// </summary>
    public abstract class SideBorder
    {
        #region Public Properties

        /// <summary>
        /// Get or set the Color.
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Get or set the Style.
        /// </summary>
        public string Style { get; set; }

        /// <summary>
        /// Get or set the Width.
        /// </summary>
        public Size Width { get; set; }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Called once per child node. Names are matched ignoring case, and other children are left
        /// alone. A repeated child overwrites the earlier value. An empty element gives an empty
        /// string, or null when it is marked nil.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Width"))
            {
                // The width text is passed unchanged to the Size constructor, which does the
                // parsing.
                Width = new Size(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Color"))
            {
                Color = serializer.ReadValueElementValue();
            }
            else if (serializer.IsValueElement("Style"))
            {
                Style = serializer.ReadValueElementValue();
            }
        }

        /// <summary>
        /// Children are always written in the order Width, Color, Style, whatever order they were
        /// read in. Null or empty color and style strings are left out.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (Width != null)
            {
                // Width is turned back into text through ReportUtil.GetSizeString.
                serializer.WriteElementString("Width", ReportUtil.GetSizeString(Width));
            }
            if (!string.IsNullOrEmpty(Color))
            {
                serializer.WriteElementString("Color", Color);
            }
            if (!string.IsNullOrEmpty(Style))
            {
                serializer.WriteElementString("Style", Style);
            }
        }

        #endregion
    }

    /// <summary>
    /// Defines TopBorder properties for an item in a report.
    /// </summary>
    public class TopBorder : SideBorder
    {
        #region "Constructors"

        public TopBorder()
        {
        }

        /// <summary>
        /// Read TopBorder element from serializer.
        /// </summary>
        public TopBorder(ReportSerializer serializer)
        {
            // A self-closing <TopBorder/> satisfies this test before any Read, so the border keeps
            // all its properties unset.
            while (!serializer.IsEndElement("TopBorder"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                // Every node that is not skipped is passed to the base class, including tags it
                // does not know, which it leaves alone.
                UpdateBaseProperty(serializer);
            }
        }

        #endregion

       
        /// <summary>
        /// Write TopBorder element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The element is written even when all its properties are unset, which produces an
            // empty TopBorder element.
            serializer.WriteStartElement("TopBorder");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// Defines LeftBorder properties for an item in a report.
    /// </summary>
    public class LeftBorder : SideBorder
    {
        #region "Constructors"

        public LeftBorder()
        {
        }

        /// <summary>
        /// Read LeftBorder element from serializer.
        /// </summary>
        public LeftBorder(ReportSerializer serializer)
        {
            // Uses the same loop as TopBorder, but ends on the LeftBorder closing tag or a
            // self-closing LeftBorder.
            while (!serializer.IsEndElement("LeftBorder"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                UpdateBaseProperty(serializer);
            }
        }

        #endregion

        /// <summary>
        /// Write LeftBorder element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Wraps the shared Width, Color and Style output in a LeftBorder element.
            serializer.WriteStartElement("LeftBorder");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }

    /// <summary>
    /// Defines RightBorder properties for an item in a report.
    /// </summary>
    public class RightBorder : SideBorder
    {
        #region "Constructors"

        public RightBorder()
        {
        }

        /// <summary>
        /// Read RightBorder element from serializer.
        /// </summary>
        public RightBorder(ReportSerializer serializer)
        {
            // Uses the same loop, ending on the RightBorder closing tag.
            while (!serializer.IsEndElement("RightBorder"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
               UpdateBaseProperty(serializer);
            }

        }

        #endregion

        

        /// <summary>
        /// Write RightBorder element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Wraps the shared output in a RightBorder element, which is written even when it is
            // empty.
            serializer.WriteStartElement("RightBorder");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }


    /// <summary>
    /// Defines BottomBorder properties for an item in a report.
    /// </summary>
    public class BottomBorder : SideBorder
    {
        #region "Constructors"

        public BottomBorder()
        {
        }

        /// <summary>
        /// Read BottomBorder element from serializer.
        /// </summary>
        public BottomBorder(ReportSerializer serializer)
        {
            // Uses the same loop, ending on the BottomBorder closing tag.
            while (!serializer.IsEndElement("BottomBorder"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                {
                    continue;
                }
                UpdateBaseProperty(serializer);
            }
        }

        #endregion


        /// <summary>
        /// Write BottomBorder element to serializer.
        /// </summary>
        internal void WriteElement(ReportSerializer serializer)
        {
            // Wraps the shared output in a BottomBorder element, which is written even when it is
            // empty.
            serializer.WriteStartElement("BottomBorder");
            WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }
    }
}
