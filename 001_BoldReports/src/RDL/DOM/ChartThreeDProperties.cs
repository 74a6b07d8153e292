/*
 * Holds a chart's three-dimensional view settings as strings, each starting from a default set by
 * its field initializer. The serializer constructor overwrites only the settings whose elements
 * appear in the XML, so any setting without an element keeps its default. WriteElement leaves out
 * Enabled, ProjectionMode, Shading and Clustered when they equal their default text exactly, while
 * the numeric settings are written whenever they are not null. The private Reset and
 * ShouldSerialize pairs compare against the same literals, so the field initializers, WriteElement
 * and those pairs have to change together.
 */
using System.Linq;
using System.Text;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// Represents three-dimensional properties for a ReportChart.
    /// </summary>
    public class ChartThreeDProperties
    {
        #region private members
        /// <summary>
        /// These initializers are the defaults: a new object, or one read from XML that has no
        /// matching child, returns these values.
        /// </summary>
        private string _depthRatio = "100";
        /// <summary>
        /// The default is the lowercase text "false", and the write test compares against exactly
        /// this text, so case matters.
        /// </summary>
        private string _enabled = "false";
        /// <summary>
        /// "Oblique" has to match the literal in WriteElement and the literals in the
        /// ProjectionMode reset and test methods below.
        /// </summary>
        private string _projectionMode = "Oblique";
        /// <summary>
        /// WriteElement checks the numeric settings only for null, so these defaults are written
        /// out on every save unless a caller sets them to null.
        /// </summary>
        private string _perspective = "0";
        private string _rotation = "30";
        private string _inclination = "30";
        /// <summary>
        /// "Real" is the only Shading value that WriteElement leaves out.
        /// </summary>
        private string _shading = "Real";
        private string _gapDepth = "100";
        private string _wallThickness = "7";
        /// <summary>
        /// Clustered shares the "false" default text with Enabled and the same exact-text rule on
        /// write.
        /// </summary>
        private string _clustered = "false";
        #endregion // Private Members

        #region constructor

        /// <summary>
        /// Constructor for chart implementation model.
        /// </summary>
        public ChartThreeDProperties()
        {
        }
        /// <summary>
        /// Serializer constructor for chart implementation model
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        public ChartThreeDProperties(ReportSerializer serializer)
        {
            // The cursor pattern is the same as in the other chart readers: ignorable nodes are
            // skipped with their own Read, and any other node is matched against one child name
            // and then advanced once at the bottom.
            while (!serializer.IsEndElement("ChartThreeDProperties"))
            {
                if (serializer.CanIgnore())
                {
                    // The continue after this Read keeps the bottom Read from advancing a second
                    // time.
                    serializer.Read();
                    continue;
                }
                else if (serializer.IsValueElement("Enabled"))
                {
                    // Enabled and Clustered pass through ReportUtil.GetBoolString before they are
                    // stored. ProjectionMode, Shading and the numeric settings pass through
                    // ReportUtil.GetString.
                    Enabled = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("ProjectionMode"))
                {
                    ProjectionMode = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Perspective"))
                {
                    // Values are stored as text, without any range check or clamping. For example,
                    // an Inclination of "245" read here stays "245" in the object.
                    Perspective = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Rotation"))
                {
                    Rotation = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Inclination"))
                {
                    Inclination = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("DepthRatio"))
                {
                    DepthRatio = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Shading"))
                {
                    Shading = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("GapDepth"))
                {
                    GapDepth = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("WallThickness"))
                {
                    WallThickness = ReportUtil.GetString(serializer.ReadValueElementValue());
                }
                else if (serializer.IsValueElement("Clustered"))
                {
                    Clustered = ReportUtil.GetBoolString(serializer.ReadValueElementValue());
                }
                // Advances one node per pass, which also steps over children that match none of
                // the names above.
                serializer.Read();
            }

        }
        /// <summary>
        /// Report serialization implementation mode
        /// </summary>
        /// <param name="serializer">Report serializer</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            // The wrapper element is always written, even when every setting is at its default.
            serializer.WriteStartElement("ChartThreeDProperties");
            // This is an exact, case-sensitive string comparison: "false" is left out, but "False"
            // or "FALSE" is written.
            if (Enabled != "false")
                serializer.WriteElementString("Enabled", ReportUtil.GetString(Enabled));
            if (ProjectionMode != "Oblique")
                serializer.WriteElementString("ProjectionMode", ReportUtil.GetString(ProjectionMode));
            // Null is the only value that suppresses these numeric elements. With the initial "0",
            // a Perspective element is still produced.
            if (Perspective != null)
                serializer.WriteElementString("Perspective", ReportUtil.GetString(Perspective));
            if (Rotation != null)
                serializer.WriteElementString("Rotation", ReportUtil.GetString(Rotation));
            if (Inclination != null)
                serializer.WriteElementString("Inclination", ReportUtil.GetString(Inclination));
            if (DepthRatio != null)
                serializer.WriteElementString("DepthRatio", ReportUtil.GetString(DepthRatio));
            // Shading is left out only when it is exactly "Real". "real" in any other casing is
            // written.
            if (Shading != "Real")
                serializer.WriteElementString("Shading", ReportUtil.GetString(Shading));
            if (GapDepth != null)
                serializer.WriteElementString("GapDepth", ReportUtil.GetString(GapDepth));
            if (WallThickness != null)
                serializer.WriteElementString("WallThickness", ReportUtil.GetString(WallThickness));
            // Clustered follows the same exact-text rule as Enabled.
            if (Clustered != "false")
                serializer.WriteElementString("Clustered", ReportUtil.GetString(Clustered));
            serializer.WriteEndElement();
        }
        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Gets or sets a string value indicating whether the three-dimensional data 
        /// processing capabilities are enabled for this chart.
        /// </summary>
        /// <value>“True” / “true” or “False” /”false”; default is “false”</value>
        public string Enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>
        /// Gets or sets the a value specifying whether the 3-D projection for the chart being modeled is 
        /// perspective or oblique.
        /// </summary>
        /// <value><b>Oblique</b> - An oblique model is used, which projects the three-dimensional images onto a two-dimensional plane 
        /// based on a planar graphic technique.  Default. 
        /// <b>Perspective</b> - A perspective model is used, which provides an image as seen by the eye.</value>
        public string ProjectionMode { get { return _projectionMode; } set { _projectionMode = value; } }

        /// <summary>
        /// Gets or sets a value representing the percentage of perspective distortion used to process a three- 
        /// dimensional chart. Valid values range from 0 to 100.
        /// </summary>
        /// <value> While a value of 0% means no change in perspective, values such as 50% or 100% represent greater change (0 and 50 produce slight changes, 75 and 100 produce dramic changes),
        ///  plot-effect distortion with the rising value of “Perspective”.  Applicable only when ProjectionMode set to Perspective</value>
        public string Perspective { get { return _perspective; } set { _perspective = value; } }

        /// <summary>
        /// Gets or sets the rotation angle, in degrees, of the chart around the vertical axis. 
        /// </summary>
        /// <value>Rotation values are specified in degrees and can range from -180 through 180 inclusive. 
        /// The default value is 30. Rotating a chart around the Y-axis with a rotation value allows the 
        /// three-dimensional relationship to be viewed at different angles.</value>
        /// <remarks>This maps to the Rotation child element for the ChartThreeDProperties element of an 
        /// RDL Chart element. This must be an integer. The valid range is -180 through 180.</remarks>
        public string Rotation { get { return _rotation; } set { _rotation = value; } }

        /// <summary>
        /// Gets or sets a numeric value that represents the number of degrees that the chart is canted 
        /// around the horizontal axis of the current 3-D chart. 
        /// </summary>
        /// <value>Inclination values are specified in degrees and can range from -180 through 180 inclusive. 
        /// The default value is 30. The magnitude of distortion along with the inclination range is quite 
        /// high due to the wide range of values in inclination. The inclination also affects the plot area size and position. </value>
        /// <remarks>This maps to the Inclination child element for the ChartThreeDProperties element of an RDL
        /// Chart element. This must be an integer. When the Inclination sub-element is not specified, the 
        /// default value applied is 30. If the value set for the Inclination sub-element is outside the 
        /// valid range, then the value closest to the value set by the user is applied, for example, if the user 
        /// sets the Inclination value to 245, then the value 180 is applied.</remarks>
        public string Inclination { get { return _inclination; } set { _inclination = value; } }

        /// <summary>
        /// 	Gets or sets a numeric value that represents the depth of the data points in relation to their height and width. 
        /// </summary>
        /// <value>Valid values are 1, 50 and 100. The default value applied is 100. A value of 50 means that the depth is 
        /// half the height and width. A chart with different height, width, and depth is referred to as a "box model". 
        /// A chart with equal height, width, and depth is referred to as a "cube model".</value>
        /// <remarks>This maps to the DepthRatio child element for the ChartThreeDProperties element of an RDL Chart element. 
        /// This must be an integer. 
        /// Valid values are 1, 50 and 100. In case other values are specified by the user, the current ratio is not changed.</remarks>
        public string DepthRatio { get { return _depthRatio; } set { _depthRatio = value; } }

        /// <summary>
        /// 	Gets or sets a value representing the type of effect that is applied to a three-dimensional chart.
        /// </summary>
        /// <value>Real. Applies lighting and shadows to a three-dimensional chart. Default. Simple. 
        /// Applies no special effects to a three-dimensional chart.</value>
        public string Shading { get { return _shading; } set { _shading = value; } }

        /// <summary>
        /// 	Gets or sets the gap depth, in percent, between the data series of a chart that is 3-D enabled and has a projection mode of orthogonal planes. 
        /// </summary>
        /// <value>The value of GapDepth varies from 0 to 2000; the default value is 100. The larger the value set for the GapDepth node, the more power the chart 
        /// utilizes to plot the graph, which may result in overall performance issues. Downsampling the data plotted by a point, 
        /// for instance downsampling one year of data to every two days, may improve performance.</value>
        /// <remarks>This maps to the GapDepth child element for the ChartThreeDProperties element of an RDL Chart element. 
        /// This must be an integer. Valid range is 0 through 2000 inclusive; 
        /// When this value is set by the user to value outside the valid range, then the value closest to the 
        /// value set by the user is applied, for example, if the user sets the GapDepth to 4000, then the value 2000 is applied.</remarks>
        public string GapDepth { get { return _gapDepth; } set { _gapDepth = value; } }

        /// <summary>
        /// 	Gets or sets the thickness of the walls of a chart that is 3-D enabled. 
        /// </summary>
        /// <value>The value of WallThickness varies from 0 to 30; the default value is 7. The greater the value set for the WallThickness node, 
        /// the thicker the borders of the walls.</value>
        /// <remarks>This maps to the WallThickness child element for the ChartThreeDProperties element of an RDL Chart element. 
        /// This must be an integer. Valid range is 0 through 30 inclusive; 
        /// When this value is set by the user to value outside the valid range,then the value closest 
        /// to the value set by the user is applied, for example, if the user sets the WallThickness to 50, then the value 30 is applied.</remarks>
        public string WallThickness { get { return _wallThickness; } set { _wallThickness = value; } }

        /// <summary>
        /// 	Gets or sets a boolean value that specifies whether the points in a two-dimensional area or bar chart 
        /// are clustered together on the x-axis.
        /// </summary>
        /// <value>True - The points in a two-dimensional area or bar chart are clustered together on the x-axis.
        /// False - The points in a two-dimensional chart are not clustered and the series are plotted as they are. This is 
        /// the default value.</value>
        /// <remarks>This maps to the Clustered child element for the ChartThreeDProperties element of an RDL Chart element.
        /// </remarks>
        public string Clustered { get { return _clustered; } set { _clustered = value; } }

        #endregion // Properties

        #region Default Settings Function
        /// <summary>
        /// Restores ProjectionMode to the value its field initializer gives.
        /// </summary>
        private void ResetProjectionMode() 
        {
            ProjectionMode = "Oblique";
        }
        /// <summary>
        /// The name follows the ShouldSerialize and Reset pattern that .NET's component model looks
        /// up by reflection, to learn whether a property differs from its default and to restore
        /// it. The test here matches the one in WriteElement.
        /// </summary>
        private bool ShouldSerializeProjectionMode()
        {
            return ProjectionMode != "Oblique";
        }
        /// <summary>
        /// Sets Enabled back to the lowercase "false" that WriteElement treats as the default.
        /// </summary>
        private void ResetEnabled() 
        {
            Enabled = "false";
        }
        /// <summary>
        /// Returns false only for the exact text "false", so "False" counts as changed.
        /// </summary>
        private bool ShouldSerializeEnabled()
        {
            return Enabled != "false";
        }
        /// <summary>
        /// Restores the "Real" shading default.
        /// </summary>
        private void ResetShading() 
        {
            Shading = "Real";
        }
        /// <summary>
        /// Uses the same exact "Real" comparison as WriteElement.
        /// </summary>
        private bool ShouldSerializeShading()
        {
            return Shading != "Real";
        }
        /// <summary>
        /// Sets Clustered back to the lowercase "false" default.
        /// </summary>
        private void ResetClustered()
        {
            Clustered = "false";
        }
        /// <summary>
        /// Matches the Clustered test in WriteElement, so this and that test must stay the same.
        /// </summary>
        private bool ShouldSerializeClustered()
        {
            return Clustered != "false";
        }

        #endregion // Default Settings
    }
}
