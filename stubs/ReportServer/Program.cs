// Stand-in for the remote report server that the report service (004) calls through
// Report/ApiHelper/ServerApiHelper.cs and Report/Helper/SfReportServer.cs: a small HTTP service answering those
// calls from its own store on disk (Store.cs), with its own keys and tokens (Security.cs).
// Requests come as DataContractJsonSerializer writes them (PascalCase, enums as numbers, byte[] as arrays of
// numbers); answers go out as Newtonsoft writes them (byte[] as Base64); failures carry {Message, StatusCode}.
// Run: dotnet ReportServer.dll --urls http://127.0.0.1:5100 --store <dir> --site-config <service Web.config>
//      [--keys-file <site>/App_Data/PrivateKeys.dat]
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReportServer;

// Runs a small ASP.NET Core service over the Store and Security set up from the --store and
// required --site-config options, optionally writing the private keys file first. A middleware
// collapses repeated slashes in request paths before routing. Logins and the key-checked token
// exchange go through their own handlers; most other endpoints go through Authorized, which takes
// the user from a bearer token or X-Server-Token (a service token maps to the first stored user)
// and answers under store.Lock. Publishing and updating reports and datasets go through Update,
// which stores a new version and saves the store.
WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
IConfiguration config = builder.Configuration;
string storePath = Path.GetFullPath(config["store"] ?? "store");
Directory.CreateDirectory(storePath);
var security = new Security(storePath, config["site-config"] ?? throw new InvalidOperationException("--site-config <Web.config> is required"));
var store = new Store(storePath, Path.Combine(AppContext.BaseDirectory, "Seed"), security);
if (!string.IsNullOrEmpty(config["keys-file"]))
    security.WritePrivateKeys(config["keys-file"]);

WebApplication app = builder.Build();
app.UseExceptionHandler(failed => failed.Run(context =>
{
    context.Response.ContentType = "application/json";
    return context.Response.WriteAsync(JsonConvert.SerializeObject(new { Message = "The report server failed to answer the request.", StatusCode = "500" }));
}));

// The service joins "/reports/..." and "/azureblob" to a server url ending in '/'.
app.Use((context, next) =>
{
    context.Request.Path = new PathString(Regex.Replace(context.Request.Path.Value ?? "/", "/{2,}", "/"));
    return next(context);
});
app.UseRouting();

app.MapPost("/Token", async (HttpRequest request) =>
{
    IFormCollection form = await request.ReadFormAsync();
    User user = store.FindUser(form["username"]);
    if (form["grant_type"] != "password" || user == null || user.Password != form["password"])
        return Fail(401, "The user name or password is incorrect.");
    string token = security.IssueToken(user.UserId, TimeSpan.FromDays(1));
    return Json(new { access_token = token, token_type = "bearer" });
});

app.MapPost("/get-user-key", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    if (!security.AreMachineKeys((string)body["ValidationKey"], (string)body["DecryptionKey"]))
        return Fail(401, "The keys of the report service are not the report server's.");
    User user = store.FindUser((string)body["UserId"]);
    if (user == null)
        return Fail(404, "User not found.");
    int.TryParse((string)body["ExpiresIn"], out int seconds);
    string token = security.IssueToken(user.UserId, TimeSpan.FromSeconds(seconds > 0 ? seconds : 300));
    return Json(new { Token = JsonConvert.SerializeObject(new { access_token = token, token_type = "bearer" }) });
});

app.MapPost("/decrypt-token", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    if (!security.AreMachineKeys((string)body["ValidationKey"], (string)body["DecryptionKey"]))
        return Fail(401, "The keys of the report service are not the report server's.");
    string userId = security.ValidateToken((string)body["Token"], out DateTime expires);
    User user = store.Users.FirstOrDefault(u => u.UserId == userId);
    if (user == null)
        return Json(new { Status = "false", Message = "The token is not valid." });
    return Json(new { Status = "true", ExpiresIn = ((int)(expires - DateTime.UtcNow).TotalSeconds).ToString(), user.UserId, user.UserName, user.Email });
});

app.MapPost("/categories/with-permissions/get", (HttpRequest request) => Authorized(request, user =>
    Json(new { Status = true, ResponseContent = store.Items.Where(i => i.ItemType == ItemType.Category).Select(Detail).ToList() })));

app.MapPost("/reports/download", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item report = store.Find(GuidOf(body["ItemId"])) ?? store.FindReport((string)body["ServerPath"]);
        if (report == null || report.ItemType != ItemType.Report)
            return Fail(404, "Item detail not found.");
        int version = report.Version;
        if (!string.IsNullOrEmpty((string)body["VersionId"]) && (!int.TryParse((string)body["VersionId"], out version) || version < 1 || version > report.Version))
            return Fail(404, "Version not found.");
        return Json(new { report.Name, ItemId = report.Id, Version = version, FileContent = store.Read(report, version), report.IsPublic, IsFavorite = report.FavoriteOf.Contains(user.UserId) });
    });
});

