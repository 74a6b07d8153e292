// Part of the SSAS stand-in (see Program.cs): the MDX it executes, flattened to a rowset as a tabular Execute
// answers. Grammar:
//   SELECT [NON EMPTY] set ON COLUMNS [, [NON EMPTY] set ON ROWS] FROM [Cube] [WHERE member | (member, ...)]
//   set    := { item, ... } | item
//   item   := [Measures].[Name] | [Dimension].[Hierarchy].[Level].MEMBERS | [Dimension].[Hierarchy].MEMBERS
//           | [Dimension].[Hierarchy].&[Key] | [Dimension].[Hierarchy].[Name]
// The columns hold measures, the rows the members of one hierarchy; the slicer picks one member per hierarchy.
using System.Text;

namespace SsasServer;

public class MdxException : Exception
{
    public MdxException(string message)
        : base(message)
    {
    }
}

/// <summary>A flattened result: column names with their xsd types, and rows of values (null for an empty cell).</summary>
public class Rowset
{
    public List<(string Name, string XsdType)> Columns { get; } = new();

    public List<object[]> Rows { get; } = new();
}

public class MdxQuery
{
    private readonly List<Token> tokens;
    private int position;

    private MdxQuery(string text)
    {
        tokens = Tokenize(text);
    }

    /// <summary>Parses the statement and runs it over the catalog's cube.</summary>
    public static Rowset Execute(string text, Catalog catalog)
    {
        return new MdxQuery(text).Run(catalog);
    }

    private Rowset Run(Catalog catalog)
    {
        Keyword("SELECT");
        var axes = new List<(bool NonEmpty, List<Path> Set, string Name)>();
        do
        {
            bool nonEmpty = TryKeyword("NON");
            if (nonEmpty)
                Keyword("EMPTY");
            List<Path> set = Set();
            Keyword("ON");
            Token axis = Next();
            // Only COLUMNS, ROWS, 0 and 1 name an axis in this stub; forms such as AXIS(0) or
            // PAGES, which SSAS accepts, fail here with a syntax error.
            string name = axis.Text.ToUpperInvariant() switch { "COLUMNS" or "0" => "COLUMNS", "ROWS" or "1" => "ROWS", _ => throw Syntax(axis) };
            axes.Add((nonEmpty, set, name));
        }
        while (TrySymbol(","));

        Keyword("FROM");
        Token cubeName = Next();
        Cube cube = catalog.Cubes.FirstOrDefault(c => Cube.Same(c.Name, cubeName.Name))
            ?? throw new MdxException(Where(cubeName) + " The cube either does not exist or has not been processed: " + cubeName.Text + ".");

        var slicer = new List<Member>();
        if (TryKeyword("WHERE"))
        {
            // The slicer takes only single members of a dimension hierarchy here: a measure such
            // as [Measures].[X] in WHERE has two parts and is reported as not found, while SSAS
            // accepts measures and sets in the WHERE clause.
            List<Path> tuple = TrySymbol("(") ? List(")") : new List<Path> { Item() };
            foreach (Path path in tuple)
                slicer.Add(ResolveMember(cube, path));
        }

        if (position < tokens.Count)
            throw Syntax(tokens[position]);

        var columns = axes.FirstOrDefault(a => a.Name == "COLUMNS");
        var rows = axes.FirstOrDefault(a => a.Name == "ROWS");
        if (columns.Set == null || axes.Count(a => a.Name == "COLUMNS") > 1 || axes.Count(a => a.Name == "ROWS") > 1)
            throw new MdxException("Query: the query needs one COLUMNS axis and at most one ROWS axis.");

        // Every item on COLUMNS must be a measure in this stub, whereas SSAS accepts a set of any
        // hierarchy's members on that axis.
        List<Measure> measures = columns.Set.Select(p => ResolveMeasure(cube, p)).ToList();
        var rowMembers = rows.Set == null ? new List<Member> { null } : rows.Set.SelectMany(p => ResolveSet(cube, p)).ToList();
        Hierarchy rowHierarchy = rowMembers.FirstOrDefault()?.Hierarchy;
        if (rowMembers.Any(m => m != null && m.Hierarchy != rowHierarchy))
            throw new MdxException("Query: the rows axis holds members of more than one hierarchy.");

        var result = new Rowset();
        if (rowHierarchy != null)
            result.Columns.Add((rowHierarchy.LevelUniqueName + ".[MEMBER_CAPTION]", "xsd:string"));
        result.Columns.AddRange(measures.Select(m => (m.UniqueName, m.XsdType)));
        foreach (Member member in rowMembers)
        {
            var coordinates = member == null ? slicer : slicer.Where(s => s.Hierarchy != member.Hierarchy).Append(member).ToList();
            object[] values = measures.Select(m => cube.Value(m, coordinates)).ToArray();
            // NON EMPTY on either axis drops a row whose cells are all empty, and no column is
            // ever removed; in SSAS, NON EMPTY on COLUMNS removes empty columns rather than rows.
            if ((rows.NonEmpty || columns.NonEmpty) && values.All(v => v == null))
                continue;
            result.Rows.Add(member == null ? values : values.Prepend(member.Caption).ToArray());
        }

        return result;
    }

    private List<Path> Set()
    {
        return TrySymbol("{") ? List("}") : new List<Path> { Item() };
    }

    private List<Path> List(string close)
    {
        var items = new List<Path> { Item() };
        while (TrySymbol(","))
            items.Add(Item());
        Symbol(close);
        return items;
    }

