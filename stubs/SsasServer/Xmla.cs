// Part of the SSAS stand-in (see Program.cs): the XMLA envelope parts it reads and writes.
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace SsasServer;

public static class Xmla
{
    public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    public static readonly XNamespace Namespace = "urn:schemas-microsoft-com:xml-analysis";
    public static readonly XNamespace RowsetNamespace = "urn:schemas-microsoft-com:xml-analysis:rowset";
    public static readonly XNamespace EmptyNamespace = "urn:schemas-microsoft-com:xml-analysis:empty";
    public static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";
    public static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
    public static readonly XNamespace Sql = "urn:schemas-microsoft-com:xml-sql";

    /// <summary>The properties the server offers, with the values a request's PropertyList sets.</summary>
    public static IEnumerable<(string Name, string Description, string Type, string Value)> Properties(Dictionary<string, string> request)
    {
        (string, string, string, string)[] offered =
        {
            ("Catalog", "Database the requests run in", "string", null),
            ("Content", "Parts of the answer: None, Schema, Data or SchemaData", "string", "SchemaData"),
            ("Format", "Format of an Execute answer: Tabular", "string", "Tabular"),
            ("LocaleIdentifier", "Locale of the session", "int", "1033"),
            ("Timeout", "Seconds a request may take", "int", "0"),
            ("DataSourceInfo", "Data source the requests go to", "string", "Local Analysis Server"),
            ("ProviderName", "Name of the provider", "string", "XMLA stand-in"),
            ("ProviderVersion", "Version of the provider", "string", "15.0.0"),
            ("MdxSupport", "MDX the server executes", "string", "Core"),
        };
        // Nine properties with fixed defaults, a value named in the request's PropertyList
        // replacing its default; Analysis Services offers many more, so a DISCOVER_PROPERTIES
        // restriction naming any other property yields no row here.
        foreach (var (name, description, type, value) in offered)
            yield return (name, description, type, request.GetValueOrDefault(name) ?? value);
    }

    /// <summary>The children of a PropertyList or RestrictionList, by local name.</summary>
    public static Dictionary<string, string> List(XElement list)
    {
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (XElement item in list?.Elements() ?? Enumerable.Empty<XElement>())
            values[item.Name.LocalName] = item.Value;
        return values;
    }

    public static XElement Answer(string name, XElement root)
    {
        return new XElement(Namespace + name, new XElement(Namespace + "return", root));
    }

    public static XElement Empty()
    {
        return new XElement(EmptyNamespace + "root");
    }

    public static XElement Fault(string message)
    {
        // Every failure gets the same faultcode and ErrorCode, and only the message varies,
        // whereas Analysis Services reports a different code for each kind of error.
        return new XElement(Soap + "Fault",
            new XElement("faultcode", "XMLAnalysisError.0xc10b0004"),
            new XElement("faultstring", message),
            new XElement("detail",
                new XElement(Namespace + "Error", new XAttribute("ErrorCode", "3238658052"), new XAttribute("Description", message), new XAttribute("Source", "XMLA stand-in"), new XAttribute("HelpFile", string.Empty))));
    }

    /// <summary>A rowset root: its XML schema (columns by their sql:field names) and, unless asked not to, its rows.</summary>
    public static XElement Rowset(Rowset rowset, bool withRows)
    {
        var columns = rowset.Columns.Select(c => (c.Name, c.XsdType, Element: XmlConvert.EncodeLocalName(c.Name))).ToList();
        var schema = new XElement(Xsd + "schema",
            new XAttribute("targetNamespace", RowsetNamespace.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "sql", Sql.NamespaceName),
            new XAttribute("elementFormDefault", "qualified"),
            new XElement(Xsd + "element", new XAttribute("name", "root"),
                new XElement(Xsd + "complexType",
                    new XElement(Xsd + "sequence", new XAttribute("minOccurs", "0"), new XAttribute("maxOccurs", "unbounded"),
                        new XElement(Xsd + "element", new XAttribute("name", "row"), new XAttribute("type", "row"))))),
            new XElement(Xsd + "complexType", new XAttribute("name", "row"),
                new XElement(Xsd + "sequence",
                    columns.Select(c => new XElement(Xsd + "element",
                        new XAttribute("minOccurs", "0"),
                        new XAttribute("name", c.Element),
                        new XAttribute(Sql + "field", c.Name),
                        new XAttribute("type", c.XsdType))))));
        var root = new XElement(RowsetNamespace + "root",
            new XAttribute(XNamespace.Xmlns + "xsd", Xsd.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName),
            schema);
        if (withRows)
        {
            foreach (object[] row in rowset.Rows)
            {
                root.Add(new XElement(RowsetNamespace + "row",
                    columns.Select((c, i) => row[i] == null ? null : new XElement(RowsetNamespace + c.Element, Text(row[i])))));
            }
        }

        return root;
    }

    private static string Text(object value)
    {
        return value switch
        {
            bool b => b ? "true" : "false",
            double d => d.ToString("R", CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString(),
        };
    }
}