app.MapPost("/reports/data-sources/download", async (HttpRequest request) => SharedItems(request, ItemType.Datasource, await Body(request)));

app.MapPost("/reports/datasets/get", async (HttpRequest request) => SharedItems(request, ItemType.Dataset, await Body(request)));

app.MapPost("/reports/file/get", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        string name = (string)body["Name"];
        Item item = store.FindShared(ItemType.File, name) ?? store.FindShared(ItemType.Datasource, name) ?? store.FindShared(ItemType.Dataset, name);
        return item == null || item.Version == 0 ? Fail(404, "Item detail not found.") : Json(new { item.Name, ItemId = item.Id, FileContent = store.Read(item, item.Version) });
    });
});

app.MapPost("/favorites/edit", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item report = store.Find(GuidOf(body["ItemId"])) ?? store.FindReport((string)body["ServerPath"]);
        if (report == null)
            return Fail(404, "Item detail not found.");
        report.FavoriteOf.Remove(user.UserId);
        if ((bool?)body["FavoriteValue"] == true)
            report.FavoriteOf.Add(user.UserId);
        store.Save();
        return Json(new { ApiStatus = true, Status = true, StatusCode = "200" });
    });
});

app.MapPost("/favorites/get", (HttpRequest request) => Authorized(request, user =>
    Json(new { Status = true, ResponseContent = new { Data = store.Items.Where(i => i.FavoriteOf.Contains(user.UserId)).Select(Detail).ToList() } })));

app.MapPost("/sso-settings/get", () => Json(new { Status = true, SSOSettingsResponse = new { IsEnabled = false } }));

app.MapGet("/system-settings/culture/get", (HttpRequest request) => Authorized(request, user => Json("en-US")));

// A server with no Azure blob storage configured: the service keeps drafts in its DesignerCache folder.
app.MapGet("/azureblob", (HttpRequest request) => Authorized(request, user => Json(new { ApiStatus = true, Status = true, Data = (object)null })));

app.MapPost("/v1.0/categories", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        string name = ((string)body["Name"] ?? string.Empty).Trim();
        if (name.Length == 0)
            return Fail(400, "The category name is empty.");
        if (store.FindCategory(name) != null)
            return Fail(409, "Item name already exists.");
        Item category = store.Add(ItemType.Category, name, Guid.Empty, (string)body["Description"], null, user.UserName);
        store.Save();
        return Json(new { Status = true, StatusCode = "201", Message = "Category created.", PublishedItemId = category.Id });
    });
});

app.MapPost("/v1.0/items/is-name-exists", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item category = store.FindCategory((string)body["CategoryName"] ?? string.Empty);
        bool exists = Enum.Parse<ItemType>((string)body["ItemType"] ?? "Category", true) == ItemType.Category
            ? category != null
            : category != null && store.FindInCategory(category.Id, (string)body["ItemName"]) != null;
        return Json(exists);
    });
});

app.MapGet("/v1.0/items", (HttpRequest request) => Authorized(request, user =>
{
    ItemType type = Enum.Parse<ItemType>(request.Query["itemType"].ToString() is { Length: > 0 } t ? t : "Category", true);
    IEnumerable<Item> found = store.Items.Where(i => i.ItemType == type && !i.IsDraft);
    if (type == ItemType.Report)
    {
        Item category = store.FindCategory(request.Query["serverPath"].ToString());
        found = found.Where(i => category != null && i.CategoryId == category.Id);
    }
    return Json(found.Select(Detail).ToList());
}));

app.MapGet("/v1.0/items/{id}", (HttpRequest request, string id) => Authorized(request, user =>
{
    Item item = Guid.TryParse(id, out Guid guid) ? store.Find(guid) : null;
    return item == null ? Fail(404, "Item detail not found.") : Json(Detail(item));
}));

app.MapPost("/v1.0/reports", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item category = store.FindCategory((string)body["ServerPath"] ?? string.Empty);
        string name = ((string)body["Name"] ?? string.Empty).Trim();
        byte[] content = body["ItemContent"]?.ToObject<byte[]>();
        if (category == null)
            return Fail(404, "Category not found.");
        if (name.Length == 0 || content == null)
            return Fail(400, "The report name or content is empty.");
        if (store.FindInCategory(category.Id, name) != null)
            return Fail(409, "Item name already exists.");
        Item report = store.Add(ItemType.Report, name, category.Id, (string)body["Description"], ".rdl", user.UserName);
        Update(report, body, content, user);
        return Json(new { Status = true, StatusCode = "201", Message = "Report created.", PublishedItemId = report.Id });
    });
});

