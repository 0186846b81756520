using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        internal partial class ColorConverter
        {
            /// <summary>
            /// The machine id once built; empty until then.
            /// </summary>
            internal static string IUmace1qpV;
            internal static bool IsRegistered;
            internal static bool IsActivated;
            internal static bool r6RaldS53t;
            internal static bool IsLocked;
            internal static string ExpectedFirstSegment;
            internal static string q0raifxCd4;
            internal static ArrayList DeviceIds;
            internal static ArrayList FourthSegmentList;

            /// <summary>
            /// Set once CollectDeviceIds has run.
            /// </summary>
            internal static bool IsActive;

            // The hardware sources CollectDeviceIds reads.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardM8pf1() { return Bindings.GetMachineId(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardUwJ() { return Bindings.GetSerialNumber(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardQhlF() { return Bindings.GetProductId(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardZa8() { return Bindings.GetMBoardID(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardOZnTQ() { return Bindings.GetModel(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardNtbFj() { return Bindings.ntbFjKOcXA(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunDeferredAction() { global::Bootstrap.Bootstrapper.Warmup(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardSlaCopy(object data) { return Resources2.StringTable.sla3J0lN9((byte[])data); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object EncodingGetBytes(object encoding, object text) { return ((Encoding)encoding).GetBytes((string)text); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object StringToUpper(object text) { return ((string)text).ToUpper(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringEquals(object left, object right) { return (string)left == (string)right; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringNotEquals(object left, object right) { return (string)left != (string)right; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ArrayListContains(object list, object item) { return ((ArrayList)list).Contains(item); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ArrayListAdd(object list, object item) { return ((ArrayList)list).Add(item); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementEnumerator(object collection) { return ((ManagementObjectCollection)collection).GetEnumerator(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool MoveNextManagement(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).MoveNext(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementCurrent(object enumerator) { return ((ManagementObjectCollection.ManagementObjectEnumerator)enumerator).Current; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementSearchResults(object searcher) { return ((ManagementObjectSearcher)searcher).Get(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementProperty(object item, object name) { return ((ManagementBaseObject)item)[(string)name]; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimString(object text) { return ((string)text).Trim(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char StringCharAt(object text, int index) { return ((string)text)[index]; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char CharFromInt(int value) { return (char)value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceInString(object text, object oldValue, object newValue) { return ((string)text).Replace((string)oldValue, (string)newValue); }
        }
    }
}
