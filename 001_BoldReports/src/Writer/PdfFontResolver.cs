/*
 * The font resolver PDFsharp asks for the fonts the PDF writer draws with. It knows the TrueType and
 * OpenType fonts of the system's font folders (Windows' Fonts folder, /usr/share/fonts and the like)
 * and the custom fonts an export gives (PDFOptions.Fonts, FontSettings.Fonts, a custom fonts folder),
 * each by the family and style names its 'name' table holds. A family the system lacks is drawn with
 * a font of the same kind (the Liberation or DejaVu fonts for Arial, Times New Roman, Courier New,
 * ...), a missing bold or italic face is simulated from the regular one.
 */
namespace BoldReports.Writer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using PdfSharp.Fonts;

    /// <summary>
    /// Resolves the font families of a report to font files for PDFsharp.
    /// </summary>
    internal class PdfFontResolver : IFontResolver
    {
        #region Fields

        private static readonly object SyncRoot = new object();

        private static PdfFontResolver instance;

        private static readonly string[] SansSerif = { "Liberation Sans", "Arimo", "DejaVu Sans", "FreeSans" };

        private static readonly string[] Serif = { "Liberation Serif", "Tinos", "DejaVu Serif", "FreeSerif" };

        private static readonly string[] Monospace = { "Liberation Mono", "Cousine", "DejaVu Sans Mono", "FreeMono" };

        /// <summary>
        /// The families that stand for a family of each kind that the system may lack.
        /// </summary>
        private static readonly Dictionary<string, string[]> Substitutes = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Times New Roman", Serif }, { "Times", Serif }, { "Georgia", Serif }, { "Cambria", Serif }, { "Garamond", Serif }, { "Book Antiqua", Serif }, { "Serif", Serif },
            { "Courier New", Monospace }, { "Courier", Monospace }, { "Consolas", Monospace }, { "Lucida Console", Monospace }, { "Monospace", Monospace }
        };

        /// <summary>
        /// Face names by "family|bold|italic".
        /// </summary>
        private readonly Dictionary<string, string> faces = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Font files, or the data of custom fonts, by face name.
        /// </summary>
        private readonly Dictionary<string, object> sources = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        private readonly HashSet<string> folders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        #endregion Fields

        #region Registration

        /// <summary>
        /// Sets the resolver as PDFsharp's font resolver, with the system's fonts and the custom fonts of an export.
        /// </summary>
        /// <param name="fonts">Custom fonts by name, from the PDF options or the font settings; may be null.</param>
        /// <param name="fontFolders">Folders of custom font files; null or empty ones are skipped.</param>
        internal static void Register(IEnumerable<KeyValuePair<string, Stream>> fonts, params string[] fontFolders)
        {
            lock (SyncRoot)
            {
                if (instance == null)
                {
                    instance = new PdfFontResolver();
                    instance.AddFolder(Environment.GetFolderPath(Environment.SpecialFolder.Fonts));
                    instance.AddFolder(Path.Combine(Environment.GetEnvironmentVariable("WINDIR") ?? string.Empty, "Fonts"));
                    instance.AddFolder("/usr/share/fonts");
                    instance.AddFolder("/usr/local/share/fonts");
                    instance.AddFolder(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"));
                }

                foreach (string folder in fontFolders.Where(folder => !string.IsNullOrEmpty(folder)))
                {
                    instance.AddFolder(folder);
                }

                if (fonts != null)
                {
                    foreach (KeyValuePair<string, Stream> font in fonts.Where(font => font.Value != null))
                    {
                        MemoryStream data = new MemoryStream();
                        if (font.Value.CanSeek)
                        {
                            font.Value.Position = 0;
                        }

                        font.Value.CopyTo(data);
                        instance.AddFont(data.ToArray(), font.Key);
                    }
                }

                if (GlobalFontSettings.FontResolver != instance)
                {
                    GlobalFontSettings.FontResolver = instance;
                }
            }
        }

        private void AddFolder(string folder)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder) || !this.folders.Add(Path.GetFullPath(folder)))
            {
                return;
            }

            foreach (string file in Directory.EnumerateFiles(folder, "*.*", SearchOption.AllDirectories)
                .Where(file => file.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".otf", StringComparison.OrdinalIgnoreCase)))
            {
                try
                {
                    this.AddFace(ReadNames(File.ReadAllBytes(file)), file, null);
                }
                catch (Exception)
                {
                    // A file that is no font is left out.
                }
            }
        }

        private void AddFont(byte[] data, string name)
        {
            string[] names = ReadNames(data);
            string face = "custom:" + (names != null ? names[0] + "|" + names[1] : name);
            this.sources[face] = data;
            this.AddFace(names, face, name);
        }

        /// <summary>
        /// Notes a face under its family and style names, and under the name it was given.
        /// </summary>
        private void AddFace(string[] names, string face, string givenName)
        {
            if (names == null)
            {
                return;
            }

            string style = names[1].ToLowerInvariant();
            bool bold = style.Contains("bold");
            bool italic = style.Contains("italic") || style.Contains("oblique");
            if (!bold && !italic && style != "regular" && style != "book" && style != "normal" && style != "roman")
            {
                return;
            }

            if (!this.sources.ContainsKey(face))
            {
                this.sources[face] = face;
            }

            foreach (string family in new string[] { names[0], givenName }.Where(family => !string.IsNullOrEmpty(family)))
            {
                string key = Key(family, bold, italic);
                if (!this.faces.ContainsKey(key) || givenName != null)
                {
                    this.faces[key] = face;
                }
            }
        }

        #endregion Registration

        #region IFontResolver

        /// <summary>
        /// Gets the face of a family and style, the face to simulate it from, or a face of the same kind.
        /// </summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            string[] substitutes;
            List<string> families = new List<string>() { familyName };
            families.AddRange(Substitutes.TryGetValue(familyName ?? string.Empty, out substitutes) ? substitutes : SansSerif);
            foreach (string family in families)
            {
                string face;
                if (this.faces.TryGetValue(Key(family, isBold, isItalic), out face))
                {
                    return new FontResolverInfo(face);
                }

                if (isItalic && this.faces.TryGetValue(Key(family, isBold, false), out face))
                {
                    return new FontResolverInfo(face, false, true);
                }

                if (isBold && this.faces.TryGetValue(Key(family, false, isItalic), out face))
                {
                    return new FontResolverInfo(face, true, false);
                }

                if (this.faces.TryGetValue(Key(family, false, false), out face))
                {
                    return new FontResolverInfo(face, isBold, isItalic);
                }
            }

            string any = this.faces.Keys.FirstOrDefault(key => key.EndsWith("|False|False", StringComparison.OrdinalIgnoreCase));
            return any != null ? new FontResolverInfo(this.faces[any], isBold, isItalic) : null;
        }

        /// <summary>
        /// Gets the data of a face.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            object source;
            if (!this.sources.TryGetValue(faceName, out source))
            {
                return null;
            }

            return source as byte[] ?? File.ReadAllBytes((string)source);
        }

        #endregion IFontResolver

        #region Font names

        private static string Key(string family, bool bold, bool italic)
        {
            return family + "|" + bold + "|" + italic;
        }

        /// <summary>
        /// Reads the family and style names (name IDs 1 and 2) of a TrueType or OpenType font.
        /// </summary>
        /// <returns>The family and the style, or null when the data holds no names.</returns>
        private static string[] ReadNames(byte[] data)
        {
            int tables = ReadUInt16(data, 4);
            for (int table = 0; table < tables; table++)
            {
                int entry = 12 + (table * 16);
                if (Encoding.ASCII.GetString(data, entry, 4) != "name")
                {
                    continue;
                }

                int offset = (int)ReadUInt32(data, entry + 8);
                int count = ReadUInt16(data, offset + 2);
                int strings = offset + ReadUInt16(data, offset + 4);
                string[] names = new string[2];
                for (int record = 0; record < count; record++)
                {
                    int position = offset + 6 + (record * 12);
                    int platform = ReadUInt16(data, position);
                    int language = ReadUInt16(data, position + 4);
                    int nameId = ReadUInt16(data, position + 6);
                    int length = ReadUInt16(data, position + 8);
                    int start = strings + ReadUInt16(data, position + 10);
                    if ((nameId == 1 || nameId == 2) && start + length <= data.Length)
                    {
                        if ((platform == 3 || platform == 0) && (language == 0x409 || names[nameId - 1] == null))
                        {
                            names[nameId - 1] = Encoding.BigEndianUnicode.GetString(data, start, length);
                        }
                        else if (platform == 1 && names[nameId - 1] == null)
                        {
                            names[nameId - 1] = Encoding.ASCII.GetString(data, start, length);
                        }
                    }
                }

                return names[0] != null && names[1] != null ? names : null;
            }

            return null;
        }

        private static int ReadUInt16(byte[] data, int offset)
        {
            return (data[offset] << 8) | data[offset + 1];
        }

        private static uint ReadUInt32(byte[] data, int offset)
        {
            return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
        }

        #endregion Font names
    }
}
