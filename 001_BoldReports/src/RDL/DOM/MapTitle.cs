/*
 * Reads and writes the title shown on a map panel as a MapTitle XML element, holding its name,
 * text, rotation angle and shadow offset. The serializer constructor walks the element's nodes
 * until its closing tag and passes any node it does not recognise to the inherited dockable
 * sub-item reader. WriteElement writes the same data back, putting the shared dockable settings
 * before the title's own child elements.
 */
namespace BoldReports.RDL.DOM
{
    using BoldReports.Base.Utils;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents the title which is displayed on a map panel.
    /// </summary>
    public class MapTitle : MapDockableSubItem
    {
        #region Private Members

        /// <summary>
        /// Raw stored angle, kept exactly as given, including the "NaN" marker that the Angle
        /// getter hides.
        /// </summary>
        string angle;

        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Gets or sets the name of the map title element.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the title text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the angle in which the title is rotated.
        /// </summary>
        public string Angle
        {
            get
            {
                // A stored "NaN" reads back as null, so WriteElement and ShouldSerializeAngle both
                // treat it as unset; for example, angle "NaN" writes no Angle element while "45"
                // writes one.
                return angle == "NaN" ? null : angle;
            }
            set
            {
                angle = value;
            }
        }
        /// <summary>
        /// Gets or sets the offset for a title shadow.
        /// </summary>
        public Size TextShadowOffset { get; set; }

        #endregion Public Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public MapTitle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name="serializer">Represents the instance of the serializer which holds properties of <see cref="MapTitle"/>.</param>
        public MapTitle(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapTitle"))
            {
                if (!serializer.CanIgnore())
                {
                    // The Name attribute is tested before the element checks, so a node that
                    // carries it is taken as the name and goes to no other branch; nodes that
                    // match nothing fall through to the dockable sub-item reader.
                    if (serializer.HasAttribute("Name"))
                        this.Name = serializer.GetAttribute("Name");
                    else if (serializer.IsValueElement("Text"))
                        this.Text = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("Angle"))
                        this.Angle = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("TextShadowOffset"))
                        this.TextShadowOffset = new Size(serializer.ReadValueElementValue());
                    else
                        this.UpdateMapDockableSubItemProperty(serializer);
                }
                // Advancing only after the current node is handled means the loop stops on the
                // closing MapTitle tag without reading past it.
                serializer.Read();
            }
        }

        #endregion Constructor

        #region Serializing and DeSerializing Methods

        /// <summary>
        /// The new modifier hides the inherited WriteElement, so a call made through a
        /// MapDockableSubItem reference runs the base version instead of this one.
        /// </summary>
        internal new void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapTitle");
            // The attribute has to follow the start tag directly, before any child content is
            // written.
            serializer.WriteAttributeString("Name", this.Name);
            this.WriteMapDockableSubItemElement(serializer);
            if (!string.IsNullOrEmpty(this.Text))
                serializer.WriteElementString("Text", this.Text);
            if (!string.IsNullOrEmpty(this.Angle))
                serializer.WriteElementString("Angle", this.Angle);
            if (this.TextShadowOffset != null)
                serializer.WriteElementString("TextShadowOffset", ReportUtil.GetSizeString(this.TextShadowOffset));
            serializer.WriteEndElement();
        }

        #endregion Serializing and DeSerializing Methods

        #region Should Serialize Methods

        /// <summary>
        /// Checks whether the <see cref="Angle"/> should be serialized or not.
        /// </summary>
        /// <returns>True if <see cref="Angle"/> is set.</returns>
        public bool ShouldSerializeAngle()
        {
            return !string.IsNullOrEmpty(this.Angle);
        }
        #endregion
    }
}
