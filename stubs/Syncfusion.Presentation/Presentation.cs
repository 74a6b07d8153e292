// Stand-in for the maker's presentation library (Syncfusion.Presentation): the presentation that 001's
// Writer/PresentationWriter.cs adds a slide to for each report page, gives a custom property and saves.
// Own code, written from that caller; the .pptx package is written by DocumentFormat.OpenXml.
namespace Syncfusion.Presentation
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Web;
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using A = DocumentFormat.OpenXml.Drawing;
    using Op = DocumentFormat.OpenXml.CustomProperties;
    using P = DocumentFormat.OpenXml.Presentation;
    using Vt = DocumentFormat.OpenXml.VariantTypes;

    /// <summary>
    /// Creates presentations.
    /// </summary>
    public static class Presentation
    {
        /// <summary>
        /// Creates an empty presentation.
        /// </summary>
        /// <returns>The presentation.</returns>
        public static IPresentation Create()
        {
            return new PresentationImpl();
        }
    }

    /// <summary>
    /// A presentation: slides, custom properties, saving.
    /// </summary>
    public interface IPresentation : IDisposable
    {
        /// <summary>Gets the slides.</summary>
        SlideCollection Slides { get; }

        /// <summary>Gets the custom document properties.</summary>
        ICustomDocumentProperties CustomDocumentProperties { get; }

        /// <summary>Asks for the presentation to be encrypted with a password. The .pptx writer here cannot
        /// encrypt, so the password is kept and the file is written unencrypted.</summary>
        void Encrypt(string password);

        /// <summary>Saves the presentation as .pptx.</summary>
        void Save(Stream stream);

        /// <summary>Writes the presentation as .pptx to an HTTP response, offered as a file to save.</summary>
        void Save(string fileName, FormatType formatType, HttpResponse response);

        /// <summary>Releases the presentation.</summary>
        void Close();
    }

    /// <summary>
    /// Custom document properties, by name.
    /// </summary>
    public interface ICustomDocumentProperties
    {
        /// <summary>Gets the property of a name, or null.</summary>
        DocumentProperty this[string name] { get; }

        /// <summary>Adds a property with an empty value, or gives the one of that name.</summary>
        DocumentProperty Add(string name);
    }

    /// <summary>
    /// One custom document property.
    /// </summary>
    public class DocumentProperty
    {
        internal DocumentProperty(string name)
        {
            this.Name = name;
        }

        /// <summary>Gets the name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets or sets the text value.</summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// The slides of a presentation.
    /// </summary>
    public class SlideCollection
    {
        private readonly List<Slide> slides = new List<Slide>();

        internal SlideCollection()
        {
        }

        internal List<Slide> List
        {
            get { return this.slides; }
        }

        /// <summary>Adds a slide at the end.</summary>
        /// <param name="layout">Layout of the slide.</param>
        /// <returns>The slide.</returns>
        public ISlide Add(SlideLayoutType layout)
        {
            // The layout argument is not used: each slide is written on the one blank layout that
            // ToPptx builds. Syncfusion instead gives the new slide the layout that was asked for.
            Slide slide = new Slide();
            this.slides.Add(slide);
            return slide;
        }
    }

    internal class CustomDocumentProperties : ICustomDocumentProperties
    {
        private readonly List<DocumentProperty> properties = new List<DocumentProperty>();

        public DocumentProperty this[string name]
        {
            get { return this.properties.Find(property => property.Name == name); }
        }

        internal List<DocumentProperty> List
        {
            get { return this.properties; }
        }

        public DocumentProperty Add(string name)
        {
            DocumentProperty property = this[name];
            if (property == null)
            {
                property = new DocumentProperty(name) { Value = string.Empty };
                this.properties.Add(property);
            }

            return property;
        }
    }

    internal class PresentationImpl : IPresentation
    {
        private const string PptxContentType = "application/vnd.openxmlformats-officedocument.presentationml.presentation";
        private const string Namespaces = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";
        private const string EmptyTree = "<p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree></p:cSld>";

        private readonly CustomDocumentProperties customProperties = new CustomDocumentProperties();

        internal PresentationImpl()
        {
            this.Slides = new SlideCollection();
        }

        public SlideCollection Slides { get; private set; }

        public ICustomDocumentProperties CustomDocumentProperties
        {
            get { return this.customProperties; }
        }

        /// <summary>Gets the password asked for by <see cref="Encrypt"/>.</summary>
        internal string Password { get; private set; }

        public void Encrypt(string password)
        {
            this.Password = password;
        }

        public void Save(Stream stream)
        {
            byte[] data = this.ToPptx();
            stream.Write(data, 0, data.Length);
        }

        public void Save(string fileName, FormatType formatType, HttpResponse response)
        {
            // The format type is ignored, and the response always carries a .pptx package.
            // Syncfusion writes the format the caller names.
            byte[] data = this.ToPptx();
            response.Clear();
            response.ContentType = PptxContentType;
            response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
            response.BinaryWrite(data);
        }

        public void Close()
        {
            this.Slides.List.Clear();
        }

        public void Dispose()
        {
            this.Close();
        }

        private byte[] ToPptx()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (DocumentFormat.OpenXml.Packaging.PresentationDocument package = DocumentFormat.OpenXml.Packaging.PresentationDocument.Create(stream, PresentationDocumentType.Presentation))
                {
                    PresentationPart presentation = package.AddPresentationPart();
                    SlideMasterPart master = presentation.AddNewPart<SlideMasterPart>("rId1");
                    SlideLayoutPart layout = master.AddNewPart<SlideLayoutPart>("rId1");
                    Feed(layout, "<p:sldLayout " + Namespaces + " type=\"blank\" preserve=\"1\">" + EmptyTree.Replace("<p:cSld>", "<p:cSld name=\"Blank\">") + "<p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>");
                    layout.AddPart(master, "rId1");
                    ThemePart theme = master.AddNewPart<ThemePart>("rId2");
                    Feed(theme, Theme());
                    presentation.AddPart(theme, "rId2");
                    Feed(master, "<p:sldMaster " + Namespaces + ">" + EmptyTree
                        + "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>"
                        + "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rId1\"/></p:sldLayoutIdLst></p:sldMaster>");

                    P.SlideIdList slideIds = new P.SlideIdList();
                    uint slideId = 256;
                    foreach (Slide slide in this.Slides.List)
                    {
                        SlidePart part = presentation.AddNewPart<SlidePart>();
                        part.AddPart(layout);
                        part.Slide = slide.ToXml(new WriteContext(part));
                        slideIds.AppendChild(new P.SlideId { Id = slideId++, RelationshipId = presentation.GetIdOfPart(part) });
                    }

                    SlideSize size = this.Slides.List.Count > 0 ? this.Slides.List[0].SlideSize : new SlideSize();
                    presentation.Presentation = new P.Presentation(
                        new P.SlideMasterIdList(new P.SlideMasterId { Id = 2147483648U, RelationshipId = "rId1" }),
                        slideIds,
                        new P.SlideSize { Cx = SlideLength(size.Width), Cy = SlideLength(size.Height) },
                        new P.NotesSize { Cx = SlideLength(size.Height), Cy = SlideLength(size.Width) });

                    if (this.customProperties.List.Count > 0)
                    {
                        Op.Properties properties = new Op.Properties();
                        int id = 2;
                        foreach (DocumentProperty property in this.customProperties.List)
                        {
                            properties.AppendChild(new Op.CustomDocumentProperty(new Vt.VTLPWSTR(property.Value ?? string.Empty))
                            {
                                FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}",
                                PropertyId = id++,
                                Name = property.Name
                            });
                        }

                        package.AddCustomFilePropertiesPart().Properties = properties;
                    }
                }

                return stream.ToArray();
            }
        }

        /// <summary>A slide side in EMU, within the 1 to 56 inches a slide may measure.</summary>
        private static int SlideLength(double points)
        {
            return Math.Max(914400, Math.Min(51206400, Units.Emu(points)));
        }

        private static void Feed(OpenXmlPart part, string xml)
        {
            using (MemoryStream data = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                part.FeedData(data);
            }
        }

        private static string Theme()
        {
            StringBuilder xml = new StringBuilder("<a:theme xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" name=\"Office\"><a:themeElements><a:clrScheme name=\"Office\">");
            xml.Append("<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1><a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>");
            string[] names = { "dk2", "lt2", "accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "hlink", "folHlink" };
            string[] colors = { "44546A", "E7E6E6", "4472C4", "ED7D31", "A5A5A5", "FFC000", "5B9BD5", "70AD47", "0563C1", "954F72" };
            for (int i = 0; i < names.Length; i++)
            {
                xml.Append("<a:" + names[i] + "><a:srgbClr val=\"" + colors[i] + "\"/></a:" + names[i] + ">");
            }

            string font = "<a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/>";
            xml.Append("</a:clrScheme><a:fontScheme name=\"Office\"><a:majorFont>" + font + "</a:majorFont><a:minorFont>" + font + "</a:minorFont></a:fontScheme><a:fmtScheme name=\"Office\">");
            string fill = "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>";
            xml.Append("<a:fillStyleLst>" + fill + fill + fill + "</a:fillStyleLst><a:lnStyleLst>");
            for (int i = 0; i < 3; i++)
            {
                xml.Append("<a:ln w=\"" + (6350 * (i + 1)) + "\">" + fill + "</a:ln>");
            }

            xml.Append("</a:lnStyleLst><a:effectStyleLst><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle></a:effectStyleLst>");
            xml.Append("<a:bgFillStyleLst>" + fill + fill + fill + "</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>");
            return xml.ToString();
        }

        /// <summary>
        /// Gives a slide's elements their ids, and the slide part their images and hyperlinks.
        /// </summary>
        private class WriteContext : IWriteContext
        {
            private readonly SlidePart part;
            private uint lastId;

            internal WriteContext(SlidePart part)
            {
                this.part = part;
            }

            public uint NextId()
            {
                return ++this.lastId;
            }

            public string Image(byte[] data)
            {
                ImagePart image = this.part.AddImagePart(ImageType(data));
                using (MemoryStream stream = new MemoryStream(data))
                {
                    image.FeedData(stream);
                }

                return this.part.GetIdOfPart(image);
            }

            public string Link(string address)
            {
                return this.part.AddHyperlinkRelationship(new Uri(address, UriKind.RelativeOrAbsolute), true).Id;
            }

            /// <summary>The image type by the file's first bytes; PNG when none is known.</summary>
            private static PartTypeInfo ImageType(byte[] data)
            {
                if (data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8) return ImagePartType.Jpeg;
                if (data.Length > 3 && data[0] == (byte)'G' && data[1] == (byte)'I' && data[2] == (byte)'F') return ImagePartType.Gif;
                if (data.Length > 2 && data[0] == (byte)'B' && data[1] == (byte)'M') return ImagePartType.Bmp;
                if (data.Length > 3 && ((data[0] == (byte)'I' && data[1] == (byte)'I') || (data[0] == (byte)'M' && data[1] == (byte)'M'))) return ImagePartType.Tiff;
                if (data.Length > 44 && data[0] == 1 && data[40] == (byte)' ' && data[41] == (byte)'E' && data[42] == (byte)'M' && data[43] == (byte)'F') return ImagePartType.Emf;
                if (data.Length > 3 && data[0] == 0xD7 && data[1] == 0xCD && data[2] == 0xC6 && data[3] == 0x9A) return ImagePartType.Wmf;
                return ImagePartType.Png;
            }
        }
    }
}
