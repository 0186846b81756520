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
            private IniLineReader errorLine;

            private string reason = "";

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int LineNumber()
            {
                // Line and column are reported as 0 when the exception was not tied to a reader.
                if (errorLine != null)
                {
                    return qmNosWRWP0d6UyNf5J1(errorLine);
                }

                return 0;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int ColumnNumber()
            {
                if (errorLine != null)
                {
                    return errorLine.pc8BYDhNIP();
                }

                return 0;
            }

            public override string Message
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Without a reader, the message is returned without position details.
                    if (errorLine == null)
                    {
                        return (string)pPNhltR9uioSjCA0ujP(this);
                    }

                    // The formatted message is built from three values in this order: the base
                    // message, the column number, then the line number.
                    return (string)oRQ7Q4RtS5UsDYhJGRI(OA8dybRTheFx9CDHHKN(), IJTOvURw7YapKIMB2T3(2736), new object[3]
                    {
                        pPNhltR9uioSjCA0ujP(this),
                        ColumnNumber(),
                        LineNumber()
                    });
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniParseException()
            {
                // The reason field starts as an empty string and is replaced here with a text
                // looked up from the string table.
                reason = Resources2.StringTable.qSF0uBhgQ(2802);
            }
        }

        internal sealed partial class ConfigParser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser(TextReader textReader, ParseState state)
            {
                sections = new ConfigData();
                comments = new ArrayList();
                // The parsing constructors fill sections and file-level comments in one pass; the
                // parameterless constructor leaves both collections empty for building data in
                // code.
                ParseLine(ReadNextLine(textReader, state));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser(IniLineReader reader)
            {
                sections = new ConfigData();
                comments = new ArrayList();
                ParseLine(reader);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigParser()
            {
                sections = new ConfigData();
                comments = new ArrayList();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigData Sections()
            {
                return sections;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void WriteTo(TextWriter textWriter)
            {
                IniWriter writer = new IniWriter(textWriter);
                // File-level comments are written first, so comments read before any section
                // header come back before the first section on save.
                IEnumerator enumerator = (IEnumerator)GetListEnumerator(comments);
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string comment = (string)enumerator.Current;
                        WriteLine(writer, comment);
                    }
                }
                finally
                {
                    // The enumerator is disposed only if it implements IDisposable, which keeps
                    // the finally block correct whatever kind of enumerator the list returns.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        DisposeObject(disposable);
                    }
                }

                // Sections are written in their stored order; a section replaced by a repeated
                // header is written in the position where it was re-added.
                for (int sectionIndex = 0; sectionIndex < sections.Count; sectionIndex++)
                {
                    ConfigNode section = (ConfigNode)GetSectionAt(sections, sectionIndex);
                    // Each section header is written before its entries, with the section name and
                    // the stored value of the section.
                    WriteEntry(writer, GetSectionName(section), GetSectionEntries(section));
                    for (int entryIndex = 0; entryIndex < GetSectionSize(section); entryIndex++)
                    {
                        IniEntry entry = (IniEntry)GetEntryAt(section, entryIndex);
                        // Only Entry and Comment items are written; items of any other kind are
                        // skipped on output.
                        switch (GetEntryKind(entry))
                        {
                            case LineKind.Entry:
                                // An entry is written from three parts, its name and two stored
                                // strings, so the text kept at parse time can be written back with
                                // it.
                                WriteTriple(writer, GetEntryName(entry), entry.Do9B9SMV5a(), entry.wIABfapvD7());
                                break;
                            case LineKind.Comment:
                                writer.WriteComment((string)GetEntryValue(entry));
                                break;
                        }
                    }
                }

                // The IniWriter is closed after all sections are written; Save closes the
                // underlying stream again afterwards.
                CloseWriter(writer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Save(string path)
            {
                // StreamWriter creates the file or overwrites an existing one. If WriteTo throws,
                // the writer is not closed, because no try/finally guards it.
                StreamWriter writer = new StreamWriter(path);
                WriteTo(writer);
                CloseStream(writer);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ParseLine(IniLineReader reader)
            {
                // The skip flag is cleared before the loop starts; the loop then reads lines until
                // the reader reports no more.
                SetSkipFlag(reader, false);
                bool inSection = false;
                ConfigNode section = null;
                while (HasMoreLines(reader))
                {
                    switch (GetLineKind(reader))
                    {
                        case LineKind.Section:
                            inSection = true;
                            // A repeated section name removes the earlier section before the new
                            // one is added, so the later section wins and its entries are not
                            // merged with the earlier ones.
                            if (FindSection(sections, GetLineName(reader)) != null)
                            {
                                sections.RemoveSection((string)GetLineName(reader));
                            }
                            // The section is created from both the header name and the full line
                            // text, so the header line's text travels with the section.
                            section = new ConfigNode((string)GetLineName(reader), (string)GetLineText(reader));
                            sections.AddSection(section);
                            break;
                        case LineKind.Entry:
                            // A key line before any section header has no section to go to, so it
                            // is a parse error at that line.
                            if (!inSection)
                            {
                                throw new IniParseException(reader, (string)GetLineName(reader));
                            }
                            AddEntry(section, GetLineName(reader), GetLineValue(reader), reader.QyHBMG1Y3L());
                            break;
                        case LineKind.Comment:
                            // Comment lines before the first section header go to the file-level
                            // comment list; once any section has been seen, comments attach to the
                            // current section instead.
                            if (inSection)
                            {
                                SetSectionValue(section, GetLineText(reader));
                            }
                            else
                            {
                                comments.Add(GetLineText(reader));
                            }
                            break;
                    }
                }

                // AdvanceLine runs once, after the loop ends, not once per line.
                AdvanceLine(reader);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private IniLineReader ReadNextLine(TextReader textReader, ParseState state)
            {
                IniLineReader reader = new IniLineReader(textReader);
                // Any state other than ColonDelimited or Relaxed leaves the reader with its
                // default settings.
                switch (state)
                {
                    // Both non-default modes clear the read flag before applying their own
                    // setting.
                    case ParseState.ColonDelimited:
                        SetReadFlag(reader, false);
                        // In colon mode the colon is passed as the only key/value separator
                        // character.
                        reader.ec5IREtBRw(new char[] { ':' });
                        break;
                    case ParseState.Relaxed:
                        SetReadFlag(reader, false);
                        reader.N3A3Bw1awB(true);
                        break;
                }

                return reader;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetListEnumerator(object list)
            {
                return ((ArrayList)list).GetEnumerator();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteLine(object writer, object text)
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
                return ((ConfigData)data)[index];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionName(object section)
            {
                return ((ConfigNode)section).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionEntries(object section)
            {
                return ((ConfigNode)section).GetValue();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteEntry(object writer, object name, object value)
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
                return ((IniEntry)entry).vpUB4o2ra9();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryName(object entry)
            {
                return ((IniEntry)entry).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void WriteTriple(object writer, object first, object second, object third)
            {
                ((IniWriter)writer).WriteKey((string)first, (string)second, (string)third);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetEntryValue(object entry)
            {
                return ((IniEntry)entry).wIABfapvD7();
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
            internal static void SetSkipFlag(object reader, bool value)
            {
                ((IniLineReader)reader).Y9I30VPWLS(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static LineKind GetLineKind(object reader)
            {
                return ((IniLineReader)reader).KvGBkOChoT();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineText(object reader)
            {
                return ((IniLineReader)reader).QyHBMG1Y3L();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetSectionValue(object section, object value)
            {
                ((ConfigNode)section).AddUnique((string)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineName(object reader)
            {
                return ((IniLineReader)reader).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FindSection(object data, object name)
            {
                return ((ConfigData)data)[(string)name];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetLineValue(object reader)
            {
                return ((IniLineReader)reader).l4DBQmgHRy();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object section, object name, object value, object text)
            {
                ((ConfigNode)section).AddOrUpdate((string)name, (string)value, (string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool HasMoreLines(object reader)
            {
                return ((IniLineReader)reader).PwEvBLA9Gw();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AdvanceLine(object reader)
            {
                ((IniLineReader)reader).wvgvZw0avL();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetReadFlag(object reader, bool value)
            {
                ((IniLineReader)reader).kBP3dw9irQ(value);
            }
        }
    }
}
