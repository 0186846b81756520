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
            internal static string MachineId;
            internal static bool IsRegistered;
            internal static bool IsActivated;
            internal static bool r6RaldS53t;
            internal static bool IsLocked;
            internal static string ExpectedFirstSegment;
            internal static string MarkerTag;
            /// <summary>
            /// ArrayList Contains compares with Equals, so strings in these lists match by content.
            /// </summary>
            internal static ArrayList DeviceIds;
            internal static ArrayList FourthSegmentList;

            /// <summary>
            /// Set once CollectDeviceIds has run.
            /// </summary>
            internal static bool IsActive;

            // The hardware sources CollectDeviceIds reads.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardMachineId() { return Bindings.GetMachineId(); }

            /// <summary>
            /// NoInlining keeps each forwarder a separate call that the JIT never folds into its
            /// caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardSerialNumber() { return Bindings.GetSerialNumber(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardProductId() { return Bindings.GetProductId(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardMBoardId() { return Bindings.GetMBoardID(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardModel() { return Bindings.GetModel(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardMarker() { return Bindings.LoadMarker(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void RunDeferredAction() { global::Bootstrap.Bootstrapper.Warmup(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ForwardDigest(object data) { return Resources2.StringTable.sla3J0lN9((byte[])data); }

            /// <summary>
            /// ToUpper uses the current culture, so the same text can give different results under
            /// different cultures.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object StringToUpper(object text) { return ((string)text).ToUpper(); }

            /// <summary>
            /// String equality is ordinal and by content; two nulls are equal.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool StringNotEquals(object left, object right) { return (string)left != (string)right; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool ArrayListContains(object list, object item) { return ((ArrayList)list).Contains(item); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ArrayListAdd(object list, object item) { return ((ArrayList)list).Add(item); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementSearchResults(object searcher) { return ((ManagementObjectSearcher)searcher).Get(); }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetManagementProperty(object item, object name) { return ((ManagementBaseObject)item)[(string)name]; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object TrimString(object text) { return ((string)text).Trim(); }

            /// <summary>
            /// Throws IndexOutOfRangeException when index is outside the string.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static char StringCharAt(object text, int index) { return ((string)text)[index]; }

            /// <summary>
            /// A null oldValue throws ArgumentNullException, and an empty one throws
            /// ArgumentException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceInString(object text, object oldValue, object newValue) { return ((string)text).Replace((string)oldValue, (string)newValue); }
        }
    }
}
