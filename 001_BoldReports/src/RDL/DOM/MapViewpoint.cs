/*
 * Models the three ways a map view can be set: centred on a custom point, on the elements of a
 * named layer, or on data-bound elements, all sharing a zoom level from the common base. Every
 * subclass has a serializer constructor that loops over its element's nodes until the matching
 * closing tag, reads its own children and passes anything else to UpdateBaseProperty, which only
 * recognises Zoom. Each WriteElement writes its own start tag and children first, then calls
 * WriteBaseElement so that Zoom always comes last, and then closes the tag.
 */
namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Base class of the map views <see cref="MapCustomView"/>, <see cref="MapElementView"/> and <see cref="MapDataBoundView"/>.
    /// </summary>
    public abstract class MapView
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the zoom level at which the map is displayed.
        /// </summary>
        public string Zoom { get; set; }

        #endregion Public Members
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        protected MapView() { }

        #endregion Constructor
        #region Serializing and DeSerializing Methods

        /// <summary>
        /// This is called with the reader on any node the subclass did not recognise; only a Zoom
        /// value element is taken, and every other node is skipped without error.
        /// </summary>
        internal void UpdateBaseProperty(ReportSerializer serializer)
        {
            if (serializer.IsValueElement("Zoom"))
                this.Zoom = serializer.ReadValueElementValue();
        }

        /// <summary>
        /// Zoom is written only when non-empty, so a null or empty zoom leaves no element behind
        /// and reads back as null.
        /// </summary>
        internal void WriteBaseElement(ReportSerializer serializer)
        {
            if (!string.IsNullOrEmpty(this.Zoom))
                serializer.WriteElementString("Zoom", this.Zoom);
        }

        #endregion Serializing and DeSerializing Methods
    }

    /// <summary>
    /// Map view centered on a custom point.
    /// </summary>
    public class MapCustomView : MapView
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the X-coordinate of the point on which the map is centered.
        /// </summary>
        public string CenterX { get; set; }

        /// <summary>
        /// Gets or sets the Y-coordinate of the point on which the map is centered.
        /// </summary>
        public string CenterY { get; set; }

        #endregion Public Members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public MapCustomView() { }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name="serializer">Represents the instance of the serializer which holds properties of <see cref="MapCustomView"/>.</param>
        public MapCustomView(ReportSerializer serializer)
        {
            // The current node is checked before Read is called, so the loop ends with the reader
            // still on the closing MapCustomView tag.
            while (!serializer.IsEndElement("MapCustomView"))
            {
                if (!serializer.CanIgnore())
                {
                    // CenterX and CenterY stay strings, so any text read is kept unparsed and
                    // written back unchanged.
                    if (serializer.IsValueElement("CenterX"))
                        this.CenterX = serializer.ReadValueElementValue();
                    else if (serializer.IsValueElement("CenterY"))
                        this.CenterY = serializer.ReadValueElementValue();
                    else
                        this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion Constructor

        #region Serializing and DeSerializing Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapCustomView");
            // Each centre coordinate is written on its own, so a view with only CenterX set writes
            // just that one element.
            if (!string.IsNullOrEmpty(this.CenterX))
                serializer.WriteElementString("CenterX", this.CenterX);
            if (!string.IsNullOrEmpty(this.CenterY))
                serializer.WriteElementString("CenterY", this.CenterY);
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion Serializing and DeSerializing Methods
    }

    /// <summary>
    /// Map view centered on the elements of a layer.
    /// </summary>
    public class MapElementView : MapView
    {
        #region Public Members

        /// <summary>
        /// Gets or sets the name of the map layer whose elements the view is centered on.
        /// </summary>
        public string LayerName { get; set; }

        /// <summary>
        /// Gets or sets the binding fields collection used by the referred layer.
        /// </summary>
        public MapBindingFieldPairs MapBindingFieldPairs { get; set; }

        #endregion Public Members
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public MapElementView() { }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name="serializer">Represents the instance of the serializer which holds properties of <see cref="MapElementView"/>.</param>
        public MapElementView(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("MapElementView"))
            {
                if (!serializer.CanIgnore())
                {
                    // LayerName is stored as given; nothing here checks that a layer with that
                    // name exists.
                    if (serializer.IsValueElement("LayerName"))
                        this.LayerName = serializer.ReadValueElementValue();
                    else if (serializer.IsElement("MapBindingFieldPairs"))
                        this.MapBindingFieldPairs = new MapBindingFieldPairs(serializer);
                    else
                        this.UpdateBaseProperty(serializer);
                }
                serializer.Read();
            }
        }

        #endregion Constructor
        #region Serializing and DeSerializing Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            serializer.WriteStartElement("MapElementView");
            if (!string.IsNullOrEmpty(this.LayerName))
                serializer.WriteElementString("LayerName", this.LayerName);
            // An empty binding collection is treated like a missing one: with Count 0 no
            // MapBindingFieldPairs element is written, so after a reload the property stays null
            // rather than holding an empty list.
            if (this.MapBindingFieldPairs != null && this.MapBindingFieldPairs.Count > 0)
                this.MapBindingFieldPairs.WriteElement(serializer);
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion Serializing and DeSerializing Methods
    }

    /// <summary>
    /// Map view centered on the data-bound elements.
    /// </summary>
    public class MapDataBoundView : MapView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public MapDataBoundView() { }

        /// <summary>
        /// Initializes a new instance of the class with values specified by the XML serialization stream.
        /// </summary>
        /// <param name="serializer">Represents the instance of the serializer which holds properties of <see cref="MapDataBoundView"/>.</param>
        public MapDataBoundView(ReportSerializer serializer)
        {
            // With no children of its own, every non-ignorable node goes to UpdateBaseProperty, so
            // only Zoom is ever read.
            while (!serializer.IsEndElement("MapDataBoundView"))
            {
                if (!serializer.CanIgnore())
                    this.UpdateBaseProperty(serializer);
                serializer.Read();
            }
        }

        #endregion Constructor

        #region Serializing and DeSerializing Methods

        internal void WriteElement(ReportSerializer serializer)
        {
            // The element is written even when Zoom is empty, which gives an empty
            // MapDataBoundView element, so the view is still present after a reload.
            serializer.WriteStartElement("MapDataBoundView");
            this.WriteBaseElement(serializer);
            serializer.WriteEndElement();
        }

        #endregion Serializing and DeSerializing Methods
    }
}
