/*
 * Holds the grid line settings shared by meridians and parallels (visibility, line style,
 * interval, label display and label position) and reads and writes them as child elements. The
 * reading constructor and UpdateBaseProperty test the same five elements. The subclasses call
 * UpdateBaseProperty from their own loops and call WriteBaseElement inside their own tags.
 */
using BoldReports.Base.Utils;
using System.Xml.Serialization;

namespace BoldReports.RDL.DOM
{
    public class MapGridLines
    {
        /// <summary>
        /// The field initializer runs for every constructor, so a grid whose markup has no Interval
        /// element still reports and writes "20".
        /// </summary>
        private string interval = "20";

        public MapGridLines()
        {
        }

        public MapGridLines(ReportSerializer serializer)
        {
            while(!serializer.IsEndElement("MapGridLines"))
            {
                if(!serializer.CanIgnore())
                {
                    if(serializer.IsValueElement("Hidden"))
                        Hidden = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if(serializer.IsElement("Style"))
                        Style = new Style(serializer);
                    else if(serializer.IsValueElement("Interval"))
                        Interval = serializer.ReadValueElementValue();
                    else  if(serializer.IsValueElement("ShowLabels"))
                        ShowLabels = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                    else if (serializer.IsValueElement("LabelPosition"))
                        LabelPosition = serializer.ReadValueElementValue();
                }
                serializer.Read();
            }
        }
        /// <summary>
        /// Tests the same chain as the reading constructor, but for one node at a time, and leaves
        /// the loop and the Read to the caller.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Hidden"))
                Hidden = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if(serializer.IsElement("Style"))
                Style = new Style(serializer);
            else if (serializer.IsValueElement("Interval"))
                Interval = serializer.ReadValueElementValue();
            else if (serializer.IsValueElement("ShowLabels"))
                ShowLabels = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
            else if (serializer.IsValueElement("LabelPosition"))
                LabelPosition = serializer.ReadValueElementValue();
        }

        internal void WriteBaseElement(ReportSerializer serializer)
        {
            // Hidden and ShowLabels are written only when true, and an absent element reads back
            // as false, so both round-trip.
            if (Hidden)
                serializer.WriteElementString("Hidden", ReportUtil.GetString(Hidden));
            if (Style != null) Style.WriteElement(serializer);
            if (!string.IsNullOrEmpty(Interval))
                serializer.WriteElementString("Interval", Interval);
            if (ShowLabels)
                serializer.WriteElementString("ShowLabels", ReportUtil.GetString(ShowLabels));
            if (!string.IsNullOrEmpty(LabelPosition))
                serializer.WriteElementString("LabelPosition", LabelPosition);
        }

        public bool Hidden { get; set; }
        public Style Style { get; set; }
        public string Interval 
        {
            get
            {
                // Example: after an Interval of "NaN" is read, the getter returns "20", so
                // WriteBaseElement writes 20; any other text, such as "10", comes back unchanged.
                return interval == "NaN" ? "20" : interval;
            }
            set
            {
                interval = value;
            }
        }
        public bool ShowLabels { get; set; }
        public string LabelPosition { get; set; }
        #region ShouldSerialize

        /// <summary>
        /// XmlSerializer uses this to decide whether to emit Interval. It returns false only when
        /// Interval has been set to null or empty, because both NaN and the default read as "20".
        /// </summary>
        public bool ShouldSerializeInterval()
        {
            return !string.IsNullOrEmpty(Interval);
        }

        #endregion
    }
}
