using System.Collections.Generic;
using BoldReports.ItemModels;
using Newtonsoft.Json;
using BoldReports.RDL.DOM;

namespace BoldReports.RDL.ItemModel
{
    /// <summary>
    /// Defines the ImagePropertiesExpVal.
    /// </summary>
    [JsonObject]
    internal class ImagePropertiesExpVal
    {
        /// <summary>
        /// Gets or sets the Border.
        /// </summary>
        [JsonProperty]
        public BorderExpval Border { get; set; }

        /// <summary>
        /// Gets or sets the ImageActionInfo.
        /// </summary>
        [JsonProperty]
        public ReportActionInfoExpVal ImageActionInfo { get; set; }


        /// <summary>
        /// Gets or sets the MIMEType.
        /// </summary>
        [JsonProperty]
        public string MIMEType { get; set; }


        /// <summary>
        /// Gets or sets the ToolTip.
        /// </summary>
        [JsonProperty]
        public string ToolTip { get; set; }


        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }


        /// <summary>
        /// Gets or sets the Source.
        /// </summary>
        [JsonProperty]
        public Source Source { get; set; }


        /// <summary>
        /// Gets or sets the DocumentMapLabel.
        /// </summary>
        [JsonProperty]
        public string DocumentMapLabel { get; set; }


        /// <summary>
        /// Gets or sets the ZIndex.
        /// </summary>
        [JsonProperty]
        public int ZIndex { get; set; }


        /// <summary>
        /// Gets or sets the Padding.
        /// </summary>
        [JsonProperty]
        public ThicknessExpval Padding { get; set; }


        /// <summary>
        /// Gets or sets the Angle.
        /// </summary>
        [JsonProperty]
        public string Angle { get; set; }

        /// <summary>
        /// Gets or sets the CustomProperties.
        /// </summary>
        [JsonProperty]
        public CustomPropertiesExpVal CustomProperties { get; set; }
    }


    /// <summary>
    /// Holds the expression keys of an image; the models cloned for the rows of a data region share it.
    /// </summary>
    [JsonObject]
    internal class ImagePropertiesExp
    {
        [JsonProperty]
        public Source Source { get; set; }

        [JsonProperty]
        public string Value { get; set; }

        [JsonProperty]
        public string MIMEType { get; set; }

        [JsonProperty]
        public string Hidden { get; set; }

        [JsonProperty]
        public string Bookmark { get; set; }

        [JsonProperty]
        public string DocumentMapLabel { get; set; }

        [JsonProperty]
        public string ToolTip { get; set; }

        [JsonProperty]
        public BorderExp Border { get; set; }

        [JsonProperty]
        public ThicknessExp Padding { get; set; }

        [JsonProperty]
        public ReportActionInfoExp ActionInfo { get; set; }

        [JsonProperty]
        public CustomPropertiesExp CustomProperties { get; set; }
    }


    /// <summary>
    /// Defines the ImageActionInfoExp .
    /// </summary>
    [JsonObject]
    internal class ImageActionInfoExp
    {
        /// <summary>
        /// Gets or sets the Hyperlink.
        /// </summary>
        [JsonProperty]
        public string Hyperlink { get; set; }


        /// <summary>
        /// Gets or sets the BookmarkLink.
        /// </summary>
        [JsonProperty]
        public string BookmarkLink { get; set; }


        /// <summary>
        /// Gets or sets the ReportName.
        /// </summary>
        [JsonProperty]
        public string ReportName { get; set; }


        /// <summary>
        /// Gets or sets the Parameters.
        /// </summary>
        [JsonProperty]
        public List<ImageParameterExp> Parameters { get; set; }
    }


    /// <summary>
    /// Defines the ImageParameterExp .
    /// </summary>
    [JsonObject]
    internal class ImageParameterExp
    {
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        [JsonProperty]
        public string Name { get; set; }


        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }


        /// <summary>
        /// Gets or sets the Omit.
        /// </summary>
        [JsonProperty]
        public string Omit { get; set; }
    }
}
