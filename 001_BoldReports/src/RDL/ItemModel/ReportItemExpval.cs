using Newtonsoft.Json;
using BoldReports.ItemModels;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the ReportItemExpval.
    /// </summary>
    internal class ReportItemExpval
    {
        /// <summary>
        /// Gets or sets the Border.
        /// </summary>
        public BorderExpval Border { get; set; }


        /// <summary>
        /// Gets or sets the Padding.
        /// </summary>
        public ThicknessExpval Padding { get; set; }


        /// <summary>
        /// Gets or sets the CanGrow.
        /// </summary>
        public bool CanGrow { get; set; }


        /// <summary>
        /// Gets or sets the CanShrink.
        /// </summary>
        public bool CanShrink { get; set; }


        /// <summary>
        /// Gets or sets the Hidden.
        /// </summary>
        public bool Hidden { get; set; }


        /// <summary>
        /// Gets or sets the HideDuplicate.
        /// </summary>
        public bool HideDuplicate { get; set; }


        /// <summary>
        /// Gets or sets the WritingMode.
        /// </summary>
        public string WritingMode { get; set; }


        /// <summary>
        /// Gets or sets the BackGroundColor.
        /// </summary>
        public string BackGroundColor { get; set; }


        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        public string Color { get; set; }


        /// <summary>
        /// Gets or sets the VerticalAlignment.
        /// </summary>
        public VerticalAlign VerticalAlignment { get; set; }


        /// <summary>
        /// Gets or sets the ItemActionInfo.
        /// </summary>
        public ReportActionInfoExpVal ItemActionInfo { get; set; }


        /// <summary>
        /// Gets or sets the ToolTip.
        /// </summary>
        public string ToolTip { get; set; }


        /// <summary>
        /// Gets or sets the ToggleHidden .
        /// </summary>
        public bool ToggleHidden { get; set; }


        /// <summary>
        /// Gets or sets the BackgroundImage.
        /// </summary>
        public ReportExpval BackgroundImage { get; set; }


        /// <summary>
        /// Gets or sets the Direction.
        /// </summary>
        public Direction Direction { get; set; }


        /// <summary>
        /// Gets or sets the InitialToggleState.
        /// </summary>
        public bool InitialToggleState { get; set; }


        /// <summary>
        /// Gets or sets the IsMarkup.
        /// </summary>
        public bool IsMarkup { get; set; }


        /// <summary>
        /// Gets or sets the CustomProperties.
        /// </summary>
        public CustomPropertiesExpVal CustomProperties { get; set; }
    }
}