    /// <summary>A dotted path of bracketed names, with an optional &amp;[Key] and a closing MEMBERS.</summary>
    private Path Item()
    {
        var path = new Path { Start = Peek() };
        do
        {
            bool key = TrySymbol("&");
            Token part = Next();
            if (!key && part.Kind == TokenKind.Word && part.Text.Equals("MEMBERS", StringComparison.OrdinalIgnoreCase))
            {
                path.Members = true;
                break;
            }

            if (part.Kind != TokenKind.Name)
                throw Syntax(part);
            path.Parts.Add(part.Name);
            path.Key = key;
        }
        while (TrySymbol("."));
        return path;
    }

    private static Measure ResolveMeasure(Cube cube, Path path)
    {
        if (path.Members || path.Key || path.Parts.Count != 2 || !Cube.Same(path.Parts[0], "Measures"))
            throw new MdxException(Where(path.Start) + " The COLUMNS axis takes measures: " + path + " is not one.");
        return cube.FindMeasure(path.Parts[1]) ?? throw NotFound(path);
    }

    private static IEnumerable<Member> ResolveSet(Cube cube, Path path)
    {
        if (!path.Members)
            return new[] { ResolveMember(cube, path) };
        Hierarchy hierarchy = path.Parts.Count >= 2 && path.Parts.Count <= 3 ? cube.FindHierarchy(path.Parts[0], path.Parts[1]) : null;
        if (hierarchy == null || (path.Parts.Count == 3 && !Cube.Same(path.Parts[2], hierarchy.Name)))
            throw NotFound(path);
        return cube.MembersOf(hierarchy);
    }

    private static Member ResolveMember(Cube cube, Path path)
    {
        Hierarchy hierarchy = !path.Members && path.Parts.Count == 3 ? cube.FindHierarchy(path.Parts[0], path.Parts[1]) : null;
        return (hierarchy == null ? null : cube.FindMember(hierarchy, path.Parts[2])) ?? throw NotFound(path);
    }

    private static MdxException NotFound(Path path)
    {
        return new MdxException(Where(path.Start) + " The member or level " + path + " was not found in the cube.");
    }

    private MdxException Syntax(Token token)
    {
        return new MdxException(Where(token) + " Parser: The syntax for '" + token.Text + "' is incorrect.");
    }

    private static string Where(Token token)
    {
        return "Query (" + token.Line + ", " + token.Column + ")";
    }

    private Token Peek()
    {
        return position < tokens.Count ? tokens[position] : new Token(TokenKind.End, "end of query", null, 0, 0);
    }

    private Token Next()
    {
        Token token = Peek();
        if (token.Kind == TokenKind.End)
            throw new MdxException("Query: Parser: The end of the query was reached unexpectedly.");
        position++;
        return token;
    }

    private bool TryKeyword(string word)
    {
        if (Peek().Kind == TokenKind.Word && Peek().Text.Equals(word, StringComparison.OrdinalIgnoreCase))
        {
            position++;
            return true;
        }

        return false;
    }

    private void Keyword(string word)
    {
        if (!TryKeyword(word))
            throw Syntax(Next());
    }

    private bool TrySymbol(string symbol)
    {
        if (Peek().Kind == TokenKind.Symbol && Peek().Text == symbol)
        {
            position++;
            return true;
        }

        return false;
    }

    private void Symbol(string symbol)
    {
        if (!TrySymbol(symbol))
            throw Syntax(Next());
    }

    private static List<Token> Tokenize(string text)
    {
        var tokens = new List<Token>();
        int line = 1, lineStart = 0;
        for (int i = 0; i < text.Length;)
        {
            char c = text[i];
            int column = i - lineStart + 1;
            if (c == '\n')
            {
                line++;
                lineStart = ++i;
            }
            else if (char.IsWhiteSpace(c))
            {
                i++;
            }
            else if (c == '[')
            {
                var name = new StringBuilder();
                int j = i + 1;
                for (; j < text.Length; j++)
                {
                    if (text[j] == ']' && j + 1 < text.Length && text[j + 1] == ']')
                        name.Append(text[++j]);
                    else if (text[j] == ']')
                        break;
                    else
                        name.Append(text[j]);
                }

                if (j >= text.Length)
                    throw new MdxException("Query (" + line + ", " + column + ") Parser: The end of the query was reached inside a bracketed name.");
                tokens.Add(new Token(TokenKind.Name, text.Substring(i, j + 1 - i), name.ToString(), line, column));
                i = j + 1;
            }
            else if (char.IsLetterOrDigit(c) || c == '_')
            {
                int j = i;
                while (j < text.Length && (char.IsLetterOrDigit(text[j]) || text[j] == '_'))
                    j++;
                string word = text.Substring(i, j - i);
                tokens.Add(new Token(TokenKind.Word, word, word, line, column));
                i = j;
            }
            else if ("{}(),.&".IndexOf(c) >= 0)
            {
                tokens.Add(new Token(TokenKind.Symbol, c.ToString(), null, line, column));
                i++;
            }
            else
            {
                // Any character outside brackets, letters, digits, underscore, whitespace and
                // {}(),.& ends the query here, so string literals, arithmetic operators and MDX
                // comments, which SSAS parses, fail with a syntax error.
                throw new MdxException("Query (" + line + ", " + column + ") Parser: The syntax for '" + c + "' is incorrect.");
            }
        }

        return tokens;
    }

    private enum TokenKind
    {
        Name,
        Word,
        Symbol,
        End,
    }

    private record Token(TokenKind Kind, string Text, string Name, int Line, int Column);

    private class Path
    {
        public Token Start { get; set; }

        public List<string> Parts { get; } = new();

        public bool Key { get; set; }

        public bool Members { get; set; }

        public override string ToString()
        {
            return string.Join(".", Parts.Select((p, i) => (Key && i == Parts.Count - 1 ? "&[" : "[") + p + "]")) + (Members ? ".MEMBERS" : string.Empty);
        }
    }
}
