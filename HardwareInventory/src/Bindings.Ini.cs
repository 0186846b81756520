using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        /// <summary>
        /// The kind of one INI line. ParseLines and WriteTo call a key/value line Entry, ConfigNode
        /// calls it KeyValue: both name the same value.
        /// </summary>
        internal enum LineKind
        {
            Empty,
            Section,
            KeyValue,
            /// <summary>
            /// Alias of KeyValue: the two compare equal, and ToString may print either name.
            /// </summary>
            Entry = KeyValue,
            Comment
        }

        internal enum ParseState
        {
            Default,
            ColonDelimited,
            Relaxed
        }

        internal enum WriterState
        {
            Start,
            Preamble,
            Section,
            Closed
        }

        /// <summary>
        /// One parsed line. Name and kind are fixed at construction; only the value and the comment
        /// can change.
        /// </summary>
        internal sealed class IniEntry
        {
            private string name;

            private string value;

            private LineKind kind;

            private string comment;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniEntry(string name, string value, LineKind kind, string comment)
            {
                this.name = name;
                this.value = value;
                this.kind = kind;
                this.comment = comment;
            }

            public string Name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return name;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetValue()
            {
                return value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetComment()
            {
                return comment;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LineKind GetKind()
            {
                return kind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(string text)
            {
                value = text;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetComment(string text)
            {
                comment = text;
            }
        }

        /// <summary>
        /// Reads INI text one line at a time, char by char, and tells what each line holds.
        /// </summary>
        internal partial class IniLineReader : IDisposable
        {
            private TextReader reader;

            private LineKind kind;

            private string name;

            private string value;

            private string comment;

            private int lineNumber;

            private int column;

            private bool skipComments;

            /// <summary>
            /// Strict by default: a malformed line throws IniParseException unless SetStrict(false)
            /// is called.
            /// </summary>
            private bool strict = true;

            private bool relaxed;

            /// <summary>
            /// Only '=' splits a name from its value until SetDelimiters replaces the set. The
            /// first delimiter found in the line wins.
            /// </summary>
            private char[] delimiters = new char[] { '=' };

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniLineReader(TextReader reader)
            {
                this.reader = reader;
            }

            public string Name
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return name;
                }
            }

            public int LineNumber
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return lineNumber;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public LineKind GetKind()
            {
                return kind;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetValue()
            {
                return value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string GetComment()
            {
                return comment;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetColumn()
            {
                return column;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetSkipComments(bool skip)
            {
                skipComments = skip;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetStrict(bool strict)
            {
                this.strict = strict;
            }

            /// <summary>
            /// A null array makes the next key line throw ArgumentNullException from IndexOfAny.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetDelimiters(char[] delimiters)
            {
                this.delimiters = delimiters;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetRelaxed(bool relaxed)
            {
                this.relaxed = relaxed;
            }

            /// <summary>
            /// Reads the next line that is not skipped; false at the end of the text.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool ReadNext()
            {
                StringBuilder line = new StringBuilder();
                // -1 marks the end of the text.
                int read = ReadChar(reader);
                while (read != -1)
                {
                    // Counts every physical line, skipped ones included, so LineNumber names the
                    // line as it stands in the text.
                    lineNumber++;
                    column = 0;
                    line.Length = 0;
                    while (read != -1 && read != '\n')
                    {
                        // '\r' is dropped so that CRLF and LF endings give the same text. A lone
                        // '\r' does not end a line. Column counts only the characters kept.
                        if (read != '\r')
                        {
                            AppendChar(line, (char)read);
                            column++;
                        }
                        read = ReadChar(reader);
                    }
                    if (ReadLine(line.ToString()))
                    {
                        return true;
                    }
                    // Steps past the '\n'. A final '\n' adds no empty line: "a\nb\n" yields two
                    // lines.
                    if (read != -1)
                    {
                        read = ReadChar(reader);
                    }
                }
                return false;
            }

            /// <summary>
            /// Sets the kind, name, value and comment of one line. False for a line that is skipped:
            /// a comment while comments are skipped, or a malformed line outside strict mode.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private bool ReadLine(string line)
            {
                // Trimmed before anything else, so indented sections, keys and comments are still
                // recognised. line keeps the raw text for the exception.
                string text = line.Trim();
                name = null;
                value = null;
                comment = null;
                // Empty lines are always returned, even while comments are skipped.
                if (text.Length == 0)
                {
                    kind = LineKind.Empty;
                    return true;
                }
                if (text[0] == ';')
                {
                    kind = LineKind.Comment;
                    comment = text.Substring(1).Trim();
                    return !skipComments;
                }
                // A ';' anywhere ends the body, even inside a value: "k = a;b" gives value "a" and
                // comment "b".
                int commentStart = text.IndexOf(';');
                string body = commentStart < 0 ? text : text.Substring(0, commentStart).TrimEnd();
                if (commentStart >= 0)
                {
                    comment = text.Substring(commentStart + 1).Trim();
                }
                // body is never empty here: text is trimmed and does not start with ';'.
                if (body[0] == '[')
                {
                    // "[ a ]" gives section "a" and "[]" gives an empty name. A '[' with no
                    // closing ']' falls through to the malformed case.
                    if (body[body.Length - 1] == ']')
                    {
                        kind = LineKind.Section;
                        name = body.Substring(1, body.Length - 2).Trim();
                        return true;
                    }
                }
                else
                {
                    int delimiter = body.IndexOfAny(delimiters);
                    // The name must not be empty: a line such as "=x" is malformed, even in
                    // relaxed mode.
                    if (delimiter > 0)
                    {
                        kind = LineKind.Entry;
                        name = body.Substring(0, delimiter).Trim();
                        value = body.Substring(delimiter + 1).Trim();
                        return true;
                    }
                    // Relaxed mode reads a line with no delimiter as a name with a null value.
                    if (delimiter < 0 && relaxed)
                    {
                        kind = LineKind.Entry;
                        name = body;
                        return true;
                    }
                }
                // Outside strict mode the line is skipped and ReadNext moves on to the next one.
                if (strict)
                {
                    // The raw, untrimmed line becomes the exception's reason.
                    throw new IniParseException(this, line);
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Close()
            {
                // Close and Dispose both close the underlying reader, which this object owns.
                Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
                reader.Close();
            }
        }

        internal sealed partial class IniParseException
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniParseException(IniLineReader reader, string reason) : base(reason)
            {
                // Keeps the reader, not a number. GetLineNumber reads LineNumber when it is
                // called, so a reader that has read further reports a later line.
                errorLine = reader;
                this.reason = reason;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLineNumber(object reader)
            {
                return ((IniLineReader)reader).LineNumber;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetReason(object exception)
            {
                return ((IniParseException)exception).reason;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object FormatText(object provider, object format, object args)
            {
                // Throws FormatException when format refers to more arguments than args holds.
                return string.Format((IFormatProvider)provider, (string)format, (object[])args);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetCurrentCulture()
            {
                return CultureInfo.CurrentCulture;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return Resources2.StringTable.qSF0uBhgQ(id);
            }
        }

        internal sealed partial class ConfigParser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunDeferredAction()
            {
                global::Bootstrap.Bootstrapper.Warmup();
            }
        }

        internal partial class IniWriter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return Resources2.StringTable.GetString(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object RemoveText(object builder, int start, int length)
            {
                // Throws ArgumentOutOfRangeException when start + length exceeds the builder's
                // length.
                return ((StringBuilder)builder).Remove(start, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetTextLength(object builder)
            {
                return ((StringBuilder)builder).Length;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AppendChar(object builder, char value)
            {
                return ((StringBuilder)builder).Append(value);
            }
        }
    }
}
