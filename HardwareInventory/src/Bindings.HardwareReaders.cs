/*
 * Reads several hardware identifiers through System.Management and caches each one in a static
 * field of Bindings, so WMI is asked at most once per reader. Each reader pairs a Read flag with a
 * Cached field: the first call does the lookup and later calls return the cached string. Query
 * strings, class paths and property names are fetched by integer id from CreateObjectFromInt or
 * Resources2.StringTable. GetSerialNumber and GetProductId share a two-pass scheme: entries from a
 * first query that pass filters supply key strings, which are then matched against a property on
 * the objects of a second query.
 */
using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        /// <summary>
        /// Takes the first usable value of property 1308. First-pass entries are skipped if they
        /// lack property 1254 or 1140, if 1140 equals the 1170 or 1180 text, or if 1096 equals the
        /// 1274 text. A surviving entry's own 1308 value is returned trimmed when it is usable;
        /// otherwise its 1254 key is saved for the second pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSerialNumber()
        {
            // Once the flag is set, WMI is not queried again for the process lifetime.
            if (Bindings.SerialNumberRead)
            {
                return Bindings.CachedSerialNumber;
            }
            // The flag is set before the lookup, so a failed or empty lookup is never retried. Any
            // later call returns whatever the cache holds, which may be empty.
            Bindings.SerialNumberRead = true;
            try
            {
                ArrayList candidateKeys = new ArrayList();
                foreach (ManagementObject managementObject in new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1192)).Get())
                {
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1254)] == null)
                    {
                        continue;
                    }
                    if (managementObject[Resources2.StringTable.GetString(1140)] == null)
                    {
                        continue;
                    }
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1140)].ToString() == (string)Bindings.CreateObjectFromInt(1170))
                    {
                        continue;
                    }
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1140)].ToString() == (string)Bindings.CreateObjectFromInt(1180))
                    {
                        continue;
                    }
                    bool keepEntry = true;
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1096)] != null)
                    {
                        if (managementObject[(string)Bindings.CreateObjectFromInt(1096)].ToString() == (string)Bindings.CreateObjectFromInt(1274))
                        {
                            keepEntry = false;
                        }
                    }
                    if (!keepEntry)
                    {
                        continue;
                    }
                    object value = managementObject[(string)Bindings.CreateObjectFromInt(1308)];
                    if (value != null)
                    {
                        // The blank test trims the value, but the first-character test looks at
                        // the untrimmed value, so a leading space decides that test rather than
                        // the first visible character.
                        if (value.ToString().Trim() != string.Empty && value.ToString()[0] != Bindings.IntToChar(31))
                        {
                            Bindings.CachedSerialNumber = value.ToString().Trim();
                            return Bindings.CachedSerialNumber;
                        }
                    }
                    // Only entries that passed every filter but had no usable value of their own
                    // reach this line, so the key list keeps first-query order.
                    candidateKeys.Add(managementObject[(string)Bindings.CreateObjectFromInt(1254)].ToString());
                }
                // The second query runs once, and its collection is enumerated again for each
                // candidate key. The first key, in list order, with a usable match wins.
                ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1336)).Get();
                foreach (string candidateKey in candidateKeys)
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                    {
                        ManagementObject managementObject2 = (ManagementObject)managementBaseObject;
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1406)] == null)
                        {
                            continue;
                        }
                        string key = managementObject2[Resources2.StringTable.GetString(1406)].ToString();
                        if (key != candidateKey)
                        {
                            continue;
                        }
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1308)] == null)
                        {
                            continue;
                        }
                        object matchValue = managementObject2[(string)Bindings.CreateObjectFromInt(1308)];
                        // A matching object with an empty or rejected value ends the search for
                        // this key, and further objects carrying the same key are not examined.
                        if (matchValue == null || matchValue.ToString() == string.Empty || matchValue.ToString()[0] == Bindings.IntToChar(31))
                        {
                            break;
                        }
                        // Unlike the first pass, every occurrence of the 1320 text is also
                        // stripped from the trimmed value.
                        Bindings.CachedSerialNumber = matchValue.ToString().Trim().Replace((string)Bindings.CreateObjectFromInt(320), "");
                        return Bindings.CachedSerialNumber;
                    }
                }
            }
            catch
            {
                // Any query failure leaves the cache empty. Because the flag is already set, the
                // empty string is returned from then on.
                Bindings.CachedSerialNumber = "";
            }
            // On this no-match path the cache is not assigned. Later calls therefore return
            // whatever the field held before, not this literal.
            return "";
        }

        /// <summary>
        /// The lookup is delegated entirely to LoadMachineName, whose result is cast to string.
        /// Because the flag is set first, a throwing lookup is attempted once and its fallback text
        /// is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMachineId()
        {
            if (Bindings.MachineIdRead)
            {
                return Bindings.CachedMachineId;
            }
            Bindings.MachineIdRead = true;
            try
            {
                Bindings.CachedMachineId = (string)Bindings.LoadMachineName();
            }
            catch
            {
                // If LoadMachineName throws, the fixed CreateObjectFromInt(1416) text is cached in
                // place of a looked-up value.
                Bindings.CachedMachineId = (string)Bindings.CreateObjectFromInt(1416);
            }
            return Bindings.CachedMachineId;
        }

        /// <summary>
        /// Uses the same two-pass scheme as GetSerialNumber with two differences. The first pass
        /// has no 1096 filter and never reads 1308 from its own entries, so every filtered entry
        /// becomes a candidate key. The matched value is only trimmed, with no text removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetProductId()
        {
            if (Bindings.ProductIdRead)
            {
                return Bindings.CachedProductId;
            }
            Bindings.ProductIdRead = true;
            try
            {
                ArrayList candidateKeys = new ArrayList();
                foreach (ManagementObject managementObject in new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1192)).Get())
                {
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1254)] == null)
                    {
                        continue;
                    }
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1140)] == null)
                    {
                        continue;
                    }
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1140)].ToString() == (string)Bindings.CreateObjectFromInt(1170))
                    {
                        continue;
                    }
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1140)].ToString() == (string)Bindings.CreateObjectFromInt(1180))
                    {
                        continue;
                    }
                    candidateKeys.Add(managementObject[(string)Bindings.CreateObjectFromInt(1254)].ToString());
                }
                ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1336)).Get();
                foreach (object candidate in candidateKeys)
                {
                    string candidateKey = (string)candidate;
                    foreach (ManagementObject managementObject2 in managementObjectCollection)
                    {
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1406)] == null)
                        {
                            continue;
                        }
                        if (!(managementObject2[Resources2.StringTable.GetString(1406)].ToString() == candidateKey))
                        {
                            continue;
                        }
                        if (managementObject2[Resources2.StringTable.GetString(1308)] == null)
                        {
                            continue;
                        }
                        object matchValue = managementObject2[(string)Bindings.CreateObjectFromInt(1308)];
                        if (matchValue == null || matchValue.ToString() == string.Empty || matchValue.ToString()[0] == Bindings.IntToChar(31))
                        {
                            // As in GetSerialNumber, an unusable value for a matched key moves
                            // straight on to the next key.
                            break;
                        }
                        Bindings.CachedProductId = matchValue.ToString().Trim();
                        return Bindings.CachedProductId;
                    }
                }
            }
            catch
            {
                Bindings.CachedProductId = "";
            }
            // Same as the serial reader: without a match the cache is not assigned here, so later
            // calls return the field's prior content.
            return "";
        }

        /// <summary>
        /// Enumerates instances of class 908 and returns the first non-empty value of property 964.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBiosVersion()
        {
            if (Bindings.BiosVersionRead)
            {
                return Bindings.CachedBiosVersion;
            }
            // Unlike the readers above, the flag here is set only after the lookup. If an exception
            // escapes, the flag is still set and the cache keeps its previous content.
            try
            {
                string text = string.Empty;
                foreach (ManagementObject managementObject in new ManagementClass((string)Bindings.CreateObjectFromInt(908)).GetInstances())
                {
                    if (text == string.Empty)
                    {
                        // The inner catch skips one bad instance and moves on to the next. A null
                        // property Value makes ToString throw, for example.
                        try
                        {
                            text = managementObject.Properties[Resources2.StringTable.GetString(964)].Value.ToString();
                            if (text.Length != 0)
                            {
                                break;
                            }
                            text = string.Empty;
                        }
                        catch
                        {
                        }
                    }
                }
                // If no instance yields text, the empty string is cached and returned on every
                // later call.
                Bindings.CachedBiosVersion = text;
            }
            catch
            {
            }
            Bindings.BiosVersionRead = true;
            return Bindings.CachedBiosVersion;
        }

        /// <summary>
        /// Reads property 1308 from instances of class 1450 and keeps the first non-empty value.
        /// Both failure levels are swallowed, so the cache is always assigned, possibly with an
        /// empty string, before the flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMBoardID()
        {
            if (!Bindings.MBoardIdRead)
            {
                string text = string.Empty;
                try
                {
                    foreach (ManagementObject managementObject in new ManagementClass((string)Bindings.CreateObjectFromInt(1450)).GetInstances())
                    {
                        if (text == string.Empty)
                        {
                            try
                            {
                                // GetPropertyValue throws for an unknown property, and ToString
                                // throws on a null value. Both are caught per instance, so the
                                // loop goes on.
                                text = managementObject.GetPropertyValue((string)Bindings.CreateObjectFromInt(1308)).ToString();
                                if (text.Length != 0)
                                {
                                    break;
                                }
                                text = string.Empty;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
                Bindings.CachedMBoardId = text;
                Bindings.MBoardIdRead = true;
            }
            if (Bindings.CachedMBoardId == string.Empty)
            {
                Bindings.CachedMBoardId = "";
            }
            return Bindings.CachedMBoardId;
        }

        /// <summary>
        /// Searches instances of class 1492 for one whose property 1562 is true and whose property
        /// 1584 is present. It takes 1584 with every 1608 text removed. If that removal leaves an
        /// empty string, the search goes on to the next instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetModel()
        {
            if (!Bindings.ModelRead)
            {
                try
                {
                    string text = string.Empty;
                    foreach (ManagementObject managementObject in new ManagementClass(Resources2.StringTable.GetString(1492)).GetInstances())
                    {
                        if (!(text == string.Empty))
                        {
                            break;
                        }
                        try
                        {
                            if (managementObject[(string)Bindings.CreateObjectFromInt(1562)] != null)
                            {
                                // The cast throws if property 1562 is not a boxed bool, and the
                                // inner catch then skips that instance.
                                if ((bool)managementObject[(string)Bindings.CreateObjectFromInt(1562)] && managementObject[Resources2.StringTable.GetString(1584)] != null)
                                {
                                    text = managementObject[Resources2.StringTable.GetString(1584)].ToString();
                                    text = text.Replace((string)Bindings.CreateObjectFromInt(1608), "");
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // If enumeration itself throws, this assignment is skipped, but the flag is
                    // still set below, so the cache keeps its earlier content.
                    Bindings.CachedModel = text;
                }
                catch
                {
                }
                Bindings.ModelRead = true;
            }
            // An empty result is replaced by the fixed literal, and the literal is stored in the
            // cache, so later calls return it too. A null cache is not replaced by this check.
            if (Bindings.CachedModel == string.Empty)
            {
                Bindings.CachedModel = "/4HxbPVyPxtgN78lo1ZeZw==";
            }
            return Bindings.CachedModel;
        }
    }
}
