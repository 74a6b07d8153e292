/*
 * The root of a report definition: the Report element. Its reading constructor starts on the
 * Report start tag and takes each child in turn: data sources and datasets, parameters, code,
 * embedded images, variables, report settings and the report designer ("rd") settings, and the
 * layout. An RDL 2008 report holds its layout (Body, Width, Page) directly; RDL 2010 and 2016
 * reports hold it in ReportSections. ReportSerializer sets RDLType from the namespace once the
 * report is read. WriteElement writes the Report element in the namespace of that RDLType,
 * declares the prefixes ReportSerializer.GetNamespaces gives, and writes back the values that are
 * set, the layout in the form it was read in.
 */
using System;
using System.Collections.Generic;
using BoldReports.Base.Utils;

namespace BoldReports.RDL.DOM
{
    /// <summary>
    /// The report definition (the Report element of an RDL or RDLC file).
    /// </summary>
    public class ReportDefinition
    {
        /// <summary>
        /// Namespace of the 2016 default font family extension (the df prefix).
        /// </summary>
        private const string DefaultFontFamilyNamespace = "http://schemas.microsoft.com/sqlserver/reporting/2016/01/reportdefinition/defaultfontfamily";

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ReportDefinition class.
        /// </summary>
        public ReportDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ReportDefinition class from the Report element the
        /// serializer is on.
        /// </summary>
        /// <param name="serializer">The report serializer positioned on the Report start tag.</param>
        public ReportDefinition(ReportSerializer serializer)
        {
            while (!serializer.IsEndElement("Report"))
            {
                serializer.Read();
                if (serializer.CanIgnore())
                    continue;

                if (serializer.IsValueElement("Description"))
                    this.Description = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("Author"))
                    this.Author = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("AutoRefresh"))
                    this.AutoRefresh = ReportUtil.GetInt(serializer.ReadValueElementValue());
                else if (serializer.IsElement("DataSources"))
                    this.DataSources = new DataSources(serializer);
                else if (serializer.IsElement("DataSets"))
                    this.DataSets = new DataSets(serializer);
                else if (serializer.IsElement("ReportParameters"))
                    this.ReportParameters = new ReportParameters(serializer);
                else if (serializer.IsElement("ReportParametersLayout"))
                    this.ReportParametersLayout = new ReportParametersLayout(serializer);
                else if (serializer.IsValueElement("Code"))
                    this.Code = serializer.ReadValueElementValue();
                else if (serializer.IsElement("EmbeddedImages"))
                    this.EmbeddedImages = new EmbeddedImages(serializer);
                else if (serializer.IsValueElement("Language"))
                    this.Language = serializer.ReadValueElementValue();
                else if (serializer.IsElement("CodeModules"))
                    this.CodeModules = new CodeModules(serializer);
                else if (serializer.IsElement("Classes"))
                    this.Classes = new Classes(serializer);
                else if (serializer.IsElement("CustomProperties"))
                    this.CustomProperties = new CustomProperties(serializer);
                else if (serializer.IsElement("Variables"))
                    this.Variables = new Variables(serializer);
                else if (serializer.IsValueElement("DeferVariableEvaluation"))
                    this.DeferVariableEvaluation = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("ConsumeContainerWhitespace"))
                    this.ConsumeContainerWhitespace = ReportUtil.GetBoolean(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("DataTransform"))
                    this.DataTransform = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataSchema"))
                    this.DataSchema = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataElementName"))
                    this.DataElementName = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("DataElementStyle"))
                    this.DataElementStyle = ReportEnumConverter.GetDataElementStyle(serializer.ReadValueElementValue());
                else if (serializer.IsValueElement("InitialPageName"))
                    this.InitialPageName = serializer.ReadValueElementValue();
                else if (serializer.IsElement("ReportSections"))
                    this.ReportSections = new ReportSections(serializer);
                else if (serializer.IsElement("Body"))
                    this.Body = new Body(serializer);
                else if (serializer.IsValueElement("Width"))
                    this.Width = new Size(serializer.ReadValueElementValue());
                else if (serializer.IsElement("Page"))
                    this.Page = new Page(serializer);
                else if (serializer.IsValueElement("df:DefaultFontFamily"))
                    this.DefaultFontFamily = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:ReportUnitType"))
                    this.ReportUnitType = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:ReportID"))
                    this.ReportID = serializer.ReadValueElementValue();
                else if (serializer.IsValueElement("rd:ReportServerUrl"))
                    this.ReportServerUrl = serializer.ReadValueElementValue();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the schema version the report was read from or is written in.
        /// </summary>
        public RDLType RDLType { get; set; }

        /// <summary>
        /// Gets or sets the description of the report.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the author of the report.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets the rate, in seconds, at which the report page refreshes (0 for none).
        /// </summary>
        public int AutoRefresh { get; set; }

        /// <summary>
        /// Gets or sets the data sources of the report.
        /// </summary>
        public DataSources DataSources { get; set; }

        /// <summary>
        /// Gets or sets the datasets of the report.
        /// </summary>
        public DataSets DataSets { get; set; }

        /// <summary>
        /// Gets or sets the parameters of the report.
        /// </summary>
        public ReportParameters ReportParameters { get; set; }

        /// <summary>
        /// Gets or sets the layout of the parameter pane (RDL 2016).
        /// </summary>
        public ReportParametersLayout ReportParametersLayout { get; set; }

        /// <summary>
        /// Gets or sets the custom code of the report.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the images embedded in the report.
        /// </summary>
        public EmbeddedImages EmbeddedImages { get; set; }

        /// <summary>
        /// Gets or sets the language of the report.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the code modules the report refers to.
        /// </summary>
        public CodeModules CodeModules { get; set; }

        /// <summary>
        /// Gets or sets the classes instantiated for the report's custom code.
        /// </summary>
        public Classes Classes { get; set; }

        /// <summary>
        /// Gets or sets the custom properties of the report.
        /// </summary>
        public CustomProperties CustomProperties { get; set; }

        /// <summary>
        /// Gets or sets the report variables.
        /// </summary>
        public Variables Variables { get; set; }

        /// <summary>
        /// Gets or sets whether report variables are evaluated only when used.
        /// </summary>
        public bool DeferVariableEvaluation { get; set; }

        /// <summary>
        /// Gets or sets whether white space in containers is consumed when items grow or shrink.
        /// </summary>
        public bool ConsumeContainerWhitespace { get; set; }

        /// <summary>
        /// Gets or sets the transformation applied to data renderings.
        /// </summary>
        public string DataTransform { get; set; }

        /// <summary>
        /// Gets or sets the schema namespace of data renderings.
        /// </summary>
        public string DataSchema { get; set; }

        /// <summary>
        /// Gets or sets the name of the top element of data renderings.
        /// </summary>
        public string DataElementName { get; set; }

        /// <summary>
        /// Gets or sets whether values are rendered as attributes or elements in data renderings.
        /// </summary>
        public DataElementStyle DataElementStyle { get; set; }

        /// <summary>
        /// Gets or sets the name of the first page.
        /// </summary>
        public string InitialPageName { get; set; }

        /// <summary>
        /// Gets or sets the report sections (RDL 2010 and 2016).
        /// </summary>
        public ReportSections ReportSections { get; set; }

        /// <summary>
        /// Gets or sets the body of an RDL 2008 report.
        /// </summary>
        public Body Body { get; set; }

        /// <summary>
        /// Gets or sets the width of an RDL 2008 report.
        /// </summary>
        public Size Width { get; set; }

        /// <summary>
        /// Gets or sets the page settings of an RDL 2008 report.
        /// </summary>
        public Page Page { get; set; }

        /// <summary>
        /// Gets or sets the default font family of an RDL 2016 report.
        /// </summary>
        public string DefaultFontFamily { get; set; }

        /// <summary>
        /// Gets or sets the unit the report designer measures in (report designer setting).
        /// </summary>
        public string ReportUnitType { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the report (report designer setting).
        /// </summary>
        public string ReportID { get; set; }

        /// <summary>
        /// Gets or sets the report server the report was designed for (report designer setting).
        /// </summary>
        public string ReportServerUrl { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the Report element in the namespace of the report's RDLType.
        /// </summary>
        /// <param name="serializer">The report serializer.</param>
        internal void WriteElement(ReportSerializer serializer)
        {
            string name;
            string nameSpace;
            IDictionary<string, string> namespaces = serializer.GetNamespaces(this, out name, out nameSpace);

            serializer.WriteStartElement(name, nameSpace);
            if (!string.IsNullOrEmpty(this.DefaultFontFamily))
                serializer.WriteAttributeString("MustUnderstand", "df");
            if (namespaces != null)
            {
                foreach (string key in namespaces.Keys)
                {
                    if (!string.IsNullOrEmpty(namespaces[key]))
                        serializer.WriteAttributeString(DesignerConstants.XmlNamespacePrefix, key, null, namespaces[key]);
                }
            }

            if (!string.IsNullOrEmpty(this.DefaultFontFamily))
                serializer.WriteElementString("df", "DefaultFontFamily", DefaultFontFamilyNamespace, this.DefaultFontFamily);
            if (!string.IsNullOrEmpty(this.Description))
                serializer.WriteElementString("Description", this.Description);
            if (!string.IsNullOrEmpty(this.Author))
                serializer.WriteElementString("Author", this.Author);
            if (this.AutoRefresh != 0)
                serializer.WriteElementString("AutoRefresh", ReportUtil.GetString(this.AutoRefresh));
            if (this.DataSources != null && this.DataSources.Count > 0)
                this.DataSources.WriteElement(serializer);
            if (this.DataSets != null && this.DataSets.Count > 0)
                this.DataSets.WriteElement(serializer);
            if (this.ReportSections != null && this.ReportSections.Count > 0)
                this.ReportSections.WriteElement(serializer);
            if (this.Body != null)
                this.Body.WriteElement(serializer);
            if (this.Width != null)
                serializer.WriteElementString("Width", ReportUtil.GetSizeString(this.Width));
            if (this.Page != null)
                this.Page.WriteElement(serializer);
            if (this.ReportParameters != null && this.ReportParameters.Count > 0)
                this.ReportParameters.WriteElement(serializer);
            if (this.ReportParametersLayout != null)
                this.ReportParametersLayout.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Code))
                serializer.WriteElementString("Code", this.Code);
            if (this.EmbeddedImages != null && this.EmbeddedImages.Count > 0)
                this.EmbeddedImages.WriteElement(serializer);
            if (!string.IsNullOrEmpty(this.Language))
                serializer.WriteElementString("Language", this.Language);
            if (this.CodeModules != null && this.CodeModules.Count > 0)
                this.CodeModules.WriteElement(serializer);
            if (this.Classes != null && this.Classes.Count > 0)
                this.Classes.WriteElement(serializer);
            if (this.CustomProperties != null && this.CustomProperties.Count > 0)
                this.CustomProperties.WriteElement(serializer);
            if (this.Variables != null && this.Variables.Count > 0)
                this.Variables.WriteElement(serializer);
            if (this.DeferVariableEvaluation)
                serializer.WriteElementString("DeferVariableEvaluation", ReportUtil.GetString(this.DeferVariableEvaluation));
            if (this.ConsumeContainerWhitespace)
                serializer.WriteElementString("ConsumeContainerWhitespace", ReportUtil.GetString(this.ConsumeContainerWhitespace));
            if (!string.IsNullOrEmpty(this.DataTransform))
                serializer.WriteElementString("DataTransform", this.DataTransform);
            if (!string.IsNullOrEmpty(this.DataSchema))
                serializer.WriteElementString("DataSchema", this.DataSchema);
            if (!string.IsNullOrEmpty(this.DataElementName))
                serializer.WriteElementString("DataElementName", this.DataElementName);
            if (this.DataElementStyle != DataElementStyle.Auto)
                serializer.WriteElementString("DataElementStyle", ReportUtil.GetString(this.DataElementStyle));
            if (!string.IsNullOrEmpty(this.InitialPageName))
                serializer.WriteElementString("InitialPageName", this.InitialPageName);
            if (!string.IsNullOrEmpty(this.ReportUnitType))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "ReportUnitType", DesignerConstants.RdNamespace, this.ReportUnitType);
            if (!string.IsNullOrEmpty(this.ReportID))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "ReportID", DesignerConstants.RdNamespace, this.ReportID);
            if (!string.IsNullOrEmpty(this.ReportServerUrl))
                serializer.WriteElementString(DesignerConstants.RdPrefix, "ReportServerUrl", DesignerConstants.RdNamespace, this.ReportServerUrl);
            serializer.WriteEndElement();
        }

        #endregion
    }
}
