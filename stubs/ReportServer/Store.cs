// Stand-in for the remote report server (see Program.cs): its store on disk.
// <store>/items.json lists the items (categories, reports, data sources, datasets) with ids, versions and drafts;
// <store>/files/<id>/<version><ext> holds each version's content; <store>/users.json the users.
// A new store is filled from the seed folder: Categories/<category>/*.rdl (reports), Drafts/<category>/*.rdl
// (draft reports: found by id only, until a save names them), DataSources/*.rds (their <Password> is encrypted
// with the token key, as the service stores it), DataSets/*.rsd, users.json.
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace ReportServer;

/// <summary>Item types, numbered as the service numbers them.</summary>
public enum ItemType { Category = 1, Report = 3, Datasource = 4, Dataset = 5, File = 6 }

public sealed class Item
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public ItemType ItemType { get; set; }
    public Guid CategoryId { get; set; }
    public string Description { get; set; }
    public string Extension { get; set; }
    public int Version { get; set; }
    public bool IsDraft { get; set; }
    public bool IsPublic { get; set; }
    public List<string> FavoriteOf { get; set; } = [];
    public string CreatedBy { get; set; }
    public DateTime CreatedDate { get; set; }
    public string ModifiedBy { get; set; }
    public DateTime ModifiedDate { get; set; }
}

public sealed class User
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
}

public sealed class Store
{
    private readonly string root;
    private readonly List<Item> items;

    public Store(string root, string seedPath, Security security)
    {
        this.root = root;
        string index = Path.Combine(root, "items.json");
        if (File.Exists(index))
        {
            items = JsonConvert.DeserializeObject<List<Item>>(File.ReadAllText(index));
        }
        else
        {
            items = [];
            Seed(seedPath, security);
            Save();
        }
        Users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(Path.Combine(root, "users.json")));
    }

    public object Lock { get; } = new();

    public List<User> Users { get; }

    public IEnumerable<Item> Items => items;

    public User FindUser(string nameOrEmail) => Users.FirstOrDefault(u =>
        string.Equals(u.UserName, nameOrEmail, StringComparison.OrdinalIgnoreCase) || string.Equals(u.Email, nameOrEmail, StringComparison.OrdinalIgnoreCase));

    public Item Find(Guid id) => id == Guid.Empty ? null : items.FirstOrDefault(i => i.Id == id);

    public Item FindCategory(string name) => items.FirstOrDefault(i => i.ItemType == ItemType.Category && Same(i.Name, name.Trim('/')));

    /// <summary>A published report by its server path, /category/report.</summary>
    public Item FindReport(string serverPath)
    {
        string[] parts = (serverPath ?? string.Empty).Trim('/').Split('/', 2);
        Item category = parts.Length == 2 ? FindCategory(parts[0]) : null;
        return category == null ? null : FindInCategory(category.Id, parts[1]);
    }

    public Item FindInCategory(Guid categoryId, string name) =>
        items.FirstOrDefault(i => i.ItemType == ItemType.Report && !i.IsDraft && i.CategoryId == categoryId && Same(i.Name, name));

    /// <summary>A shared item by id or by name (the last path segment, extension dropped).</summary>
    public Item FindShared(ItemType type, string reference)
    {
        reference = (reference ?? string.Empty).Split('/').Last();
        return Guid.TryParse(reference, out Guid id) ? Find(id)
            : items.FirstOrDefault(i => i.ItemType == type && Same(i.Name, Path.GetFileNameWithoutExtension(reference)));
    }

    public byte[] Read(Item item, int version) => File.ReadAllBytes(FilePath(item, version));

    public Item Add(ItemType type, string name, Guid categoryId, string description, string extension, string user, Guid id = default)
    {
        var item = new Item
        {
            Id = id == Guid.Empty ? Guid.NewGuid() : id, Name = name, ItemType = type, CategoryId = categoryId, Description = description,
            Extension = extension, CreatedBy = user, CreatedDate = DateTime.UtcNow, ModifiedBy = user, ModifiedDate = DateTime.UtcNow
        };
        items.Add(item);
        return item;
    }

    /// <summary>Stores content as the item's next version.</summary>
    public void AddVersion(Item item, byte[] content, string user)
    {
        item.Version++;
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath(item, item.Version)));
        File.WriteAllBytes(FilePath(item, item.Version), content);
        item.ModifiedBy = user;
        item.ModifiedDate = DateTime.UtcNow;
    }

    public void Save() => File.WriteAllText(Path.Combine(root, "items.json"), JsonConvert.SerializeObject(items, Formatting.Indented));

    private string FilePath(Item item, int version) => Path.Combine(root, "files", item.Id.ToString(), version + item.Extension);

    private void Seed(string seedPath, Security security)
    {
        File.Copy(Path.Combine(seedPath, "users.json"), Path.Combine(root, "users.json"), true);
        const string admin = "admin";
        foreach (string file in Files(seedPath, "DataSources", "*.rds"))
        {
            XDocument rds = XDocument.Load(file);
            foreach (XElement password in rds.Descendants().Where(e => e.Name.LocalName == "Password"))
                password.Value = security.Encrypt(password.Value);
            AddVersion(Add(ItemType.Datasource, Path.GetFileNameWithoutExtension(file), Guid.Empty, null, ".rds", admin, SeedId(seedPath, file)),
                Encoding.UTF8.GetBytes(rds.Declaration + Environment.NewLine + rds), admin);
        }
        foreach (string file in Files(seedPath, "DataSets", "*.rsd"))
            AddVersion(Add(ItemType.Dataset, Path.GetFileNameWithoutExtension(file), Guid.Empty, null, ".rsd", admin, SeedId(seedPath, file)), File.ReadAllBytes(file), admin);
        foreach (string folder in new[] { "Categories", "Drafts" })
        {
            string path = Path.Combine(seedPath, folder);
            foreach (string categoryPath in Directory.Exists(path) ? Directory.GetDirectories(path) : [])
            {
                Item category = FindCategory(Path.GetFileName(categoryPath))
                    ?? Add(ItemType.Category, Path.GetFileName(categoryPath), Guid.Empty, null, null, admin, SeedId(seedPath, categoryPath));
                foreach (string file in Directory.GetFiles(categoryPath, "*.rdl"))
                {
                    Item report = Add(ItemType.Report, Path.GetFileNameWithoutExtension(file), category.Id, null, ".rdl", admin, SeedId(seedPath, file));
                    report.IsDraft = folder == "Drafts";
                    AddVersion(report, File.ReadAllBytes(file), admin);
                }
            }
        }
    }

    private static IEnumerable<string> Files(string seedPath, string folder, string pattern)
    {
        string path = Path.Combine(seedPath, folder);
        return Directory.Exists(path) ? Directory.GetFiles(path, pattern) : [];
    }

    /// <summary>Seed items keep the same id in every new store.</summary>
    private static Guid SeedId(string seedPath, string path) =>
        new(MD5.HashData(Encoding.UTF8.GetBytes(Path.GetRelativePath(seedPath, path).Replace('\\', '/'))));

    private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
