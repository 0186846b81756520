/*
 * Keeps two nested helpers and a settings holder for the Bindings class. EntryTable is a
 * non-generic dictionary that stores each pair twice: a Hashtable gives fast key lookup, and an
 * ArrayList of DictionaryEntry values keeps the order in which pairs were added or inserted. Every
 * change to the table updates both stores, so lookups follow the hash and enumeration follows the
 * list. OrderedEntryEnumerator walks that list by index. CodecSettings is a plain bag of public
 * fields with no behaviour of its own.
 */
namespace HardwareInventory {
    internal sealed partial class Bindings {
        internal sealed partial class EntryTable : System.Collections.IDictionary, System.Collections.ICollection, System.Collections.IEnumerable {
            /// <summary>
            /// Builds a new ArrayList on every read, taken from the ordered list. The values
            /// therefore come back in insertion order, and changing the returned collection leaves
            /// the table untouched.
            /// </summary>
            public System.Collections.ICollection Values {
                get {
                    System.Collections.ArrayList values = new System.Collections.ArrayList();
                    for (int i = 0; i < entries.Count; i++) {
                        values.Add(((System.Collections.DictionaryEntry)entries[i]).Value);
                    }
                    return values;
                }
            }
            /// <summary>
            /// Locking on the table instance itself is how callers are expected to synchronise
            /// access to both inner stores together.
            /// </summary>
            public object SyncRoot {
                get {
                    return this;
                }
            }
            /// <summary>
            /// The Hashtable is updated first because its Add throws on a duplicate or null key.
            /// When that happens the ordered list is never touched, so the two stores stay in step.
            /// </summary>
            public void Add(object key, object value) {
                table.Add(key, value);
                entries.Add(new System.Collections.DictionaryEntry(key, value));
            }
            public void Clear() {
                table.Clear();
                entries.Clear();
            }
            /// <summary>
            /// Answers from the hash store, so the check costs constant time rather than a scan of
            /// the ordered list.
            /// </summary>
            public bool Contains(object key) {
                return table.Contains(key);
            }
            /// <summary>
            /// Copies from the Hashtable, not the ordered list, so the copied DictionaryEntry items
            /// come out in hash order rather than insertion order.
            /// </summary>
            public void CopyTo(System.Array array, int index) {
                table.CopyTo(array, index);
            }
            public void CopyTo(System.Collections.DictionaryEntry[] array, int index) {
                table.CopyTo((System.Array)array, index);
            }
            /// <summary>
            /// An index equal to Count is allowed and appends to the end; anything larger is
            /// rejected before either store changes. As in Add, the hash insert runs first so a
            /// duplicate key fails before the list is modified.
            /// </summary>
            public void Insert(int index, object key, object value) {
                if (index > Count) {
                    throw new System.ArgumentOutOfRangeException(Resources2.StringTable.qSF0uBhgQ(3416));
                }
                table.Add(key, value);
                entries.Insert(index, new System.Collections.DictionaryEntry(key, value));
            }
            /// <summary>
            /// Hashtable.Remove does nothing for an absent key, and IndexOf then returns -1.
            /// Removing a missing key is therefore a silent no-op rather than an error.
            /// </summary>
            public void Remove(object key) {
                table.Remove(key);
                int index = IndexOf(key);
                if (index >= 0) {
                    entries.RemoveAt(index);
                }
            }
            /// <summary>
            /// The key is read from the ordered list at this position and removed from the hash
            /// store first, while the list entry still exists to supply it.
            /// </summary>
            public void RemoveAt(int index) {
                if (index >= Count) {
                    throw new System.ArgumentOutOfRangeException(Resources2.StringTable.qSF0uBhgQ(3416));
                }
                table.Remove(((System.Collections.DictionaryEntry)entries[index]).Key);
                entries.RemoveAt(index);
            }
            /// <summary>
            /// All three enumerator entry points return the same ordered walk over the shared list,
            /// so foreach follows insertion order. The walk reads the list by index rather than a
            /// copy.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator() {
                return new Bindings.OrderedEntryEnumerator(entries);
            }
            System.Collections.IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator() {
                return new Bindings.OrderedEntryEnumerator(entries);
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
                return new Bindings.OrderedEntryEnumerator(entries);
            }
            /// <summary>
            /// A linear scan using Key.Equals. For example, with keys "a", "b", "c", looking up "c"
            /// checks positions 0 and 1 and returns 2, while an unknown key returns -1.
            /// </summary>
            private int IndexOf(object key) {
                for (int i = 0; i < entries.Count; i++) {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)entries[i];
                    if (entry.Key.Equals(key)) {
                        return i;
                    }
                }
                return -1;
            }
            public EntryTable() {
                table = new System.Collections.Hashtable();
                entries = new System.Collections.ArrayList();
            }
        }
        /// <summary>
        /// Starts before the first element, so MoveNext must be called once before any Current,
        /// Entry, Key or Value read. Otherwise those reads throw InvalidOperationException.
        /// </summary>
        internal sealed class OrderedEntryEnumerator : System.Collections.IDictionaryEnumerator, System.Collections.IEnumerator {
            private int position;
            private System.Collections.ArrayList entries;
            internal OrderedEntryEnumerator(System.Collections.ArrayList entries) {
                this.entries = entries;
                position = -1;
            }
            /// <summary>
            /// Returns the stored DictionaryEntry boxed as object, for non-generic foreach loops.
            /// </summary>
            object System.Collections.IEnumerator.Current {
                get {
                    if (position < 0 || position >= entries.Count) {
                        throw new System.InvalidOperationException();
                    }
                    return entries[position];
                }
            }
            public System.Collections.DictionaryEntry Entry {
                get {
                    if (position < 0 || position >= entries.Count) {
                        throw new System.InvalidOperationException();
                    }
                    return (System.Collections.DictionaryEntry)entries[position];
                }
            }
            /// <summary>
            /// Key and Value both go through Entry, so they share its position check and throw the
            /// same way outside the valid range.
            /// </summary>
            public object Key {
                get {
                    return Entry.Key;
                }
            }
            public object Value {
                get {
                    return Entry.Value;
                }
            }
            /// <summary>
            /// Position keeps growing on each call past the end, so repeated calls after the last
            /// element keep returning false. Only Reset brings the walk back to its start.
            /// </summary>
            public bool MoveNext() {
                position++;
                if (position >= entries.Count) {
                    return false;
                }
                return true;
            }
            public void Reset() {
                position = -1;
            }
        }
        internal sealed partial class CodecSettings {
            /// <summary>
            /// No field has an initializer, so a fresh instance holds language defaults: false for
            /// each bool and 0 for each int. Strings, arrays, the Hashtable and object references
            /// start as null, DateTime fields start as DateTime.MinValue, and Color fields start as
            /// Color.Empty.
            /// </summary>
            public bool Option01;
            public bool AutoSave;
            public bool Option02;
            public bool ShouldPersist;
            public bool Option03;
            public string ContainerName;
            public string KeyName;
            public string DataFolder;
            public string ThemeName;
            public bool UseTheme;
            public string Language;
            public bool Option04;
            public bool Option05;
            public bool Option06;
            public bool ConfirmExit;
            public bool Option07;
            public bool ShowToolbar;
            public bool Option08;
            public bool Option09;
            public bool Option10;
            public bool Option11;
            public bool Option12;
            public bool Option13;
            public bool Option14;
            public bool Option15;
            public bool Option16;
            public bool EnableLogging;
            public bool WrapText;
            public bool Option17;
            public bool Option18;
            public bool Option19;
            public bool Option20;
            public bool Option21;
            public bool CheckUpdates;
            public bool Option22;
            public int RecentLimit;
            public bool Option23;
            public bool ConfirmDelete;
            public string FilePath;
            public string ProxyHost;
            public string FifthValue;
            public bool Option24;
            public bool Option25;
            public bool Option26;
            public bool Option27;
            public bool Option28;
            public bool UseProxy;
            public bool KeepWindowSize;
            public bool HasKeyContainer;
            internal Bindings.HardwareKeyProvider KeyContainerValue;
            public string BackupPath;
            public string LogPath;
            public string ExportPath;
            public string SixthValue;
            public string ImportPath;
            public string CachePath;
            public string ServiceUrl;
            public string FallbackUrl;
            public bool ShowLineNumbers;
            public bool HighlightSyntax;
            public bool Option29;
            public bool IsReadOnly2;
            public bool UseDarkMode;
            public bool AnimateTransitions;
            public bool Option30;
            public System.DateTime LastModified;
            public string DefaultProfile;
            public bool Option31;
            public bool AllowOffline;
            public bool IsPortable;
            public bool IsHidden;
            public bool EnableCache;
            public bool Option32;
            public bool Option33;
            public int MaxRetries;
            public int MaxItems;
            public bool Option34;
            public LicenseModel.ConfigValueKind ValueKind;
            public int IndentSize;
            public int TabWidth;
            public int GraceDays;
            public int Height;
            public bool ShowWelcome;
            public string DefaultLocale;
            public string FileFilter;
            public bool Option35;
            public bool ShowSplash;
            public bool AutoUpdate;
            public string ApplicationTitle;
            public string SupportEmail;
            public string HelpUrl;
            public string ReleaseChannel;
            public string ComputerName;
            public string CopyrightNotice;
            public System.Drawing.Color HighlightColor;
            public System.Drawing.Color AccentColor;
            public bool IsDefault;
            public bool IsCompact;
            public byte[] EncodedBody;
            public bool IsSelectable;
            public bool IsActive;
            /// <summary>
            /// A reference to a parser object, not a copy. Its state is shared with whatever else
            /// holds the same instance.
            /// </summary>
            public Bindings.ConfigParser Profile;
            public string ProductName;
            public bool HasExpiry;
            public System.DateTime CreatedAt;
            public bool IsPinned;
            public LicenseModel.ConfigValueKind Edition;
            public int LicenseCount;
            /// <summary>
            /// Must be assigned before use, since nothing here creates the Hashtable.
            /// </summary>
            public System.Collections.Hashtable Entries;
            public bool Option36;
            /// <summary>
            /// Internal, like KeyContainerValue, so only code inside this assembly can read or set
            /// these raw bytes. EncodedBody, by contrast, is public.
            /// </summary>
            internal byte[] RawData;
        }
    }
}
