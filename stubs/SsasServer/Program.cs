// Stand-in for the SSAS server that 003's SSASDataExtension queries through ADOMD.NET (Microsoft.AnalysisServices.
// AdomdClient) over HTTP: a small XMLA service answering the SOAP requests ADOMD sends to an http:// Data Source.
// - Basic authentication against the users of its data file (ADOMD sends the User ID and Password of the
//   connection string when asked); a request without them, or with others, is refused with 401.
// - Sessions: BeginSession, Session and EndSession headers.
// - Discover: DISCOVER_PROPERTIES, DISCOVER_DATASOURCES, DBSCHEMA_CATALOGS, answered as rowsets.
// - Execute: an MDX statement (Mdx.cs) over the cube data of the file, answered as a tabular rowset (only its schema
//   when Content is Schema); a failure is answered as a SOAP fault with the error's description.
// Run: dotnet SsasServer.dll --urls http://127.0.0.1:5200   (data: Data/Sales.json beside it)
using System.Collections.Concurrent;
using System.Text;
using System.Xml.Linq;
using SsasServer;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
ServerData data = ServerData.Load(Path.Combine(AppContext.BaseDirectory, "Data", "Sales.json"));
var sessions = new ConcurrentDictionary<string, string>();

WebApplication app = builder.Build();
app.MapPost("/{**path}", async (HttpContext context) =>
{
    if (!Authenticated(context.Request))
    {
        context.Response.StatusCode = 401;
        context.Response.Headers.WWWAuthenticate = "Basic realm=\"XMLA\"";
        return;
    }

    XDocument request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
    XElement header = request.Root.Element(Xmla.Soap + "Header");
    XElement body = request.Root.Element(Xmla.Soap + "Body")?.Elements().FirstOrDefault();
    XElement answer;
    string sessionId = null;
    try
    {
        sessionId = Session(header, sessions);
        answer = body?.Name.LocalName switch
        {
            "Discover" => Xmla.Answer("DiscoverResponse", Discover(body)),
            "Execute" => Xmla.Answer("ExecuteResponse", Execute(body)),
            _ => throw new XmlaException("The request is neither Discover nor Execute."),
        };
    }
    catch (Exception ex) when (ex is XmlaException || ex is MdxException)
    {
        answer = Xmla.Fault(ex.Message);
    }

    var envelope = new XElement(Xmla.Soap + "Envelope",
        sessionId == null ? null : new XElement(Xmla.Soap + "Header", new XElement(Xmla.Namespace + "Session", new XAttribute("SessionId", sessionId))),
        new XElement(Xmla.Soap + "Body", answer));
    context.Response.ContentType = "text/xml";
    await context.Response.WriteAsync(envelope.ToString(SaveOptions.DisableFormatting), Encoding.UTF8);
});

app.Run();

bool Authenticated(HttpRequest request)
{
    string authorization = request.Headers.Authorization;
    if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        return false;
    string[] credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim())).Split(':', 2);
    return credentials.Length == 2 && data.Users.Any(u => u.UserName == credentials[0] && u.Password == credentials[1]);
}

// The session the request runs in: a new one for BeginSession, the named one for Session, ended by EndSession.
static string Session(XElement header, ConcurrentDictionary<string, string> sessions)
{
    XElement begin = header?.Element(Xmla.Namespace + "BeginSession");
    XElement session = header?.Element(Xmla.Namespace + "Session");
    XElement end = header?.Element(Xmla.Namespace + "EndSession");
    if (begin != null)
    {
        string id = Guid.NewGuid().ToString().ToUpperInvariant();
        sessions[id] = id;
        return id;
    }

    string named = (string)(session ?? end)?.Attribute("SessionId");
    if (named == null)
        return null;
    if (!sessions.ContainsKey(named))
        throw new XmlaException("The session, " + named + ", does not exist or has already ended.");
    if (end != null)
        sessions.TryRemove(named, out _);
    return named;
}

XElement Discover(XElement discover)
{
    string type = (string)discover.Element(Xmla.Namespace + "RequestType");
    Dictionary<string, string> restrictions = Xmla.List(discover.Element(Xmla.Namespace + "Restrictions")?.Element(Xmla.Namespace + "RestrictionList"));
    Dictionary<string, string> properties = Xmla.List(discover.Element(Xmla.Namespace + "Properties")?.Element(Xmla.Namespace + "PropertyList"));
    var rowset = new Rowset();
    switch (type)
    {
        case "DISCOVER_PROPERTIES":
            rowset.Columns.AddRange(new[] { ("PropertyName", "xsd:string"), ("PropertyDescription", "xsd:string"), ("PropertyType", "xsd:string"), ("PropertyAccessType", "xsd:string"), ("IsRequired", "xsd:boolean"), ("Value", "xsd:string") });
            foreach (var (name, description, kind, value) in Xmla.Properties(properties))
            {
                if (!restrictions.TryGetValue("PropertyName", out string wanted) || Cube.Same(wanted, name))
                    rowset.Rows.Add(new object[] { name, description, kind, "ReadWrite", false, value });
            }

            break;
        case "DISCOVER_DATASOURCES":
            rowset.Columns.AddRange(new[] { ("DataSourceName", "xsd:string"), ("DataSourceDescription", "xsd:string"), ("URL", "xsd:string"), ("DataSourceInfo", "xsd:string"), ("ProviderName", "xsd:string"), ("ProviderType", "xsd:string"), ("AuthenticationMode", "xsd:string") });
            rowset.Rows.Add(new object[] { "Local Analysis Server", "XMLA stand-in", null, "Local Analysis Server", "XMLA stand-in", "MDP", "Authenticated" });
            break;
        case "DBSCHEMA_CATALOGS":
            rowset.Columns.AddRange(new[] { ("CATALOG_NAME", "xsd:string"), ("DESCRIPTION", "xsd:string") });
            foreach (Catalog catalog in data.Catalogs.Where(c => !restrictions.ContainsKey("CATALOG_NAME") || Cube.Same(restrictions["CATALOG_NAME"], c.Name)))
                rowset.Rows.Add(new object[] { catalog.Name, catalog.Description });
            break;
        default:
            throw new XmlaException("The " + type + " request type was not recognized by the server.");
    }

    return Xmla.Rowset(rowset, true);
}

XElement Execute(XElement execute)
{
    Dictionary<string, string> properties = Xmla.List(execute.Element(Xmla.Namespace + "Properties")?.Element(Xmla.Namespace + "PropertyList"));
    string statement = ((string)execute.Element(Xmla.Namespace + "Command")?.Element(Xmla.Namespace + "Statement"))?.Trim();
    if (string.IsNullOrEmpty(statement))
        return Xmla.Empty();
    Rowset rowset = MdxQuery.Execute(statement, Catalog(properties.GetValueOrDefault("Catalog")));
    return Xmla.Rowset(rowset, !Cube.Same(properties.GetValueOrDefault("Content"), "Schema"));
}

Catalog Catalog(string name)
{
    return data.FindCatalog(name) ?? throw new XmlaException("Either the user does not have access to the " + name + " database, or the database does not exist.");
}

public class XmlaException : Exception
{
    public XmlaException(string message)
        : base(message)
    {
    }
}
