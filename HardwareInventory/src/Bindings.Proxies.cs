using System;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        /// <summary>
        /// One flag and one text per hardware reader: the flag tells that the reader has run, the
        /// text holds what it found.
        /// </summary>
        private static bool DeviceIdRead;
        private static bool AltDeviceIdRead;
        private static bool SerialNumberRead;
        private static bool MachineIdRead;
        private static bool ProductIdRead;
        private static bool BiosVersionRead;
        private static bool MBoardIdRead;
        private static bool ModelRead;
        /// <summary>
        /// Start as empty strings, so reading a text before its reader has run gives "" rather than
        /// null.
        /// </summary>
        private static string CachedDeviceId = "";
        private static string CachedAltDeviceId = "";
        private static string CachedSerialNumber = "";
        private static string CachedMachineId = "";
        private static string CachedProductId = "";
        private static string CachedBiosVersion = "";
        private static string CachedMBoardId = "";
        private static string CachedModel = "";

        // The hardware sources the builders read, each forwarding to one of the readers.
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadHeader() { return ReadDeviceId(); }

        /// <summary>
        /// Several loaders share one reader: LoadSystemId, LoadSuffix and LoadTitle all return
        /// GetMBoardID, so changing that reader changes all three. The same holds for the serial
        /// number, product id, machine id and alternate device id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadSystemId() { return GetMBoardID(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadNote() { return GetSerialNumber(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadFooter() { return ReadAltDeviceId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadLabel() { return GetProductId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadRawData() { return GetMachineId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadSalt() { return GetSerialNumber(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadSuffix() { return GetMBoardID(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadIv() { return GetProductId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadKeyMaterial() { return GetSerialNumber(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadPrefix() { return ReadAltDeviceId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadMarker() { return GetModel(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadSeparator() { return GetMachineId(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadTitle() { return GetMBoardID(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LoadMachineName() { return Environment.MachineName; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateObjectFromInt(int id) { return Resources2.StringTable.GetString(id); }

        /// <summary>
        /// Keeps only the low 16 bits: 65601 gives 'A' (65).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char IntToChar(int value) { return (char)value; }

        /// <summary>
        /// string.Concat treats null as empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object first, object second) { return string.Concat((string)first, (string)second); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third) { return string.Concat((string)first, (string)second, (string)third); }

        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, two bytes per char, so "AB" gives 4 bytes.
        /// GetBytes adds no byte order mark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEncodedBytes(object encoding, object text) { return ((Encoding)encoding).GetBytes((string)text); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUnicodeEncoding() { return Encoding.Unicode; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseBytes(object data) { return Resources2.StringTable.sla3J0lN9((byte[])data); }

        /// <summary>
        /// Process-wide: this affects every RSACryptoServiceProvider created afterwards that uses
        /// the default key store.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMachineKeyStore(bool value) { RSACryptoServiceProvider.UseMachineKeyStore = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object text) { return ((string)text).Length; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEqualText(object left, object right) { return (string)left == (string)right; }

        /// <summary>
        /// IndexOf(string) is culture-sensitive. An empty value returns 0 and a missing one -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int FindIndex(object text, object value) { return ((string)text).IndexOf((string)value); }

        /// <summary>
        /// A null or empty separator array splits on white space. Neighbouring separators give
        /// empty entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitText(object text, object separators) { return ((string)text).Split((char[])separators); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object target) { ((IDisposable)target).Dispose(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManagementInstances(object managementClass) { return ((ManagementClass)managementClass).GetInstances(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetInstanceEnumerator(object instances) { return ((ManagementObjectCollection)instances).GetEnumerator(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextInstance(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).MoveNext(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentObject(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).Current; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProperties(object item) { return ((ManagementBaseObject)item).Properties; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyByName(object properties, object name) { return ((PropertyDataCollection)properties)[(string)name]; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPropertyValue(object property) { return ((PropertyData)property).Value; }

        /// <summary>
        /// The algorithm is IDisposable and can be released through DisposeObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateSha256() { return new SHA256Managed(); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ComputeHashBytes(object algorithm, object data) { return ((HashAlgorithm)algorithm).ComputeHash((byte[])data); }

        /// <summary>
        /// A 32-byte SHA-256 digest encodes to 44 chars, ending in one '='.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeBase64(object data) { return Convert.ToBase64String((byte[])data); }

        /// <summary>
        /// The key SaveToFile writes: one section whose value is the machine id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKeySource()
        {
            // A new parser is made on each call, so nothing carries over between saves.
            ConfigParser parser = new ConfigParser();
            parser.Sections().AddSection(new ConfigNode("Key", ColorConverter.GetMachineId()));
            return parser;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object WriteToBytes(object parser)
        {
            StringWriter writer = new StringWriter();
            ((ConfigParser)parser).WriteTo(writer);
            // Encoding.UTF8.GetBytes writes no byte order mark.
            return Encoding.UTF8.GetBytes(writer.ToString());
        }

        /// <summary>
        /// Throws when offset + count runs past the end of data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStream(object stream, object data, int offset, int count) { ((Stream)stream).Write((byte[])data, offset, count); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream) { ((Stream)stream).Close(); }
    }
}
