/*
 * Stores a chart element's Top, Left, Height and Width as floats and is the base class of
 * ChartInnerPlotPosition. The reading constructor loops to the ChartElementPosition closing tag.
 * UpdateBaseProperty handles a single node, so a subclass can run its own loop and closing-tag
 * check. WriteBaseElement writes only the four values and leaves the enclosing element to the
 * caller.
 */
using BoldReports.Base.Utils;
namespace BoldReports.RDL.DOM
{
    public class ChartElementPosition
    {
        public ChartElementPosition()
        {
        }
        /// <summary>
        /// This branch chain matches UpdateBaseProperty, so a new position field has to be added in
        /// both places.
        /// </summary>
        public ChartElementPosition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("ChartElementPosition"))
            {
                if (!serializer.CanIgnore())
                {
                    if (serializer.IsValueElement("Top"))
                    {
                        Top = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Left"))
                    {
                        Left = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Height"))
                    {
                        Height = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }
                    else if (serializer.IsValueElement("Width"))
                    {
                        Width = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
                    }                   
                }
                serializer.Read();
            }
        }
        /// <summary>
        /// Handles only the current node and makes no Read call of its own, because the caller's
        /// loop calls Read afterwards. Nodes with names other than the four are left untouched.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Top"))
            {
                Top = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Left"))
            {
                Left = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Height"))
            {
                Height = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            else if (serializer.IsValueElement("Width"))
            {
                Width = BoldReports.Base.Utils.ReportUtil.GetFloat(serializer.ReadValueElementValue());
            }
            
        }
        /// <summary>
        /// Values of zero or below are omitted, so zero and absent look the same after a save. For
        /// example, Top 5, Left 0, Height 80 and Width 0 write only Top and Height.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (this.Top > 0)
            {
                serializer.WriteElementString("Top", BoldReports.Base.Utils.ReportUtil.GetString(Top));
            }
            if (this.Left > 0)
            {
                serializer.WriteElementString("Left", BoldReports.Base.Utils.ReportUtil.GetString(Left));
            }
            if (this.Height > 0)
            {
                serializer.WriteElementString("Height", BoldReports.Base.Utils.ReportUtil.GetString(Height));
            }
            if (this.Width > 0)
            {
                serializer.WriteElementString("Width", BoldReports.Base.Utils.ReportUtil.GetString(Width));
            }           
        }
        public float Top
        {
            get;
            set;
        }
        public float Left
        {
            get;
            set;
        }
        public float Height
        {
            get;
            set;
        }
        public float Width
        {
            get;
            set;
        }
    }
}
