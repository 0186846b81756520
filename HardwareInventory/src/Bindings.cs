namespace HardwareInventory {
    using System;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Text;
    
    internal sealed partial class Bindings {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildDecodedText(bool useBios, bool useHeader, bool useSystemId, bool useNote) {
            string text = "";
            // Sets machine key store use before any fragments are built. BuildEncodedText does the
            // same.
            SetMachineKeyStore(true);
            if (useBios) {
                // Only bytes 3 and 11 of the encoded value are used. ParseBytes must return at
                // least 12 bytes, or the indexing throws.
                byte[] biosBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), GetBiosVersion()));
                text = (string)ConcatStrings(text, biosBytes[3].ToString(Resources2.StringTable.GetString(996)));
                text = (string)ConcatThree(text, biosBytes[11].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
            }
            else {
                // Without BIOS data, the text starts from a fixed table entry instead of being
                // appended to. Later branches may then index into the bytes of this seed.
                text = Resources2.StringTable.GetString(1004);
            }
            if (useHeader) {
                byte[] headerBytes = (byte[])ParseBytes(GetEncodedBytes(Encoding.Unicode, LoadHeader()));
                text = (string)ConcatStrings(text, headerBytes[3].ToString((string)CreateObjectFromInt(996)));
                text = (string)ConcatThree(text, headerBytes[11].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
            }
            else {
                // When a source is disabled, its fragment comes from the text built so far, so
                // earlier flags affect the output. Index 15 needs at least 16 bytes.
                byte[] textBytes = (byte[])ParseBytes(((Encoding)GetUnicodeEncoding()).GetBytes(text));
                text += textBytes[15].ToString((string)CreateObjectFromInt(996));
                text = string.Concat(text, textBytes[7].ToString((string)CreateObjectFromInt(996)), (string)CreateObjectFromInt(990));
            }
            if (useSystemId) {
                byte[] systemBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), LoadSystemId()));
                text = (string)ConcatStrings(text, systemBytes[3].ToString((string)CreateObjectFromInt(996)));
                text = (string)ConcatThree(text, systemBytes[11].ToString(Resources2.StringTable.GetString(996)), CreateObjectFromInt(990));
            }
            else {
                // Reads bytes 2 and 14 of the current text, where the enabled branch reads 3 and
                // 11. This keeps a disabled source from reproducing the enabled fragment.
                byte[] textBytes = (byte[])ParseBytes(((Encoding)GetUnicodeEncoding()).GetBytes(text));
                text = (string)ConcatStrings(text, textBytes[2].ToString(Resources2.StringTable.GetString(996)));
                text = string.Concat(text, textBytes[14].ToString((string)CreateObjectFromInt(996)), (string)CreateObjectFromInt(990));
            }
            if (useNote) {
                byte[] noteBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), LoadNote()));
                text = (string)ConcatStrings(text, noteBytes[3].ToString(Resources2.StringTable.GetString(996)));
                text = (string)ConcatThree(text, noteBytes[11].ToString(Resources2.StringTable.GetString(996)), CreateObjectFromInt(990));
            }
            else {
                // Reads bytes 1 and 9, another index pair, taken from the text as it stands after
                // the third step.
                byte[] textBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), text));
                text = (string)ConcatStrings(text, textBytes[1].ToString((string)CreateObjectFromInt(996)));
                text = (string)ConcatThree(text, textBytes[9].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
            }
            // A final two-byte fragment is taken from TransformBytes over the whole accumulated
            // text, so any change in an earlier fragment changes the tail.
            byte[] hashBytes = Resources2.StringTable.TransformBytes(((Encoding)GetUnicodeEncoding()).GetBytes(text));
            text = (string)ConcatStrings(text, hashBytes[1].ToString((string)CreateObjectFromInt(996)));
            text = (string)ConcatStrings(text, hashBytes[9].ToString((string)CreateObjectFromInt(996)));
            // The steps run in a fixed order, BIOS, header, system id, then note. Reordering them
            // changes every fallback fragment and the final tail.
            return text;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildEncodedText(bool useBios, bool useHeader, bool useFooter, bool useLabel) {
            string text = "";
            SetMachineKeyStore(true);
            if (useBios) {
                byte[] biosBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), GetBiosVersion()));
                text = (string)ConcatStrings(text, biosBytes[3].ToString((string)CreateObjectFromInt(996)));
                text = (string)ConcatThree(text, biosBytes[11].ToString(Resources2.StringTable.GetString(996)), Resources2.StringTable.GetString(990));
            }
            else {
                text = (string)CreateObjectFromInt(1004);
            }
            if (useHeader) {
                byte[] headerBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), LoadHeader()));
                text = (string)ConcatStrings(text, headerBytes[3].ToString((string)CreateObjectFromInt(996)));
                text = string.Concat(text, headerBytes[11].ToString(Resources2.StringTable.GetString(996)), (string)CreateObjectFromInt(990));
            }
            else {
                // Unlike BuildDecodedText, this fallback applies TransformBytes to the text before
                // indexing. For the same flags, the two builders produce different strings.
                byte[] textHash = Resources2.StringTable.TransformBytes((byte[])GetEncodedBytes(GetUnicodeEncoding(), text));
                text = (string)ConcatStrings(text, textHash[15].ToString(Resources2.StringTable.GetString(996)));
                text = (string)ConcatThree(text, textHash[7].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
            }
            if (useFooter) {
                byte[] footerBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), LoadFooter()));
                text += footerBytes[3].ToString(Resources2.StringTable.GetString(996));
                text = string.Concat(text, footerBytes[11].ToString(Resources2.StringTable.GetString(996)), (string)CreateObjectFromInt(990));
            }
            else {
                byte[] textBytes = (byte[])ParseBytes(GetEncodedBytes(Encoding.Unicode, text));
                text = (string)ConcatStrings(text, textBytes[2].ToString((string)CreateObjectFromInt(996)));
                text = (string)ConcatThree(text, textBytes[14].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
            }
            if (useLabel) {
                byte[] labelBytes = (byte[])ParseBytes(Encoding.Unicode.GetBytes((string)LoadLabel()));
                text += labelBytes[3].ToString(Resources2.StringTable.GetString(996));
                text = (string)ConcatThree(text, labelBytes[11].ToString(Resources2.StringTable.GetString(996)), CreateObjectFromInt(990));
            }
            else {
                // Also uses TransformBytes for the fallback, with bytes 1 and 9 of the result.
                byte[] textHash = Resources2.StringTable.TransformBytes((byte[])GetEncodedBytes(Encoding.Unicode, text));
                text += textHash[1].ToString((string)CreateObjectFromInt(996));
                text = (string)ConcatThree(text, textHash[9].ToString(Resources2.StringTable.GetString(996)), CreateObjectFromInt(990));
            }
            // The closing fragment takes bytes 1 and 9 of TransformBytes over the full text, so it
            // depends on every earlier step.
            byte[] finalHash = Resources2.StringTable.TransformBytes((byte[])GetEncodedBytes(GetUnicodeEncoding(), text));
            text += finalHash[1].ToString(Resources2.StringTable.GetString(996));
            text += finalHash[9].ToString((string)CreateObjectFromInt(996));
            return text;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadDeviceId() {
            // The flag is set before the WMI query runs, so a failed or empty lookup is cached as
            // well. Later calls return that result and never query again in this process.
            if (DeviceIdRead) {
                return CachedDeviceId;
            }
            DeviceIdRead = true;
            try {
                string deviceId = string.Empty;
                ManagementClass managementClass = new ManagementClass((string)CreateObjectFromInt(1018));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetInstanceEnumerator(instances);
                try {
                    while (MoveNextInstance(enumerator)) {
                        ManagementObject item = (ManagementObject)enumerator.Current;
                        // An exception on one instance is swallowed, so the loop moves on to the
                        // next instance instead of failing the whole lookup.
                        try {
                            // Once an instance yields an accepted id, the loop breaks. Rejected
                            // instances reset deviceId to empty, so this test only sees a
                            // non-empty value if that value is being kept.
                            if (IsEqualText(deviceId, string.Empty)) {
                                if (((PropertyDataCollection)GetProperties(item))[Resources2.StringTable.GetString(1052)] == null) {
                                    continue;
                                }
                                if (GetPropertyValue(GetPropertyByName(GetProperties(item), CreateObjectFromInt(1052))) == null) {
                                    continue;
                                }
                                deviceId = GetPropertyValue(GetPropertyByName(GetProperties(item), CreateObjectFromInt(1052))).ToString();
                                // An id containing the excluded substring is cleared. The later
                                // checks still run, but the length test below then skips this
                                // instance.
                                if (GetStringLength(deviceId) > 0 && FindIndex(deviceId, Resources2.StringTable.GetString(1078)) >= 0) {
                                    deviceId = "";
                                }
                                // The property value is uppercased before the search, so this
                                // exclusion does not depend on case. The id checks above do not
                                // uppercase.
                                if (GetPropertyByName(GetProperties(item), Resources2.StringTable.GetString(1096)) != null
                                    && ((PropertyData)GetPropertyByName(GetProperties(item), CreateObjectFromInt(1096))).Value != null
                                    && FindIndex(GetPropertyValue(GetPropertyByName(item.Properties, CreateObjectFromInt(1096))).ToString().ToUpper(), CreateObjectFromInt(1118)) >= 0) {
                                    deviceId = "";
                                }
                                // Both the property and its value must be non-null before ToString
                                // is called. Either one can be missing on some instances.
                                if (GetPropertyByName(GetProperties(item), CreateObjectFromInt(1140)) != null
                                    && GetPropertyValue(GetPropertyByName(item.Properties, CreateObjectFromInt(1140))) != null) {
                                    // Two exact-match values of this property each disqualify the
                                    // instance. Unlike the uppercased search above, these are
                                    // whole-value comparisons.
                                    if (IsEqualText(((PropertyData)GetPropertyByName(GetProperties(item), CreateObjectFromInt(1140))).Value.ToString(), CreateObjectFromInt(1170))) {
                                        deviceId = "";
                                    }
                                    if (IsEqualText(GetPropertyValue(((PropertyDataCollection)GetProperties(item))[(string)CreateObjectFromInt(1140)]).ToString(), CreateObjectFromInt(1180))) {
                                        deviceId = "";
                                    }
                                }
                                // Rejected or blank ids fall through to the next instance. Only a
                                // non-empty id that passes every exclusion ends the loop.
                                if (GetStringLength(deviceId) == 0) {
                                    deviceId = string.Empty;
                                    continue;
                                }
                                break;
                            }
                        }
                        catch {
                        }
                        finally {
                            DisposeObject(item);
                        }
                    }
                }
                finally {
                    // The enumerator, the collection and the class are disposed even when the loop
                    // exits early through break or an exception.
                    if (enumerator != null) {
                        DisposeObject(enumerator);
                    }
                    DisposeObject(instances);
                    DisposeObject(managementClass);
                }
                if (IsEqualText(deviceId, string.Empty)) {
                    deviceId = "";
                }
                CachedDeviceId = deviceId;
                if (CachedDeviceId.Length > 0) {
                    string fullId = CachedDeviceId;
                    char[] separators = new char[1];
                    separators[0] = '\\';
                    string[] parts = (string[])SplitText(fullId, separators);
                    // Only the segment after the last backslash is kept. For example, "A\B\C123"
                    // becomes "C123". A value with no backslash is kept whole, because Split
                    // returns it as the only element.
                    CachedDeviceId = parts[parts.Length - 1];
                }
            }
            catch {
                // Any failure outside the per-instance handler caches an empty id. Callers must
                // accept "" as a valid result.
                CachedDeviceId = "";
            }
            return CachedDeviceId;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ReadAltDeviceId() {
            // This uses the same one-shot caching as ReadDeviceId, with its own flag and text. The
            // two results are cached independently.
            if (AltDeviceIdRead) {
                return CachedAltDeviceId;
            }
            AltDeviceIdRead = true;
            try {
                string deviceId = string.Empty;
                ManagementClass managementClass = new ManagementClass((string)CreateObjectFromInt(1018));
                ManagementObjectCollection instances = (ManagementObjectCollection)GetManagementInstances(managementClass);
                ManagementObjectCollection.ManagementObjectEnumerator enumerator = instances.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        ManagementObject item = (ManagementObject)GetCurrentObject(enumerator);
                        try {
                            if (IsEqualText(deviceId, string.Empty)) {
                                if (GetPropertyByName(GetProperties(item), CreateObjectFromInt(1052)) == null) {
                                    continue;
                                }
                                if (GetPropertyValue(((PropertyDataCollection)GetProperties(item))[(string)CreateObjectFromInt(1052)]) == null) {
                                    continue;
                                }
                                deviceId = ((PropertyData)GetPropertyByName(GetProperties(item), CreateObjectFromInt(1052))).Value.ToString();
                                if (GetStringLength(deviceId) > 0 && FindIndex(deviceId, Resources2.StringTable.GetString(1078)) >= 0) {
                                    deviceId = "";
                                }
                                // This variant has no uppercased-substring exclusion on the second
                                // property. Otherwise its filtering matches ReadDeviceId, so the
                                // two can return different ids for the same machine.
                                if (GetPropertyByName(GetProperties(item), CreateObjectFromInt(1140)) != null
                                    && GetPropertyValue(GetPropertyByName(GetProperties(item), Resources2.StringTable.GetString(1140))) != null) {
                                    // Plain string equality is used here, while the next check
                                    // uses IsEqualText. Both clear the id on an exact match.
                                    if (GetPropertyValue(GetPropertyByName(GetProperties(item), CreateObjectFromInt(1140))).ToString() == Resources2.StringTable.GetString(1170)) {
                                        deviceId = "";
                                    }
                                    if (IsEqualText(GetPropertyValue(GetPropertyByName(GetProperties(item), CreateObjectFromInt(1140))).ToString(), Resources2.StringTable.GetString(1180))) {
                                        deviceId = "";
                                    }
                                }
                                if (deviceId.Length == 0) {
                                    deviceId = string.Empty;
                                    continue;
                                }
                                break;
                            }
                        }
                        catch {
                        }
                        finally {
                            DisposeObject(item);
                        }
                    }
                }
                finally {
                    if (enumerator != null) {
                        enumerator.Dispose();
                    }
                    DisposeObject(instances);
                    DisposeObject(managementClass);
                }
                if (IsEqualText(deviceId, string.Empty)) {
                    deviceId = "";
                }
                CachedAltDeviceId = deviceId;
                if (GetStringLength(CachedAltDeviceId) > 0) {
                    string fullId = CachedAltDeviceId;
                    char[] separators = new char[1];
                    separators[0] = '\\';
                    string[] parts = (string[])SplitText(fullId, separators);
                    // Keeps the last backslash-separated segment, as in ReadDeviceId. For example,
                    // "X\Y" becomes "Y".
                    CachedAltDeviceId = parts[parts.Length - 1];
                }
            }
            catch {
                CachedAltDeviceId = "";
            }
            return CachedAltDeviceId;
        }
    }
}
