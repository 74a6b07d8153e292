using System;
using Newtonsoft.Json;
using System.Linq;
using CriItem = BoldReports.RDL.DOM.CustomReportItem;
using Style = BoldReports.RDL.DOM.Style;
using Color = System.Drawing.Color;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using BoldReports.Data;


namespace BoldReports.RDL.Data
{
    /// <summary>
    /// Represents the custom report item of the RDLC report in ASP.NET based controls.
    /// </summary>
    [JsonObject]
    public class CustomReportItem
    {
		/// <summary>
        ///  Gets or sets the application-defined custom data of the item.
        /// </summary>
        [JsonProperty]
        internal DOM.CustomData m_customData;

        /// <summary>
        ///  Gets the alternate report item.
        /// </summary>
        [JsonProperty]
        internal DOM.AltReportItem m_altReportItem;

        /// <summary>
        /// Generated ReportItem
        /// </summary>
        [JsonProperty]
        internal Image m_generatedReportItem;

        /// <summary>
        /// Gets the offset of an item on the horizontal axis of the page.
        /// </summary>
        [JsonProperty]
        public DOM.Size Left { get; internal set; }

        /// <summary>
        ///  Gets the offset of an item on the vertical axis of the page.
        /// </summary>
        [JsonProperty]
        public DOM.Size Top { get; internal set; }

        /// <summary>
        ///  Gets the report item name.
        /// </summary>
        [JsonProperty]
        public string Name { get; internal set; }

        /// <summary>
        /// Gets the report item value.
        /// </summary>
        [JsonProperty]
        public string Value { get; internal set; }

        /// <summary>
        ///  Gets the action performed for the report item.
        /// </summary>
        [JsonProperty]
        public DOM.ActionInfo ActionInfo { get; internal set; }

        /// <summary>
        /// Gets the size of the selected item from the top to bottom.
        /// </summary>
        [JsonProperty]
        public DOM.Size Height { get; internal set; }

        /// <summary>
        ///  Gets the size of the selected item from the left to right.
        /// </summary>
        [JsonProperty]
        public DOM.Size Width { get; internal set; }

        /// <summary>
        /// Gets the Z-index of an item on the screen.
        /// </summary>
        [JsonProperty]
        public int ZIndex { get; internal set; }

        /// <summary>
        ///  Gets the visibility of an item.
        /// </summary>
        [JsonProperty]
        public DOM.Visibility Visibility { get; internal set; }

        /// <summary>
        /// Gets the localization ID of the label of the report item.
        /// </summary>
        [JsonProperty]
        public string LabelLocID { get; internal set; }

        /// <summary>
        ///  Gets the tooltip for the custom report item.
        /// </summary>
        [JsonProperty]
        public string ToolTip { get; internal set; }

        /// <summary>
        ///  Gets the document map label for the custom report item.
        /// </summary>
        [JsonProperty]
        public string DocumentMapLabel { get; internal set; }

        /// <summary>
        /// Gets the bookmark of the report item.
        /// </summary>
        [JsonProperty]
        public string Bookmark { get; internal set; }

        /// <summary>
        /// Gets the name of the data region the report item repeats with.
        /// </summary>
        [JsonProperty]
        public string RepeatWith { get; internal set; }

        /// <summary>
        ///  Gets the value which helps to pass the custom properties for a custom item.
        /// </summary>
        [JsonProperty]
        public DOM.CustomProperties CustomProperties { get; internal set; }

        /// <summary>
        ///  Gets the name for the data element.
        /// </summary>
        [JsonProperty]
        public string DataElementName { get; internal set; }

        /// <summary>
        ///  Gets the ouput for the data element to be rendered in the report.
        /// </summary>
        [JsonProperty]
        public DOM.DataElementOutputs DataElementOutput { get; internal set; }

        /// <summary>
        /// Gets the style of the report item. 
        /// </summary>
        [JsonProperty]
        public DOM.Style Style { get; internal set; }

        /// <summary>
        ///  Gets the report item type.
        /// </summary>
        [JsonProperty]
        [SuppressMessage("Microsoft.Naming", "CA1721: Property names should not match get methods")]
        public string Type { get; internal set; }

