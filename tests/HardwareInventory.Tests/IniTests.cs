using System;
using System.Collections;
using System.IO;
using System.Linq;
using HardwareInventory;
using Xunit;

public class IniTests
{
    /// <summary>
    /// Covers a comment before any section, a comment after a header, a trailing comment, a
    /// comment-only line inside a section and a blank line.
    /// </summary>
    private const string Document = "; file comment\n[first] ; header note\nname = value ; trailing\n; inside\ncount=3\n\n[second]\nkey = other\n";

    private static string[] SectionNames(Bindings.ConfigParser parser)
    {
        // Sections() enumerates DictionaryEntry items with ConfigNode values, in file order.
        return parser.Sections().Cast<DictionaryEntry>().Select(entry => ((Bindings.ConfigNode)entry.Value).Name).ToArray();
    }

    /// <summary>
    /// What the writer puts between the parts comes from the string table, so only the order of
    /// the parts is read.
    /// </summary>
    private static void AssertInOrder(string text, params string[] parts)
    {
        int position = 0;
        foreach (string part in parts)
        {
            int found = text.IndexOf(part, position, StringComparison.Ordinal);
            Assert.True(found >= 0, "'" + part + "' missing after position " + position + " in " + text);
            position = found + part.Length;
        }
    }

    [Fact]
    public void ReadsSectionsKeysAndComments()
    {
        Bindings.ConfigParser parser = new Bindings.ConfigParser(new StringReader(Document));

        Assert.Equal(new[] { "first", "second" }, SectionNames(parser));
        Bindings.ConfigNode first = parser.Sections()[0];
        // The comment after a section header becomes the node's value.
        Assert.Equal("header note", first.GetValue());
        // The comment-only line is entry 1 but not a name, so names and entry indexes differ.
        Assert.Equal(new[] { "name", "count" }, first.GetNames());
        Assert.Equal("value", first.ResolveValue("name"));
        Assert.Equal("trailing", first.GetEntry(0).GetComment());
        Assert.Equal(Bindings.LineKind.Comment, first.GetEntry(1).GetKind());
        Assert.Equal("inside", first.GetEntry(1).GetComment());
        Assert.Equal("3", first.ResolveValue("count"));
        Assert.Equal("other", parser.Sections()["second"].ResolveValue("key"));
    }

    [Fact]
    public void ParseModesChangeWhatALineMayBe()
    {
        Bindings.ConfigParser colon = new Bindings.ConfigParser(new StringReader("[s]\nkey: value\nnot a key\n"), Bindings.ParseState.ColonDelimited);
        // In colon mode a line without a colon neither throws nor becomes a key.
        Assert.Equal(new[] { "key" }, colon.Sections()["s"].GetNames());
        Assert.Equal("value", colon.Sections()["s"].ResolveValue("key"));

        Bindings.ConfigParser relaxed = new Bindings.ConfigParser(new StringReader("[s]\nflag\n"), Bindings.ParseState.Relaxed);
        // In relaxed mode a bare word becomes a key with no value.
        Assert.Equal(new[] { "flag" }, relaxed.Sections()["s"].GetNames());

        Bindings.IniParseException error = Assert.Throws<Bindings.IniParseException>(() => new Bindings.ConfigParser(new StringReader("[s]\nkey = 1\nbare word\n")));
        // Lines are 1-based; column 9 falls on the last character of the 9-character "bare word".
        Assert.Equal(3, error.LineNumber());
        Assert.Equal(9, error.ColumnNumber());

        error = Assert.Throws<Bindings.IniParseException>(() => new Bindings.ConfigParser(new StringReader("; top\nkey = 1\n[s]\n")));
        // A key before any section is an error even when only comments come before it.
        Assert.Equal(2, error.LineNumber());
    }

    [Fact]
    public void RepeatedSectionReplacesTheEarlierOne()
    {
        Bindings.ConfigParser parser = new Bindings.ConfigParser(new StringReader("[a]\nx=1\n[b]\n[a]\ny=2\n"));

        // A repeated header drops the earlier section with its keys and places the new one at the
        // end.
        Assert.Equal(new[] { "b", "a" }, SectionNames(parser));
        Assert.Equal(new[] { "y" }, parser.Sections()["a"].GetNames());
    }

