/*
 * Holds eight on/off flags, one per direction, marking where a chart label must not be moved. They
 * are read from the child elements of ChartNoMoveDirection and written back. Each flag is parsed
 * with ReportUtil.GetBoolean and written with ReportUtil.GetString. Only true flags are written,
 * since a missing child reads back as the bool default false.
 */
using System.Text;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    ///  ChartNoMoveDirection defines the directions in which a chart label must not be moved.
    /// </summary>
    public class ChartNoMoveDirection
    {
        #region Constructors

	    /// <summary>
        /// Initializes a new instance of the ChartNoMoveDirection class.
	    /// </summary>
	    public ChartNoMoveDirection()
	    {
	    }

	    /// <summary>
        /// Initializes a new instance of the ChartNoMoveDirection class.
	    /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
	    public ChartNoMoveDirection(ReportSerializer serializer)
	    {
            // Runs node by node to the closing ChartNoMoveDirection tag. Directions not present
            // keep false, and a repeated direction keeps the last value read.
            while (!serializer.IsEndElement("ChartNoMoveDirection"))
            {
                if (!serializer.CanIgnore())
                {
                    // Each direction is matched by its value-element name, and the chain stops at
                    // the first match, so one node sets at most one flag.
                    if (serializer.IsValueElement("Up"))
                    {
                        // GetBoolean turns the text into a bool, so these properties hold only
                        // true or false, unlike the string flags of ChartLegend.
                        Up = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Left"))
                    {
                        Left = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Right"))
                    {
                        Right = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Down"))
                    {
                        Down = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("UpLeft"))
                    {
                        UpLeft = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("UpRight"))
                    {
                        UpRight = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("DownLeft"))
                    {
                        DownLeft = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("DownRight"))
                    {
                        DownRight = BoldReports.Base.Utils.ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    }
                }
                serializer.Read();
            }
        }

        #endregion

        #region Write ChartNoMoveDirection Element

        /// <summary>
        /// Writes the Element/XML node into the file that is represented by the ReportDeSerializer instance.
        /// </summary>
        /// <param name="serializer">A reference to the ReportDeSerializer instance.</param>
	    internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("ChartNoMoveDirection");//Start ChartNoMoveDirection element.
            // A false flag is left out because reading treats a missing child as false. For
            // example, Up true and the other seven false writes only an Up child, and reading that
            // back gives the same eight values.
            if (Up)
            {
                {
                    serializer.WriteElementString("Up", BoldReports.Base.Utils.ReportUtil.GetString(Up));
                }
            }
            if (Left)
            {
                {
                    serializer.WriteElementString("Left", BoldReports.Base.Utils.ReportUtil.GetString(Left));
                }
            }
            if (Right)
            {
                {
                    serializer.WriteElementString("Right", BoldReports.Base.Utils.ReportUtil.GetString(Right));
                }
            }
            if (Down)
            {
                {
                    serializer.WriteElementString("Down", BoldReports.Base.Utils.ReportUtil.GetString(Down));
                }
            }
            // The four diagonal directions follow the same rule as the four straight ones: written
            // only when true.
            if (UpLeft)
            {
                {
                    serializer.WriteElementString("UpLeft", BoldReports.Base.Utils.ReportUtil.GetString(UpLeft));
                }
            }
            if (UpRight)
            {
                {
                    serializer.WriteElementString("UpRight", BoldReports.Base.Utils.ReportUtil.GetString(UpRight));
                }
            }
            if (DownLeft)
            {
                {
                    serializer.WriteElementString("DownLeft", BoldReports.Base.Utils.ReportUtil.GetString(DownLeft));
                }
            }
            if (DownRight)
            {
                {
                    serializer.WriteElementString("DownRight", BoldReports.Base.Utils.ReportUtil.GetString(DownRight));
                }
            }
            // With all eight flags false, the element is still written but has no children.
            serializer.WriteEndElement();//End ChartNoMoveDirection element.
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Up of the ChartNoMoveDirection element.
        /// </summary>
        public bool Up { get; set; }

        /// <summary>
        /// Gets or sets the Left of the ChartNoMoveDirection element.
        /// </summary>
        public bool Left { get; set; }

        /// <summary>
        /// Gets or sets the Right of the ChartNoMoveDirection element.
        /// </summary>
        public bool Right { get; set; }

        /// <summary>
        /// Gets or sets the Down of the ChartNoMoveDirection element.
        /// </summary>
        public bool Down { get; set; }

        /// <summary>
        /// Gets or sets the UpLeft of the ChartNoMoveDirection element.
        /// </summary>
        public bool UpLeft { get; set; }

        /// <summary>
        /// Gets or sets the UpRight of the ChartNoMoveDirection element.
        /// </summary>
        public bool UpRight { get; set; }

        /// <summary>
        /// Gets or sets the DownLeft of the ChartNoMoveDirection element.
        /// </summary>
        public bool DownLeft { get; set; }

        /// <summary>
        /// Gets or sets the DownRight of the ChartNoMoveDirection element.
        /// </summary>
        public bool DownRight { get; set; }

        #endregion
    }
}
