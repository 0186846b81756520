/*
 * Reads INI-style text into an in-memory set of sections, each holding keyed entries and comment
 * lines, and writes that set back out in stored order. A ConfigParser constructor either takes a
 * TextReader plus a parse mode, which CreateReader turns into a configured line reader, or takes a
 * ready line reader; ParseLines then walks the lines one at a time. The parameterless constructor
 * starts empty. Comments before any section header go to a file-level list, and later ones attach
 * to the current section. WriteTo emits those file-level comments first, then each section with
 * its entries and comments, while a key found outside any section raises IniParseException, which
 * keeps the reader to report line and column.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.IO;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        [Serializable]
        internal sealed partial class IniParseException : SystemException
        {
            /// <summary>
            /// The line reader positioned at the failing line; when it is null, LineNumber and
            /// ColumnNumber report 0 and Message falls back to the bare reason.
            /// </summary>
            private IniLineReader errorLine;

            /// <summary>
            /// Starts empty; the parameterless constructor replaces it with a string from the
            /// resource table, and Message reads it back through GetReason.
            /// </summary>
            private string reason = "";

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int LineNumber()
            {
                // An exception raised without a reader has no position, so 0 is returned instead
                // of dereferencing null.
                if (errorLine != null)
                {
                    return GetLineNumber(errorLine);
                }

                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int ColumnNumber()
            {
                if (errorLine != null)
                {
                    return errorLine.GetColumn();
                }

                return 0;
            }

            public override string Message
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // With no reader there is no position to add, so only the reason text is
                    // returned.
                    if (errorLine == null)
                    {
                        return (string)GetReason(this);
                    }

                    // The reason, column and line are passed to a culture-specific template in
                    // that order, so the template's placeholders must expect reason first, column
                    // second and line third.
                    return (string)FormatText(GetCurrentCulture(), LookupString(2736), new object[3]
                    {
                        GetReason(this),
                        ColumnNumber(),
                        LineNumber()
                    });
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniParseException()
            {
                reason = Resources2.StringTable.qSF0uBhgQ(2802);
            }
        }

        internal sealed partial class ConfigParser
        {
            /// <summary>
            /// Parsing runs inside the constructor, so malformed input surfaces as an
            /// IniParseException from the new expression itself; both collections must exist before
            /// ParseLines fills them.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser(TextReader textReader, ParseState state)
            {
                sections = new ConfigData();
                comments = new ArrayList();
                ParseLines(CreateReader(textReader, state));
            }

            /// <summary>
            /// The caller's reader is used as configured, except that ParseLines always turns
            /// comment skipping off.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser(IniLineReader reader)
            {
                sections = new ConfigData();
                comments = new ArrayList();
                ParseLines(reader);
            }

            /// <summary>
            /// Starts with empty collections and parses nothing.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser()
            {
                sections = new ConfigData();
                comments = new ArrayList();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigData Sections()
            {
                // Returns the field itself, so sections changed through it are what a later
                // WriteTo or Save writes.
                return sections;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteTo(TextWriter textWriter)
            {
                IniWriter writer = new IniWriter(textWriter);
                // File-level comments are written before any section so they stay at the top of
                // the output.
                IEnumerator enumerator = (IEnumerator)GetListEnumerator(comments);
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string comment = (string)enumerator.Current;
                        WriteComment(writer, comment);
                    }
                }
                finally
                {
                    // The enumerator is disposed in a finally block if it implements IDisposable,
                    // matching what a foreach loop would do.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        DisposeObject(disposable);
                    }
                }

                // Sections and their entries are walked by index in the order they are stored.
                for (int sectionIndex = 0; sectionIndex < sections.Count; sectionIndex++)
                {
                    ConfigNode section = (ConfigNode)GetSectionAt(sections, sectionIndex);
                    WriteSection(writer, GetSectionName(section), GetSectionValue(section));
                    for (int entryIndex = 0; entryIndex < GetSectionSize(section); entryIndex++)
                    {
                        IniEntry entry = (IniEntry)GetEntryAt(section, entryIndex);
                        // Only Entry and Comment kinds produce output; any other kind stored in a
                        // section is skipped.
                        switch (GetEntryKind(entry))
                        {
                            case LineKind.Entry:
                                // An entry is written from three parts, its name, value and
                                // comment, so the comment kept at parse time is written back with
                                // it.
                                WriteKey(writer, GetEntryName(entry), entry.GetValue(), entry.GetComment());
                                break;
                            case LineKind.Comment:
                                // Comment lines are written where they sit among the entries, so
                                // their position relative to keys survives a round trip.
                                writer.WriteComment((string)GetEntryComment(entry));
                                break;
                        }
                    }
                }

                CloseWriter(writer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Save(string path)
            {
                // The StreamWriter constructor creates the file or overwrites an existing one;
                // WriteTo fills it and CloseStream flushes and closes it.
                StreamWriter writer = new StreamWriter(path);
                WriteTo(writer);
                CloseStream(writer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ParseLines(IniLineReader reader)
            {
                // Comments must come back as lines so they can be stored and rewritten; this is
                // set here whatever the reader's prior setting.
                SetSkipComments(reader, false);
                // Once the first header is seen, inSection stays true and section is never null,
                // which the Entry and Comment cases rely on.
                bool inSection = false;
                ConfigNode section = null;
                // Each call advances the reader by one line, and the loop ends when no line is
                // left.
                while (HasMoreLines(reader))
                {
                    switch (GetLineKind(reader))
                    {
                        case LineKind.Section:
                            inSection = true;
                            // A repeated header removes the existing section before the new node
                            // is added, so for "[a] x=1" followed later by "[a] y=2" only the node
                            // from the second header is kept and x is not carried over.
                            if (FindSection(sections, GetLineName(reader)) != null)
                            {
                                sections.RemoveSection((string)GetLineName(reader));
                            }
                            // The section is created from both the header name and the header
                            // line's comment, so that comment travels with the section.
                            section = new ConfigNode((string)GetLineName(reader), (string)GetLineComment(reader));
                            sections.AddSection(section);
                            break;
                        case LineKind.Entry:
                            // A key line before any section header has no section to go to, so it
                            // is a parse error at that line.
                            if (!inSection)
                            {
                                throw new IniParseException(reader, (string)GetLineName(reader));
                            }
                            // A repeated key in the same section goes through AddOrUpdate instead
                            // of making a second entry.
                            AddEntry(section, GetLineName(reader), GetLineValue(reader), reader.GetComment());
                            break;
                        case LineKind.Comment:
                            if (inSection)
                            {
                                // Section comments are added through AddUnique, unlike entries,
                                // which use AddOrUpdate.
                                AddSectionComment(section, GetLineComment(reader));
                            }
                            else
                            {
                                // A comment before any header has no section to attach to, so it
                                // goes to the file-level list that WriteTo emits first.
                                comments.Add(GetLineComment(reader));
                            }
                            break;
                    }
                }

                // The reader is closed once, after the loop ends.
                CloseReader(reader);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private IniLineReader CreateReader(TextReader textReader, ParseState state)
            {
                IniLineReader reader = new IniLineReader(textReader);
                // Any mode other than the two below leaves the reader with its default settings,
                // strict mode included.
                switch (state)
                {
                    // Both non-default modes turn strict mode off before applying their own
                    // setting.
                    case ParseState.ColonDelimited:
                        SetStrict(reader, false);
                        // The delimiter set becomes just ':', so a line such as "host:box1" is
                        // split at the colon.
                        reader.SetDelimiters(new char[] { ':' });
                        break;
                    case ParseState.Relaxed:
                        SetStrict(reader, false);
                        reader.SetRelaxed(true);
                        break;
                }

                return reader;
            }

            /// <summary>
            /// Each helper from here on casts its object arguments to the concrete types and
            /// forwards a single call, so a wrong argument type throws InvalidCastException at the
            /// cast.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetListEnumerator(object list)
            {
                return ((ArrayList)list).GetEnumerator();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteComment(object writer, object text)
            {
                ((IniWriter)writer).WriteComment((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DisposeObject(object target)
            {
                ((IDisposable)target).Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionAt(object data, int index)
            {
                // Positional lookup used by WriteTo's index loop; the index must be below
                // sections.Count.
                return ((ConfigData)data)[index];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionName(object section)
            {
                return ((ConfigNode)section).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionValue(object section)
            {
                return ((ConfigNode)section).GetValue();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteSection(object writer, object name, object value)
            {
                ((IniWriter)writer).WriteSection((string)name, (string)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryAt(object section, int index)
            {
                return ((ConfigNode)section).GetEntry(index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static LineKind GetEntryKind(object entry)
            {
                return ((IniEntry)entry).GetKind();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryName(object entry)
            {
                return ((IniEntry)entry).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteKey(object writer, object name, object value, object comment)
            {
                ((IniWriter)writer).WriteKey((string)name, (string)value, (string)comment);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryComment(object entry)
            {
                return ((IniEntry)entry).GetComment();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetSectionSize(object section)
            {
                return ((ConfigNode)section).EntryCount();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseWriter(object writer)
            {
                ((IniWriter)writer).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseStream(object writer)
            {
                ((TextWriter)writer).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSkipComments(object reader, bool value)
            {
                ((IniLineReader)reader).SetSkipComments(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static LineKind GetLineKind(object reader)
            {
                return ((IniLineReader)reader).GetKind();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineComment(object reader)
            {
                return ((IniLineReader)reader).GetComment();
            }

            /// <summary>
            /// Forwards to AddUnique on the section node.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddSectionComment(object section, object text)
            {
                ((ConfigNode)section).AddUnique((string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineName(object reader)
            {
                return ((IniLineReader)reader).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FindSection(object data, object name)
            {
                // Lookup by name through the string indexer; ParseLines treats a null result as
                // meaning the section does not yet exist.
                return ((ConfigData)data)[(string)name];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineValue(object reader)
            {
                return ((IniLineReader)reader).GetValue();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object section, object name, object value, object text)
            {
                ((ConfigNode)section).AddOrUpdate((string)name, (string)value, (string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool HasMoreLines(object reader)
            {
                // Reading the next line is a side effect of this check, so calling it twice in one
                // loop pass would skip a line.
                return ((IniLineReader)reader).ReadNext();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CloseReader(object reader)
            {
                ((IniLineReader)reader).Close();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetStrict(object reader, bool value)
            {
                ((IniLineReader)reader).SetStrict(value);
            }
        }
    }
}
