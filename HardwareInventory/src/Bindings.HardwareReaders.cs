using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSerialNumber()
        {
            if (Bindings.CachedFlagSlot03)
            {
                return Bindings.CachedTextSlot03;
            }
            // The flag is set before the lookup, so a failed or empty lookup is never retried. Any
            // later call returns whatever the slot holds, which may be empty.
            Bindings.CachedFlagSlot03 = true;
            try
            {
                ArrayList arrayList = new ArrayList();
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
                    // Entries whose value for key 1096 equals the 1274 text are dropped. A missing
                    // value does not drop the entry.
                    bool flag = true;
                    if (managementObject[(string)Bindings.CreateObjectFromInt(1096)] != null)
                    {
                        if (managementObject[(string)Bindings.CreateObjectFromInt(1096)].ToString() == (string)Bindings.CreateObjectFromInt(1274))
                        {
                            flag = false;
                        }
                    }
                    if (!flag)
                    {
                        continue;
                    }
                    object obj2 = managementObject[(string)Bindings.CreateObjectFromInt(1308)];
                    if (obj2 != null)
                    {
                        // A value is used directly only if it is non-blank after trimming and its
                        // first character is not the IntToChar(31) marker. Otherwise the device's
                        // key is kept for the second lookup.
                        if (obj2.ToString().Trim() != string.Empty && obj2.ToString()[0] != Bindings.IntToChar(31))
                        {
                            Bindings.CachedTextSlot03 = obj2.ToString().Trim();
                            return Bindings.CachedTextSlot03;
                        }
                    }
                    // Reached only when the entry passed the filters but its own value was
                    // unusable. Its key is then matched against the second query below.
                    arrayList.Add(managementObject[(string)Bindings.CreateObjectFromInt(1254)].ToString());
                }
                // The collection is fetched once and enumerated again for every candidate key.
                // With n candidates it is walked up to n times.
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1336));
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                foreach (string text in arrayList)
                {
                    foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                    {
                        ManagementObject managementObject2 = (ManagementObject)managementBaseObject;
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1406)] == null)
                        {
                            continue;
                        }
                        string text2 = managementObject2[Resources2.StringTable.GetString(1406)].ToString();
                        if (text2 != text)
                        {
                            continue;
                        }
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1308)] == null)
                        {
                            continue;
                        }
                        object obj3 = managementObject2[(string)Bindings.CreateObjectFromInt(1308)];
                        if (obj3 == null || obj3.ToString() == string.Empty || obj3.ToString()[0] == Bindings.IntToChar(31))
                        {
                            // Only the first matching entry is looked at for this candidate. If
                            // its value is unusable, the search moves on to the next candidate
                            // instead of trying other entries with the same key.
                            break;
                        }
                        // Besides trimming, this strips every occurrence of the
                        // CreateObjectFromInt(320) text. GetProductId returns the same kind of
                        // value without that removal.
                        Bindings.CachedTextSlot03 = obj3.ToString().Trim().Replace((string)Bindings.CreateObjectFromInt(320), "");
                        return Bindings.CachedTextSlot03;
                    }
                }
            }
            catch
            {
                // Any query failure leaves the slot empty. Because the flag is already set, the
                // empty string is returned from then on.
                Bindings.CachedTextSlot03 = "";
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMachineId()
        {
            // Same cache-first pattern. The value is computed at most once per process, even when
            // it comes from the fallback.
            if (Bindings.CachedFlagSlot04)
            {
                return Bindings.CachedTextSlot04;
            }
            Bindings.CachedFlagSlot04 = true;
            try
            {
                Bindings.CachedTextSlot04 = (string)Bindings.LoadCollection();
            }
            catch
            {
                // If LoadCollection throws, the fixed CreateObjectFromInt(1416) text is cached in
                // place of a looked-up value.
                Bindings.CachedTextSlot04 = (string)Bindings.CreateObjectFromInt(1416);
            }
            return Bindings.CachedTextSlot04;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetProductId()
        {
            if (Bindings.CachedFlagSlot05)
            {
                return Bindings.CachedTextSlot05;
            }
            // Like GetSerialNumber, but nothing is taken from the first query's own value. A
            // result can come only from the second query.
            Bindings.CachedFlagSlot05 = true;
            try
            {
                ArrayList arrayList = new ArrayList();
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
                    arrayList.Add(managementObject[(string)Bindings.CreateObjectFromInt(1254)].ToString());
                }
                ManagementObjectCollection managementObjectCollection = new ManagementObjectSearcher((string)Bindings.CreateObjectFromInt(1336)).Get();
                foreach (object obj in arrayList)
                {
                    string text = (string)obj;
                    foreach (ManagementObject managementObject2 in managementObjectCollection)
                    {
                        if (managementObject2[(string)Bindings.CreateObjectFromInt(1406)] == null)
                        {
                            continue;
                        }
                        if (!(managementObject2[Resources2.StringTable.GetString(1406)].ToString() == text))
                        {
                            continue;
                        }
                        if (managementObject2[Resources2.StringTable.GetString(1308)] == null)
                        {
                            continue;
                        }
                        object obj3 = managementObject2[(string)Bindings.CreateObjectFromInt(1308)];
                        // A null, empty or marker-prefixed value ends the search for this
                        // candidate. The match loop is left rather than continued.
                        if (obj3 == null || obj3.ToString() == string.Empty || obj3.ToString()[0] == Bindings.IntToChar(31))
                        {
                            break;
                        }
                        Bindings.CachedTextSlot05 = obj3.ToString().Trim();
                        return Bindings.CachedTextSlot05;
                    }
                }
            }
            catch
            {
                Bindings.CachedTextSlot05 = "";
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBiosVersion()
        {
            if (Bindings.CachedFlagSlot06)
            {
                return Bindings.CachedTextSlot06;
            }
            // Unlike the slots above, the flag here is set only after the lookup. If an exception
            // escapes, the flag is still set and the slot keeps its previous content.
            try
            {
                string text = string.Empty;
                foreach (ManagementObject managementObject in new ManagementClass((string)Bindings.CreateObjectFromInt(908)).GetInstances())
                {
                    // Instances are tried in order until one yields a non-empty value. A throwing
                    // property read is swallowed, and the next instance is tried.
                    if (text == string.Empty)
                    {
                        try
                        {
                            text = managementObject.Properties[Resources2.StringTable.GetString(964)].Value.ToString();
                            if (text.Length != 0)
                            {
                                break;
                            }
                            // Explicitly resets to empty so the next instance is still tried.
                            text = string.Empty;
                        }
                        catch
                        {
                        }
                    }
                }
                Bindings.CachedTextSlot06 = text;
            }
            catch
            {
            }
            Bindings.CachedFlagSlot06 = true;
            return Bindings.CachedTextSlot06;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetMBoardID()
        {
            // Failures inside the loop are ignored. An empty result is still cached and never
            // looked up again.
            if (!Bindings.CachedFlagSlot07)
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
                Bindings.CachedTextSlot07 = text;
                Bindings.CachedFlagSlot07 = true;
            }
            if (Bindings.CachedTextSlot07 == string.Empty)
            {
                Bindings.CachedTextSlot07 = "";
            }
            return Bindings.CachedTextSlot07;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetModel()
        {
            if (!Bindings.CachedFlagSlot08)
            {
                try
                {
                    string text = string.Empty;
                    // The loop stops at the first instance that produced a non-empty text.
                    // Instances whose 1562 flag is false or missing are skipped.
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
                                // The 1562 value is unboxed as bool. A non-bool value throws, and
                                // the inner catch skips that instance.
                                if ((bool)managementObject[(string)Bindings.CreateObjectFromInt(1562)] && managementObject[Resources2.StringTable.GetString(1584)] != null)
                                {
                                    text = managementObject[Resources2.StringTable.GetString(1584)].ToString();
                                    // Every occurrence of the 1608 text is removed from the model
                                    // value.
                                    text = text.Replace((string)Bindings.CreateObjectFromInt(1608), "");
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    Bindings.CachedTextSlot08 = text;
                }
                catch
                {
                }
                // The flag is set even if the outer query threw, so the lookup runs at most once.
                Bindings.CachedFlagSlot08 = true;
            }
            if (Bindings.CachedTextSlot08 == string.Empty)
            {
                // An empty lookup result is replaced by this fixed text and cached. This method
                // therefore never returns an empty string.
                Bindings.CachedTextSlot08 = "/4HxbPVyPxtgN78lo1ZeZw==";
            }
            return Bindings.CachedTextSlot08;
        }
    }
}