        /// <summary>
        /// Gets the forecast settings of a custom report item.
        /// </summary>
        public ForecastSettings ForecastSettings { get; set; }

        /// <summary>
        /// Gets a value indicating whether the object contains custom data.
        /// </summary>
        [JsonProperty]
        internal bool HasCustomData
        {
            get
            {
                return this.m_customData != null;
            }
        }

        /// <summary>
        /// Gets or sets the application-defined custom data.
        /// </summary>
        [JsonProperty]
        public DOM.CustomData CustomData
        {
            get
            {
                if (m_customData == null)
                    m_customData = new DOM.CustomData();
                return m_customData;
            }
            set { this.m_customData = value; }
        }

        /// <summary>
        /// Gets the alternate report item.
        /// </summary>
        [JsonProperty]
        public DOM.AltReportItem AltReportItem
        {
            get
            {
                if(m_altReportItem != null)
                return m_altReportItem;
                else return m_altReportItem;
            }
        }

        /// <summary>
        /// Gets the Generated Report Item
        /// </summary>

        [JsonProperty]
        public Image GeneratedReportItem
        {
            get
            {
                return m_generatedReportItem;
            }
        }

        /// <summary>
        /// Initializes a new instance of the CustomReportItem class.
        /// </summary>
        public CustomReportItem()
		{
        }

        /// <summary>
        /// Initializes a new instance of the CustomReportItems class.
        /// </summary>
        /// <param name="criItem">The source custom report item that contains the custom report item properties.</param>
        public CustomReportItem(CriItem criItem)
        {
            this.Left = criItem.Left;
            this.Top = criItem.Top;
            this.Height = criItem.Height;
            this.Width = criItem.Width;
            this.Style = criItem.Style;
            this.ActionInfo = criItem.ActionInfo;
            this.m_customData = criItem.CustomData;
            this.m_altReportItem = criItem.AltReportItem;
            this.Name = criItem.Name;
            this.Type = criItem.Type;
            this.Value = criItem.Value;
            this.ZIndex = criItem.ZIndex;
            this.Visibility = criItem.Visibility;
            this.LabelLocID = criItem.LabelLocID;
            this.ToolTip = criItem.ToolTip;
            this.DocumentMapLabel = criItem.DocumentMapLabel;
            this.Bookmark = criItem.Bookmark;
            this.RepeatWith = criItem.RepeatWith;
            this.CustomProperties = criItem.CustomProperties;
            this.DataElementName = criItem.DataElementName;
            this.DataElementOutput = criItem.DataElementOutput;
        }

        /// <summary>
        /// Creates a generated report item definition.
        /// </summary>
        public void CreateCriImageDefinition()
        {
            Image image = new Image();
            image.Name = "Image";
            image.Source = DOM.Source.Database;
            image.ActionInfo = new DOM.ActionInfo();
            m_generatedReportItem = image;
        }
        /// <summary>
        /// Creates the custom properties definition.
        /// </summary>
        /// <returns>Returns the custom properties definition.</returns>
        public DOM.CustomProperty CreateCustomProperty()
        {
            DOM.CustomProperty customProperty = new DOM.CustomProperty();
            if (this.CustomProperties == null)
            {
                this.CustomProperties = new DOM.CustomProperties();
            }
            this.CustomProperties.Add(customProperty);
            return customProperty;
        }
        /// <summary>
        /// Disposes all the CustomReportItem properties.
        /// </summary>
        public void Dispose()
        {
            if(m_generatedReportItem != null)
            {
                m_generatedReportItem.ImageData = null;
                m_generatedReportItem = null;
            }
            if(ForecastSettings != null)
            {
                ForecastSettings.ResultData = null;
                ForecastSettings = null;
            }

            if(m_altReportItem != null)
            {
                m_altReportItem = null;
            }
            if(CustomData != null)
            {
                CustomData = null;
            }
            ActionInfo = null;
            Height = null;
            Width = null;
            Visibility = null;
            CustomProperties = null;
            Style = null;
        }

       
    }
    // class Image.
    [JsonObject]
    public class Image : DOM.Image
    {
        // Gets or Sets Image Data.
        [JsonProperty]
        [SuppressMessage("Microsoft.Performance", "CA1819: Properties should not return arrays")]
        public byte[] ImageData { get; set; }

    }

}
