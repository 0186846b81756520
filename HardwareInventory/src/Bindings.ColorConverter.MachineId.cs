using System;
using System.Collections;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;
using Resources2;

namespace HardwareInventory {
	internal sealed partial class Bindings
	{
		internal partial class ColorConverter
		{
			/// <summary>
			/// Fills DeviceIds and FourthSegmentList with short tags. Each tag is made from bytes 3
			/// and 11 of a converted byte array, formatted, joined and upper-cased. Lists only
			/// grow, and each tag is added only if it is not already present.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static void CollectDeviceIds()
			{
				// Guards against running twice; the flag is set before any work, so a second call
				// returns early even if the first one failed partway.
				if (IsActive)
				{
					return;
				}
				IsActive = true;
				// These two expected tags are computed outside any try block. An exception here
				// escapes to the caller with IsActive already true, so the lists are never filled
				// in this process.
				byte[] array = (byte[])ForwardSlaCopy(EncodingGetBytes(Encoding.Unicode, ForwardM8pf1()));
				ExpectedFirstSegment = array[3].ToString(StringTable.qSF0uBhgQ(996));
				ExpectedFirstSegment = (string)ConcatStrings(ExpectedFirstSegment, array[11].ToString(StringTable.qSF0uBhgQ(996)));
				ExpectedFirstSegment = (string)StringToUpper(ExpectedFirstSegment);
				byte[] array2 = StringTable.sla3J0lN9((byte[])EncodingGetBytes(GetUnicodeEncoding(), ForwardNtbFj()));
				q0raifxCd4 = array2[3].ToString(StringTable.qSF0uBhgQ(996));
				q0raifxCd4 = (string)ConcatStrings(q0raifxCd4, array2[11].ToString(StringTable.qSF0uBhgQ(996)));
				q0raifxCd4 = (string)StringToUpper(q0raifxCd4);
				try
				{
					string text = (string)ForwardOZnTQ();
					// Only a 12-character value that differs from the excluded string is tagged.
					// At 12 characters the Unicode encoding gives 24 bytes, so indexes 3 and 11
					// are in range.
					if (text != null && GetStringLength(text) == 12 && StringNotEquals(text, StringTable.qSF0uBhgQ(1710)))
					{
						byte[] array3 = (byte[])ForwardSlaCopy(EncodingGetBytes(Encoding.Unicode, text));
						string text2 = array3[3].ToString(StringTable.qSF0uBhgQ(996));
						text2 = (string)ConcatStrings(text2, array3[11].ToString(StringTable.qSF0uBhgQ(996)));
						text2 = (string)StringToUpper(text2);
						if (!ArrayListContains(DeviceIds, text2))
						{
							ArrayListAdd(DeviceIds, text2);
						}
					}
				}
				catch
				{
				}
				try
				{
					// Each adapter is handled in its own try below, so one bad entry is skipped
					// and the rest are still read.
					ManagementClass managementClass = new ManagementClass(StringTable.qSF0uBhgQ(1492));
					ManagementObjectCollection managementObjectCollection = (ManagementObjectCollection)GetManagementInstances(managementClass);
					ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetManagementEnumerator(managementObjectCollection);
					try
					{
						while (MoveNextManagement(enumerator))
						{
							ManagementObject managementObject = (ManagementObject)enumerator.Current;
							try
							{
								if (managementObject[StringTable.qSF0uBhgQ(1584)] == null)
								{
									continue;
								}
								// The matched substring is stripped before the length check, so
								// only the cleaned 12-character form counts.
								string text3 = (string)ReplaceInString(StringToUpper(GetManagementProperty(managementObject, StringTable.qSF0uBhgQ(1584)).ToString()), StringTable.qSF0uBhgQ(1608), "");
								if (GetStringLength(text3) != 12 || text3 == StringTable.qSF0uBhgQ(1710))
								{
									continue;
								}
								byte[] array4 = (byte[])ForwardSlaCopy(EncodingGetBytes(GetUnicodeEncoding(), text3));
								string text4 = array4[3].ToString(StringTable.qSF0uBhgQ(996));
								text4 = (string)ConcatStrings(text4, array4[11].ToString(StringTable.qSF0uBhgQ(996)));
								text4 = text4.ToUpper();
								if (!ArrayListContains(DeviceIds, text4))
								{
									ArrayListAdd(DeviceIds, text4);
								}
							}
							catch
							{
							}
						}
					}
					finally
					{
						// The enumerator holds management resources and is disposed even when the
						// loop throws.
						if (enumerator != null)
						{
							DisposeObject(enumerator);
						}
					}
				}
				catch
				{
				}
				// A failure in any of the three fixed sources skips everything after it in this
				// block, including both searches.
				try
				{
					byte[] array5 = StringTable.sla3J0lN9(((Encoding)GetUnicodeEncoding()).GetBytes((string)ForwardUwJ()));
					string text5 = array5[3].ToString(StringTable.qSF0uBhgQ(996));
					text5 = (string)ConcatStrings(text5, array5[11].ToString(StringTable.qSF0uBhgQ(996)));
					text5 = (string)StringToUpper(text5);
					if (!FourthSegmentList.Contains(text5))
					{
						ArrayListAdd(FourthSegmentList, text5);
					}
					byte[] array6 = (byte[])ForwardSlaCopy(EncodingGetBytes(GetUnicodeEncoding(), ForwardQhlF()));
					string text6 = array6[3].ToString(StringTable.qSF0uBhgQ(996));
					text6 = (string)ConcatStrings(text6, array6[11].ToString(StringTable.qSF0uBhgQ(996)));
					text6 = (string)StringToUpper(text6);
					if (!ArrayListContains(FourthSegmentList, text6))
					{
						ArrayListAdd(FourthSegmentList, text6);
					}
					byte[] array7 = (byte[])ForwardSlaCopy(EncodingGetBytes(GetUnicodeEncoding(), ForwardZa8()));
					string text7 = array7[3].ToString(StringTable.qSF0uBhgQ(996));
					text7 = (string)ConcatStrings(text7, array7[11].ToString(StringTable.qSF0uBhgQ(996)));
					text7 = (string)StringToUpper(text7);
					if (!FourthSegmentList.Contains(text7))
					{
						ArrayListAdd(FourthSegmentList, text7);
					}
					try
					{
						ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(StringTable.qSF0uBhgQ(1192));
						ManagementObjectCollection.ManagementObjectEnumerator enumerator2 = (ManagementObjectCollection.ManagementObjectEnumerator)GetManagementEnumerator(GetManagementSearchResults(managementObjectSearcher));
						try
						{
							while (enumerator2.MoveNext())
							{
								ManagementObject managementObject2 = (ManagementObject)GetManagementCurrent(enumerator2);
								if (GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1254)) == null)
								{
									continue;
								}
								if (managementObject2[StringTable.qSF0uBhgQ(1140)] == null)
								{
									continue;
								}
								// Skips entries whose checked property equals either of the two
								// excluded values; both must differ for the entry to be kept.
								if (!(GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1140)).ToString() != StringTable.qSF0uBhgQ(1170)) || !StringNotEquals(GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1140)).ToString(), StringTable.qSF0uBhgQ(1180)))
								{
									continue;
								}
								bool flag = true;
								// Entries whose optional property matches the excluded value are
								// left out; a missing property does not exclude the entry.
								if (managementObject2[StringTable.qSF0uBhgQ(1096)] != null && StringEquals(GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1096)).ToString(), StringTable.qSF0uBhgQ(1274)))
								{
									flag = false;
								}
								if (!flag)
								{
									continue;
								}
								if (managementObject2[StringTable.qSF0uBhgQ(1308)] == null)
								{
									continue;
								}
								object obj = GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1308));
								if (obj == null)
								{
									continue;
								}
								// Blank values, and values starting with the control character 31,
								// are skipped before hashing. Because the check is done on the
								// untrimmed value, a leading space lets such a value through to
								// the trim below.
								if ((string)TrimString(obj.ToString()) == string.Empty || StringCharAt(obj.ToString(), 0) == CharFromInt(31))
								{
									continue;
								}
								string text8 = (string)TrimString(obj.ToString());
								if (text8.Length <= 0)
								{
									continue;
								}
								byte[] array8 = StringTable.sla3J0lN9((byte[])EncodingGetBytes(GetUnicodeEncoding(), text8));
								text8 = array8[3].ToString(StringTable.qSF0uBhgQ(996));
								text8 = (string)ConcatStrings(text8, array8[11].ToString(StringTable.qSF0uBhgQ(996)));
								text8 = text8.ToUpper();
								if (ArrayListContains(FourthSegmentList, text8))
								{
									continue;
								}
								ArrayListAdd(FourthSegmentList, text8);
							}
						}
						finally
						{
							if (enumerator2 != null)
							{
								((IDisposable)enumerator2).Dispose();
							}
						}
						// This second search reuses the outer try, so a failure here leaves the
						// tags from the first search in place.
						managementObjectSearcher = new ManagementObjectSearcher(StringTable.qSF0uBhgQ(1336));
						ManagementObjectCollection managementObjectCollection2 = (ManagementObjectCollection)GetManagementSearchResults(managementObjectSearcher);
						ManagementObjectCollection.ManagementObjectEnumerator enumerator3 = (ManagementObjectCollection.ManagementObjectEnumerator)GetManagementEnumerator(managementObjectCollection2);
						try
						{
							while (MoveNextManagement(enumerator3))
							{
								ManagementObject managementObject3 = (ManagementObject)GetManagementCurrent(enumerator3);
								if (GetManagementProperty(managementObject3, StringTable.qSF0uBhgQ(1308)) == null)
								{
									continue;
								}
								object obj2 = GetManagementProperty(managementObject3, StringTable.qSF0uBhgQ(1308));
								if (obj2 == null)
								{
									continue;
								}
								if (StringEquals(obj2.ToString(), string.Empty))
								{
									continue;
								}
								if (obj2.ToString()[0] == CharFromInt(31))
								{
									continue;
								}
								// The substring is removed after trimming; a value made only of
								// that substring ends up empty and is skipped.
								string text9 = (string)ReplaceInString(TrimString(obj2.ToString()), StringTable.qSF0uBhgQ(320), "");
								if (text9.Length <= 0)
								{
									continue;
								}
								byte[] array9 = StringTable.sla3J0lN9((byte[])EncodingGetBytes(GetUnicodeEncoding(), text9));
								text9 = array9[3].ToString(StringTable.qSF0uBhgQ(996));
								text9 += array9[11].ToString(StringTable.qSF0uBhgQ(996));
								text9 = text9.ToUpper();
								if (ArrayListContains(FourthSegmentList, text9))
								{
									continue;
								}
								ArrayListAdd(FourthSegmentList, text9);
							}
						}
						finally
						{
							if (enumerator3 != null)
							{
								((IDisposable)enumerator3).Dispose();
							}
						}
					}
					catch
					{
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// Returns the cached identifier once built, so the session, hash and formatting steps
			/// run at most once per successful build and the result stays the same for the process.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static string GetMachineId()
			{
				if (GetStringLength(IUmace1qpV) > 0)
				{
					return IUmace1qpV;
				}
				try
				{
					// The four flags choose what goes into the session string; both byte arrays
					// below come from this one string, so changing any flag changes the whole
					// identifier.
					string text = (string)CreateSession(true, true, true, false);
					// Taken before ResetProvider runs, so this value does not depend on the
					// provider state that HashText uses.
					byte[] array = (byte[])DecodeText(text);
					ResetProvider();
					byte[] array2 = (byte[])HashText(text);
					text = "";
					// Bytes from HashText come first, then those from DecodeText; swapping the two
					// loops gives a different identifier for the same machine.
					for (int i = 0; i < array2.Length; i++)
					{
						text = (string)ConcatStrings(text, array2[i].ToString(StringTable.qSF0uBhgQ(996)));
					}
					for (int j = 0; j < array.Length; j++)
					{
						text = (string)ConcatStrings(text, array[j].ToString(StringTable.qSF0uBhgQ(996)));
					}
					// Needs at least 20 characters. If it is shorter, Substring throws and the
					// catch stores the fallback value, which is then cached like a real
					// identifier.
					text = (string)SliceText(text, 0, 20);
					// Builds five groups of four characters with a separator between them. For
					// example, text "ABCDEFGHIJKLMNOPQRST" becomes ABCD, EFGH, IJKL, MNOP and
					// QRST, joined in that order.
					string[] array3 = new string[9];
					array3[0] = text.Substring(0, 4);
					array3[1] = StringTable.qSF0uBhgQ(990);
					array3[2] = (string)SliceText(text, 4, 4);
					array3[3] = StringTable.qSF0uBhgQ(990);
					array3[4] = (string)SliceText(text, 8, 4);
					array3[5] = StringTable.qSF0uBhgQ(990);
					array3[6] = (string)SliceText(text, 12, 4);
					array3[7] = StringTable.qSF0uBhgQ(990);
					array3[8] = (string)SliceText(text, 16, 4);
					text = (string)JoinStrings(array3);
					IUmace1qpV = text;
				}
				catch
				{
					// Any failure caches this fixed value, so later calls return it and never try
					// the build again.
					IUmace1qpV = StringTable.qSF0uBhgQ(1738);
				}
				return IUmace1qpV;
			}

			/// <summary>
			/// Runs the bootstrap and the deferred action before any field is set, then starts with
			/// an empty cache and empty lists.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			static ColorConverter()
			{
				Monitor.Bootstrap2.kLjw4iIsCLsZtxc4lksN0j();
				RunDeferredAction();
				IUmace1qpV = "";
				IsRegistered = true;
				IsActivated = true;
				r6RaldS53t = true;
				IsLocked = false;
				ExpectedFirstSegment = "";
				q0raifxCd4 = "";
				DeviceIds = new ArrayList();
				FourthSegmentList = new ArrayList();
				IsActive = false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object CreateSession(bool first, bool second, bool third, bool fourth)
			{
				return Bindings.BuildFlagString(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object DecodeText(object text)
			{
				return Bindings.ComputeSha256Bytes((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void ResetProvider()
			{
				Bindings.ByteCodec.InitializeDefault();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object HashText(object text)
			{
				return Bindings.ByteCodec.ComputeHash((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return StringTable.qSF0uBhgQ(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ConcatStrings(object first, object second)
			{
				return string.Concat((string)first, (string)second);
			}

			/// <summary>
			/// Throws if start plus length runs past the end; GetMachineId depends on the catch for
			/// that case.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object SliceText(object text, int start, int length)
			{
				return ((string)text).Substring(start, length);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object JoinStrings(object parts)
			{
				return string.Concat((string[])parts);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsAvailable()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool IsUnavailable()
			{
				return false;
			}
		}
	}
}
