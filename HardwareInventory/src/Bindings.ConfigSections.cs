/*
 * Holds INI-style configuration in memory: a ConfigNode is one named section whose entries live in
 * an EntryTable keyed by entry name, and a ConfigData gathers sections in a second EntryTable
 * keyed by section name and exposes them as an ICollection. Entries are either key-value lines,
 * set through AddOrUpdate or SetValue, or comment lines stored under generated names by AddUnique.
 * Public members mostly route through small static helpers that take object arguments and cast
 * them back before making a single call. Each ConfigNode owns its own table and counter, so
 * sections never share entry state. IniLineReader adds character reading and appending helpers,
 * and IniWriter keeps an indent string in step with its indent level.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.Collections;
using System.Runtime.CompilerServices;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        internal partial class IniLineReader : IDisposable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AppendChar(object builder, char value)
            {
                // Append returns the instance it was called on, so the result is the very builder
                // passed in and callers can keep using it.
                return ((StringBuilder)builder).Append(value);
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ReadChar(object reader)
            {
                // The result is an int rather than a char because TextReader.Read returns -1 once
                // no characters remain.
                return ((TextReader)reader).Read();
            }
        }

        /// <summary>
        /// Provides a way to set and get ini values
        /// </summary>
        internal sealed class ConfigNode
        {
            /// <summary>
            /// Keyed by entry name but also read by position in GetEntry and GetNames, so this one
            /// table serves both name lookup and ordered walks.
            /// </summary>
            private EntryTable entries = new EntryTable();

            /// <summary>
            /// Section name
            /// </summary>
            private string name = "";

            /// <summary>
            /// Set only by the constructors; the one-argument constructor leaves it null.
            /// </summary>
            private string value;

            /// <summary>
            /// Supplies the numeric suffix for AddUnique keys. It starts at 0 and only ever grows,
            /// and Remove does not lower it, so within one section each suffix is handed out once.
            /// </summary>
            private int uniqueCounter;

            /// <summary>
            /// Constructor
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigNode(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

            /// <summary>
            /// Chains to the two-argument constructor, so the section's value starts as null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ConfigNode(string name) : this(name, null)
            {
            }

            /// <summary>
            /// Gets the name of the section
            /// </summary>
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

            /// <summary>
            /// Gets the ini entry count
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public int EntryCount()
            {
                // Counts every entry, comment entries included, so after two SetValue calls and
                // one AddUnique this returns 3 while GetNames returns two names.
                return CountOf(entries);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public string ResolveValue(string entryName)
            {
                // Stays null when the name is absent, and also when the entry exists with a null
                // value, so the result alone cannot tell those cases apart; HasEntry can.
                string result = null;
                if (HasEntry(entryName))
                {
                    // A second lookup by the same name, made only after HasEntry has confirmed a
                    // non-null result.
                    IniEntry entry = (IniEntry)GetItem(entries, entryName);
                    result = (string)ReadEntryValue(entry);
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IniEntry GetEntry(int index)
            {
                // The index goes straight to the table, so any out-of-range behaviour is the
                // table's own; comment entries also occupy positions here.
                return (IniEntry)ItemAt(entries, index);
            }

            /// <summary>
            /// Gets the names of all value entries
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public string[] GetNames()
            {
                // Collects only KeyValue entries, in table position order; for entries a=1, a
                // generated comment and b=2, the result is {"a", "b"}.
                ArrayList names = new ArrayList();
                IniEntry entry = null;
                for (int index = 0; index < entries.Count; index++)
                {
                    entry = (IniEntry)ItemAt(entries, index);
                    if (GetEntryKind(entry) == LineKind.KeyValue)
                    {
                        ListAdd(names, GetEntryName(entry));
                    }
                }
                // Sized after filtering, so copying from position 0 fills it exactly with no
                // trailing nulls.
                string[] result = new string[names.Count];
                CopyList(names, result, 0);
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool HasEntry(string entryName)
            {
                // Presence is decided solely by whether the name lookup yields null.
                return GetItem(entries, entryName) != null;
            }

            /// <summary>
            /// Sets the value and comment of an entry
            /// Creates the entry if it does not exist
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddOrUpdate(string entryName, string entryValue, string comment)
            {
                IniEntry entry = null;
                if (!HasEntry(entryName))
                {
                    // New entries are always created as KeyValue with the given comment.
                    entry = new IniEntry(entryName, entryValue, LineKind.KeyValue, comment);
                    AddEntry(entries, entryName, entry);
                }
                else
                {
                    entry = (IniEntry)GetItem(entries, entryName);
                    // Both value and comment are overwritten, so a null comment clears an existing
                    // one; the entry's kind is left as it was.
                    SetEntryValue(entry, entryValue);
                    SetEntryComment(entry, comment);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void SetValue(string entryName, string entryValue)
            {
                // Works like AddOrUpdate with a null comment, but for an existing entry it calls
                // the IniEntry methods directly instead of the helpers.
                IniEntry entry = null;
                if (!HasEntry(entryName))
                {
                    entry = new IniEntry(entryName, entryValue, LineKind.KeyValue, null);
                    AddEntry(entries, entryName, entry);
                }
                else
                {
                    entry = (IniEntry)GetItem(entries, entryName);
                    entry.SetValue(entryValue);
                    // Any comment the entry had is dropped whenever its value is set through this
                    // method.
                    entry.SetComment(null);
                }
            }

            /// <summary>
            /// Adds a comment entry under a generated name
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddUnique(string text)
            {
                // The key is the resource text for id 3152 followed by the counter, so three calls
                // produce that text with suffixes 0, 1 and 2.
                string key = (string)ConcatStrings(GetResource(3152), uniqueCounter);
                // The text is stored as the comment with a null value, and the Comment kind keeps
                // the entry out of GetNames.
                IniEntry entry = new IniEntry(key, null, LineKind.Comment, text);
                AddEntry(entries, key, entry);
                // Incremented only after AddEntry returns, so if the add throws, the same suffix
                // is tried again on the next call.
                uniqueCounter++;
            }

            /// <summary>
            /// Adds a comment entry without text
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddDefault()
            {
                // Still consumes one counter value, so later AddUnique keys skip that number.
                AddUnique(null);
            }

            /// <summary>
            /// Removes an entry
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Remove(string entryName)
            {
                // An absent name is ignored rather than passed on to the table.
                if (HasEntry(entryName))
                {
                    RemoveEntry(entries, entryName);
                }
            }

            /// <summary>
            /// Most helpers from here down cast their object arguments back to the concrete type
            /// and make one call; an argument of another type throws InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CountOf(object table)
            {
                return ((EntryTable)table).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetItem(object table, object key)
            {
                return ((EntryTable)table)[key];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReadEntryValue(object entry)
            {
                return ((IniEntry)entry).GetValue();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ItemAt(object table, int index)
            {
                return ((EntryTable)table)[index];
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
            internal static int ListAdd(object list, object item)
            {
                return ((ArrayList)list).Add(item);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyList(object list, object array, int index)
            {
                ((ArrayList)list).CopyTo((Array)array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEntryValue(object entry, object entryValue)
            {
                ((IniEntry)entry).SetValue((string)entryValue);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void SetEntryComment(object entry, object comment)
            {
                ((IniEntry)entry).SetComment((string)comment);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void AddEntry(object table, object key, object entry)
            {
                ((EntryTable)table).Add(key, entry);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetResource(int id)
            {
                // Returns whatever Resources2.StringTable.qSF0uBhgQ yields for the id as an
                // object, which callers cast to string.
                return Resources2.StringTable.qSF0uBhgQ(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                // The object overload of string.Concat treats a null argument as empty and formats
                // a boxed int with ToString, so a counter of 2 adds "2".
                return string.Concat(first, second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveEntry(object table, object key)
            {
                ((EntryTable)table).Remove(key);
            }
        }

        /// <summary>
        /// Represents a collection of sections which can be accessed by index or by name
        /// </summary>
        internal class ConfigData : ICollection, IEnumerable
        {
            /// <summary>
            /// Sections are keyed by their Name as it stands when AddSection runs; renaming a node
            /// later does not re-key it.
            /// </summary>
            private EntryTable sections = new EntryTable();

            public ConfigNode this[int index]
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Looks up by position in the table, unlike the string indexer below, which
                    // looks up by section name.
                    return (ConfigNode)sections[index];
                }
            }

            public ConfigNode this[string name]
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Returns the table's result for the name cast to ConfigNode.
                    return (ConfigNode)GetItem(sections, name);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddSection(ConfigNode section)
            {
                if (ContainsSection(sections, section))
                {
                    // When ContainsSection reports a match, an ArgumentException with the text for
                    // id 3172 is thrown and the table is left unchanged.
                    throw new ArgumentException((string)GetErrorText(3172));
                }

                // The key is read from the section at add time.
                sections.Add(GetSectionName(section), section);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RemoveSection(string name)
            {
                // Hands the name straight to the table, without the presence check that
                // ConfigNode.Remove makes first.
                RemoveByName(sections, name);
            }

            /// <summary>
            /// Returns the number of sections in the list
            /// </summary>
            public int Count
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Counts sections, not the entries inside them.
                    return CountOf(sections);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CopyTo(Array array, int index)
            {
                // Copies whatever the table's own CopyTo produces, starting at the given array
                // index.
                CopyEntries(sections, array, index);
            }

            public object SyncRoot
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Locking on this object locks on the table's own SyncRoot, so external
                    // synchronisation covers the underlying store.
                    return GetSyncRoot(sections);
                }
            }

            public bool IsSynchronized
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Reports the table's own setting rather than a separate flag.
                    return GetIsSynchronized(sections);
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void CopyTo(ConfigNode[] array, int index)
            {
                // Casts the table to ICollection and uses its untyped CopyTo, so the element types
                // the table copies must be assignable to ConfigNode or the copy fails.
                CopyCollection(sections, array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public IEnumerator GetEnumerator()
            {
                // Enumeration yields exactly what the table's enumerator produces.
                return (IEnumerator)GetSectionEnumerator(sections);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetItem(object table, object key)
            {
                return ((EntryTable)table)[key];
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int CountOf(object table)
            {
                return ((EntryTable)table).Count;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSyncRoot(object table)
            {
                return ((EntryTable)table).SyncRoot;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool GetIsSynchronized(object table)
            {
                return ((EntryTable)table).IsSynchronized;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ContainsSection(object table, object key)
            {
                return ((EntryTable)table).Contains(key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetErrorText(int id)
            {
                return Resources2.StringTable.qSF0uBhgQ(id);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionName(object section)
            {
                return ((ConfigNode)section).Name;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RemoveByName(object table, object key)
            {
                ((EntryTable)table).Remove(key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyEntries(object table, object array, int index)
            {
                ((EntryTable)table).CopyTo((Array)array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyCollection(object collection, object array, int index)
            {
                ((ICollection)collection).CopyTo((Array)array, index);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetSectionEnumerator(object table)
            {
                return ((EntryTable)table).GetEnumerator();
            }
        }

        internal partial class IniWriter : IDisposable
        {
            /// <summary>
            /// The last accepted level; the setter keeps it in step with the number of spaces in
            /// indent.
            /// </summary>
            private int indentLevel;

            private bool useQuotes;

            private WriterState state;

            private char commentDelimiter;

            private char assignDelimiter;

            private TextWriter writer;

            private string newLine;

            /// <summary>
            /// Holds the indent as text, rebuilt by the IndentLevel setter whenever the level
            /// changes.
            /// </summary>
            private StringBuilder indent;

            private Stream stream;

            private bool isDisposed;

            public int IndentLevel
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    // Returns the stored level, not the current length of indent.
                    return indentLevel;
                }
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // A negative level is rejected before any field or the indent changes, so the
                    // old level stays in force.
                    if (value < 0)
                    {
                        // The message text comes from LookupString for id 3226.
                        throw new ArgumentException((string)LookupString(3226));
                    }
                    // Stored before the indent text is rebuilt, so the getter reports the new
                    // level even if the rebuild below throws.
                    indentLevel = value;
                    // Runs before the loop with start 0 and the current length of indent, so going
                    // from level 4 to level 2 leaves two spaces rather than six.
                    RemoveText(indent, 0, GetTextLength(indent));
                    // Passes one space per level, so level 3 makes three calls and level 0 makes
                    // none.
                    for (int index = 0; index < value; index++)
                    {
                        AppendChar(indent, ' ');
                    }
                }
            }
        }
    }
}
