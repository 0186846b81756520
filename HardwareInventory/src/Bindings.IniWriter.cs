/*
 * Writes INI-style text through a TextWriter and keeps an insertion-ordered key/value collection.
 * IniWriter's state moves from Start to Preamble on a comment or blank line, to Section once a
 * section header is written, and to Closed on Close. Key writes are rejected until a section
 * exists, and every write is rejected after Close. Each output line is prefixed with the current
 * indent and ended with a newline string from the string table. EntryTable pairs a Hashtable for
 * lookup with an ArrayList of DictionaryEntry pairs for order, and its setters update both.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace HardwareInventory
{
  internal sealed partial class Bindings
  {
    internal partial class IniWriter : IDisposable
    {
      public bool UseQuotes
      {
        get => this.useQuotes;
        set => this.useQuotes = value;
      }

      public Bindings.WriterState State => this.state;

      public char CommentDelimiter
      {
        get => this.commentDelimiter;
        set => this.commentDelimiter = value;
      }

      public char AssignDelimiter
      {
        get => this.assignDelimiter;
        set => this.assignDelimiter = value;
      }

      public Stream BaseStream => this.stream;

      /// <summary>
      /// Delimiters default to ';' and '='. The stream is captured only when the writer is a
      /// StreamWriter; for any other writer BaseStream stays null and Dispose skips closing it.
      /// </summary>
      public IniWriter(TextWriter writer)
      {
        this.commentDelimiter = ';';
        this.assignDelimiter = '=';
        this.newLine = Resources2.StringTable.GetString(3284);
        this.indent = new StringBuilder();
        this.writer = writer;
        StreamWriter streamWriter = writer as StreamWriter;
        if (streamWriter != null)
          this.stream = streamWriter.BaseStream;
      }

      public void Close()
      {
        this.writer.Close();
        // Setting Closed after closing the writer makes later writes fail in EnsureNotClosed with
        // InvalidOperationException instead of reaching the closed writer.
        this.state = Bindings.WriterState.Closed;
      }

      public void Flush() => this.writer.Flush();

      public override string ToString() => this.writer.ToString();

      public void WriteSection(string name)
      {
        this.EnsureNotClosed();
        this.state = Bindings.WriterState.Section;
        this.WriteLine(Resources2.StringTable.GetString(3292) + name + Resources2.StringTable.GetString(3298));
      }

      public void WriteSection(string name, string comment)
      {
        this.EnsureNotClosed();
        this.state = Bindings.WriterState.Section;
        this.WriteLine(Resources2.StringTable.GetString(3292) + name + Resources2.StringTable.GetString(3298) + this.FormatComment(comment));
      }

      public void WriteKey(string key, string value)
      {
        this.EnsureSection();
        // The line is the key, a string table entry, the assign delimiter, the same entry again,
        // then the formatted value.
        this.WriteLine(key + Resources2.StringTable.GetString(320) + this.assignDelimiter + Resources2.StringTable.GetString(320) + this.FormatValue(value));
      }

      public void WriteKey(string key, string value, string comment)
      {
        this.EnsureSection();
        this.WriteLine(key + Resources2.StringTable.GetString(320) + this.assignDelimiter + Resources2.StringTable.GetString(320) + this.FormatValue(value) + this.FormatComment(comment));
      }

      public void WriteEmptyLine()
      {
        this.EnsureNotClosed();
        // A blank line or comment before any section only moves Start to Preamble, which
        // EnsureSection still treats as having no section.
        if (this.state == Bindings.WriterState.Start)
          this.state = Bindings.WriterState.Preamble;
        this.WriteLine("");
      }

      public void WriteComment(string text)
      {
        this.EnsureNotClosed();
        if (this.state == Bindings.WriterState.Start)
          this.state = Bindings.WriterState.Preamble;
        // A null text writes an empty line rather than a bare delimiter.
        if (text != null)
          this.WriteLine(this.commentDelimiter + Resources2.StringTable.GetString(320) + text);
        else
          this.WriteLine("");
      }

      public void Dispose() => this.Dispose(true);

      protected virtual void Dispose(bool disposing)
      {
        // The isDisposed guard turns repeated Dispose calls into no-ops.
        if (this.isDisposed)
          return;
        this.writer.Close();
        if (this.stream != null)
          this.stream.Close();
        this.isDisposed = true;
        if (disposing)
          GC.SuppressFinalize(this);
      }

      private string FormatValue(string value)
      {
        // With UseQuotes the value is wrapped in double quotes before CleanValue runs; a null
        // value concatenates as empty, giving "".
        if (this.useQuotes)
          return this.CleanValue("\"" + value + "\"");
        return this.CleanValue(value);
      }

      private void EnsureSection()
      {
        this.EnsureNotClosed();
        // Only Start, Preamble and Closed throw; Section passes through.
        switch (this.state)
        {
          case Bindings.WriterState.Start:
          case Bindings.WriterState.Preamble:
            throw new InvalidOperationException(Resources2.StringTable.GetString(3304));
          case Bindings.WriterState.Closed:
            throw new InvalidOperationException(Resources2.StringTable.GetString(3366));
        }
      }

      private void EnsureNotClosed()
      {
        if (this.state == Bindings.WriterState.Closed)
          throw new InvalidOperationException(Resources2.StringTable.GetString(3366));
      }

      private string FormatComment(string comment)
      {
        // Returning an empty string for null makes WriteSection(name, null) produce the same line
        // as WriteSection(name).
        if (comment == null)
          return "";
        return Resources2.StringTable.GetString(320) + this.commentDelimiter + Resources2.StringTable.GetString(320) + comment;
      }

      /// <summary>
      /// The indent buffer's current contents prefix every write.
      /// </summary>
      private void Write(string text) => this.writer.Write(this.indent.ToString() + text);

      private void WriteLine(string text) => this.Write(text + this.newLine);

      /// <summary>
      /// An empty string table entry leaves the value unchanged; otherwise every occurrence of that
      /// entry is removed.
      /// </summary>
      private string CleanValue(string value) => Resources2.StringTable.GetString(3410).Length == 0 ? value : value.Replace(Resources2.StringTable.GetString(3410), "");
    }

    internal sealed partial class EntryTable : IDictionary, ICollection, IEnumerable
    {
      /// <summary>
      /// Both stores must hold the same keys and values: table answers key lookups, entries keeps
      /// insertion order.
      /// </summary>
      private Hashtable table;
      private ArrayList entries;

      public int Count => this.entries.Count;

      public bool IsFixedSize => false;

      public bool IsReadOnly => false;

      public bool IsSynchronized => false;

      /// <summary>
      /// The getter reads by insertion position; the setter keeps the existing key at that position
      /// and mirrors the new value into table.
      /// </summary>
      public object this[int index]
      {
        get => ((DictionaryEntry) this.entries[index]).Value;
        set
        {
          if (index < 0 || index >= this.Count)
            throw new ArgumentOutOfRangeException(Resources2.StringTable.GetString(3416));
          DictionaryEntry dictionaryEntry = (DictionaryEntry) this.entries[index];
          object key = dictionaryEntry.Key;
          this.entries[index] = new DictionaryEntry(key, value);
          this.table[key] = value;
        }
      }

      public object this[object key]
      {
        get => this.table[key];
        set
        {
          // An unknown key is appended through Add, so it lands last; an existing key keeps its
          // position while both stores get the new value.
          if (!this.table.Contains(key))
          {
            this.Add(key, value);
            return;
          }
          this.table[key] = value;
          this.entries[this.IndexOf(key)] = new DictionaryEntry(key, value);
        }
      }

      public ICollection Keys
      {
        get
        {
          // A new list is built on each call, in insertion order, so changing it does not affect
          // the table.
          ArrayList keys = new ArrayList();
          for (int index = 0; index < this.entries.Count; ++index)
            keys.Add(((DictionaryEntry) this.entries[index]).Key);
          return keys;
        }
      }
    }
  }
}