    [Fact]
    public void EditedSectionsAndEntriesKeepTheirRules()
    {
        Bindings.ConfigNode node = new Bindings.ConfigNode("s", "header note");
        node.AddOrUpdate("a", "1", "first");
        node.AddOrUpdate("b", "2", "kept");
        node.AddUnique("note");
        node.AddOrUpdate("a", "3", "second");
        node.SetValue("b", "4");
        // Removing an absent name does nothing.
        node.Remove("missing");

        Assert.Equal(new[] { "a", "b" }, node.GetNames());
        // AddUnique adds a comment-only entry, so 3 entries hold only 2 names.
        Assert.Equal(3, node.EntryCount());
        Assert.Equal("3", node.ResolveValue("a"));
        // Updating an existing key keeps its position but replaces its comment.
        Assert.Equal("second", node.GetEntry(0).GetComment());
        Assert.Equal("4", node.ResolveValue("b"));
        // SetValue drops the entry's comment.
        Assert.Null(node.GetEntry(1).GetComment());
        Assert.Equal("note", node.GetEntry(2).GetComment());
        node.Remove("a");
        Assert.Equal(new[] { "b" }, node.GetNames());
        Assert.Null(node.ResolveValue("a"));

        Bindings.ConfigData data = new Bindings.ConfigData();
        data.AddSection(node);
        // Unlike the parser, ConfigData refuses a duplicate section name.
        Assert.Throws<ArgumentException>(() => data.AddSection(node));
        Assert.Same(node, data["s"]);
        Assert.Same(node, data[0]);
        data.RemoveSection("s");
        Assert.Empty(data);
    }

    [Fact]
    public void WriteToAndSaveWriteSectionsKeysAndCommentsInOrder()
    {
        Bindings.ConfigParser parser = new Bindings.ConfigParser(new StringReader("; top\n[first] ; one\nname = value ; trailing\n; inside\n[second]\nkey = other\n"));
        parser.Sections()["first"].AddOrUpdate("added", "new", "fresh");
        parser.Sections()["second"].SetValue("key", "edited");
        StringWriter output = new StringWriter();
        parser.WriteTo(output);
        // Separators come from the writer, so only the order of the parts is checked, including
        // the comment ahead of the first section.
        AssertInOrder(output.ToString(), ";", "top", "first", ";", "one", "name", "=", "value", ";", "trailing", ";", "inside",
            "added", "=", "new", ";", "fresh", "second", "key", "=", "edited");

        string path = Path.GetTempFileName();
        parser.Save(path);
        // Save must write exactly what WriteTo writes.
        Assert.Equal(output.ToString(), File.ReadAllText(path));
        File.Delete(path);
    }

    [Fact]
    public void WriterIndentsAndRefusesWhatIsOutOfPlace()
    {
        StringWriter output = new StringWriter();
        Bindings.IniWriter writer = new Bindings.IniWriter(output);
        // A key before any section and a negative indent are both refused.
        Assert.Throws<InvalidOperationException>(() => writer.WriteKey("key", "value"));
        Assert.Throws<ArgumentException>(() => writer.IndentLevel = -1);

        writer.IndentLevel = 2;
        writer.WriteComment("note");
        // One space per indent level: level 2 gives two spaces.
        Assert.StartsWith("  ;", output.ToString());

        writer.Close();
        // Nothing may be written after Close.
        Assert.Throws<InvalidOperationException>(() => writer.WriteSection("late"));
    }

    [Fact]
    public void EntryTableKeepsInsertionOrder()
    {
        Bindings.EntryTable table = new Bindings.EntryTable();
        table.Add("a", 1);
        table.Add("c", 3);
        table.Insert(1, "b", 2);
        // An unknown key set through the indexer is appended at the end.
        table["d"] = 4;
        table["a"] = 10;
        // An int index addresses by position: after the Insert, index 1 is "b", not a key named 1.
        table[1] = 20;
        table.Remove("c");
        Assert.Throws<ArgumentException>(() => table.Add("a", 0));

        Assert.Equal(new object[] { "a", "b", "d" }, table.Keys.Cast<object>());
        Assert.Equal(new object[] { 10, 20, 4 }, table.Values.Cast<object>());
        Assert.Equal(new object[] { "a", "b", "d" }, table.Cast<DictionaryEntry>().Select(entry => entry.Key));
        Assert.Equal(20, table["b"]);
    }

    [Fact]
    public void SaveToFileWritesTheMachineIdKey()
    {
        string path = Path.GetTempFileName();
        Bindings.SaveToFile(path);

        AssertInOrder(File.ReadAllText(path), "Key", Bindings.ColorConverter.GetMachineId());
        File.Delete(path);
    }
}