app.MapPut("/v1.0/reports", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item report = store.Find(GuidOf(body["ItemId"])) ?? store.FindReport((string)body["ServerPath"]);
        byte[] content = body["ItemContent"]?.ToObject<byte[]>();
        if (report == null || report.ItemType != ItemType.Report)
            return Fail(404, "Item detail not found.");
        if (content == null)
            return Fail(400, "The report content is empty.");
        Item category = store.Find(GuidOf(body["CategoryId"]));
        string name = ((string)body["Name"] ?? string.Empty).Trim();
        if (category != null && name.Length > 0)
        {
            // A save by id with a category and a name publishes a draft, or moves or renames the report.
            Item other = store.FindInCategory(category.Id, name);
            if (other != null && other.Id != report.Id)
                return Fail(409, "Item name already exists.");
            report.CategoryId = category.Id;
            report.Name = name;
        }
        report.IsDraft = false;
        Update(report, body, content, user);
        return Json(new { ApiStatus = true, StatusCode = "200", Message = "Report updated.", report.Version });
    });
});

app.MapPost("/v1.0/reports/datasets", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        string name = ((string)body["Name"] ?? string.Empty).Trim();
        byte[] content = body["ItemContent"]?.ToObject<byte[]>();
        if (name.Length == 0 || content == null)
            return Fail(400, "The dataset name or content is empty.");
        if (store.FindShared(ItemType.Dataset, name) != null)
            return Fail(409, "Item name already exists.");
        Item dataSet = store.Add(ItemType.Dataset, name, Guid.Empty, (string)body["Description"], ".rsd", user.UserName);
        Update(dataSet, body, content, user);
        return Json(new { Status = true, StatusCode = "201", Message = "Dataset created.", PublishedItemId = dataSet.Id });
    });
});

app.MapPut("/v1.0/reports/datasets", async (HttpRequest request) =>
{
    JObject body = await Body(request);
    return Authorized(request, user =>
    {
        Item dataSet = store.Find(GuidOf(body["ItemId"])) ?? store.FindShared(ItemType.Dataset, (string)body["DataSetName"]);
        byte[] content = body["ItemContent"]?.ToObject<byte[]>();
        if (dataSet == null || dataSet.ItemType != ItemType.Dataset)
            return Fail(404, "Item detail not found.");
        if (content == null)
            return Fail(400, "The dataset content is empty.");
        Update(dataSet, body, content, user);
        return Json(new { ApiStatus = true, StatusCode = "200", Message = "Dataset updated.", dataSet.Version });
    });
});

app.Run();

// Answers an authorized request: "Authorization: bearer <token>", or an X-Server-Token that is the service's own or a user token.
IResult Authorized(HttpRequest request, Func<User, IResult> answer)
{
    string serverToken = request.Headers["X-Server-Token"];
    string userId = security.ValidateToken(request.Headers.Authorization, out _) ?? security.ValidateToken(serverToken, out _);
    User user = store.Users.FirstOrDefault(u => u.UserId == userId)
        ?? (!string.IsNullOrEmpty(serverToken) && security.IsServiceToken(serverToken) ? store.Users[0] : null);
    if (user == null)
        return Fail(401, "Access denied");
    lock (store.Lock)
        return answer(user);
}

IResult SharedItems(HttpRequest request, ItemType type, JObject body) => Authorized(request, user =>
{
    var answer = new List<object>();
    foreach (string reference in body["ReportReferences"]?.ToObject<List<string>>() ?? [])
    {
        Item item = store.FindShared(type, reference);
        if (item == null || item.ItemType != type)
            return Fail(404, type + " '" + reference + "' not found.");
        answer.Add(new { item.Name, ItemId = item.Id, FileContent = store.Read(item, item.Version) });
    }
    return Json(answer);
});

void Update(Item item, JObject body, byte[] content, User user)
{
    if (!string.IsNullOrEmpty((string)body["Description"]))
        item.Description = (string)body["Description"];
    if (body["IsPublic"] != null)
        item.IsPublic = (bool)body["IsPublic"];
    store.AddVersion(item, content, user.UserName);
    store.Save();
}

object Detail(Item item)
{
    Item category = store.Find(item.CategoryId);
    return new
    {
        item.Id, item.Name, item.Description, item.ItemType, item.CategoryId, CategoryName = category?.Name, item.Version, item.IsDraft, item.IsPublic,
        CreatedByDisplayName = item.CreatedBy, CreatedDate = item.CreatedDate.ToString("u"), ItemCreatedDate = item.CreatedDate,
        ModifiedByFullName = item.ModifiedBy, ModifiedDate = item.ModifiedDate.ToString("u"), ItemModifiedDate = item.ModifiedDate
    };
}

static async Task<JObject> Body(HttpRequest request)
{
    string text = await new StreamReader(request.Body).ReadToEndAsync();
    return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
}

static Guid GuidOf(JToken token) => Guid.TryParse((string)token, out Guid id) ? id : Guid.Empty;

static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

static IResult Fail(int status, string message) =>
    Results.Text(JsonConvert.SerializeObject(new { Message = message, StatusCode = status.ToString() }), "application/json", statusCode: status);
