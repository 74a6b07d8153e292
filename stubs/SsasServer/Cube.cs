// Part of the SSAS stand-in (see Program.cs): the server's own data, read from a JSON file. A catalog holds cubes;
// a cube has attribute hierarchies (one level each, named like the hierarchy, members taken from a field of the
// facts), measures (Sum or Count over the facts) and its fact rows.
using System.Text.Json;

namespace SsasServer;

public class ServerData
{
    public List<User> Users { get; set; } = new();

    public List<Catalog> Catalogs { get; set; } = new();

    public static ServerData Load(string path)
    {
        return JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }

    public Catalog FindCatalog(string name)
    {
        return string.IsNullOrEmpty(name) ? Catalogs.FirstOrDefault() : Catalogs.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}

public class User
{
    public string UserName { get; set; }

    public string Password { get; set; }
}

public class Catalog
{
    public string Name { get; set; }

    public string Description { get; set; }

    public List<Cube> Cubes { get; set; } = new();
}

public class Cube
{
    public string Name { get; set; }

    public List<Hierarchy> Hierarchies { get; set; } = new();

    public List<Measure> Measures { get; set; } = new();

    public List<Dictionary<string, JsonElement>> Facts { get; set; } = new();

    public Hierarchy FindHierarchy(string dimension, string name)
    {
        return Hierarchies.FirstOrDefault(h => Same(h.Dimension, dimension) && Same(h.Name, name));
    }

    public Measure FindMeasure(string name)
    {
        return Measures.FirstOrDefault(m => Same(m.Name, name));
    }

    /// <summary>The members of a hierarchy's level: the distinct values of its field, in order.</summary>
    public List<Member> MembersOf(Hierarchy hierarchy)
    {
        return Facts.Select(f => Text(f, hierarchy.Field)).Where(v => v != null).Distinct().OrderBy(v => v, StringComparer.Ordinal)
            .Select(v => new Member(hierarchy, v)).ToList();
    }

    /// <summary>A member by its name ([Hierarchy].[Name]) or key ([Hierarchy].&amp;[Key]); null when the level has none.</summary>
    public Member FindMember(Hierarchy hierarchy, string nameOrKey)
    {
        return MembersOf(hierarchy).FirstOrDefault(m => Same(m.Key, nameOrKey));
    }

    /// <summary>The value of a measure over the facts that lie in all the given members; null when none does.</summary>
    public object Value(Measure measure, IEnumerable<Member> members)
    {
        var facts = Facts.Where(f => members.All(m => Text(f, m.Hierarchy.Field) == m.Key)).ToList();
        if (facts.Count == 0)
            return null;
        if (Same(measure.Aggregate, "Count"))
            return facts.Count;
        return facts.Sum(f => f.TryGetValue(measure.Field, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetDouble() : 0d);
    }

    private static string Text(Dictionary<string, JsonElement> fact, string field)
    {
        if (!fact.TryGetValue(field, out JsonElement value) || value.ValueKind == JsonValueKind.Null)
            return null;
        return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
    }

    internal static bool Same(string a, string b)
    {
        return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}

public class Hierarchy
{
    public string Dimension { get; set; }

    public string Name { get; set; }

    /// <summary>Field of the facts that holds the members.</summary>
    public string Field { get; set; }

    public string UniqueName => "[" + Dimension + "].[" + Name + "]";

    public string LevelUniqueName => UniqueName + ".[" + Name + "]";
}

public class Measure
{
    public string Name { get; set; }

    /// <summary>Sum (of Field) or Count (of the facts).</summary>
    public string Aggregate { get; set; }

    public string Field { get; set; }

    public string UniqueName => "[Measures].[" + Name + "]";

    public string XsdType => Cube.Same(Aggregate, "Count") ? "xsd:int" : "xsd:double";
}

public record Member(Hierarchy Hierarchy, string Key)
{
    public string Caption => Key;

    public string UniqueName => Hierarchy.UniqueName + ".&[" + Key + "]";
}
