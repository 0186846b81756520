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
				byte[] machineIdBytes = (byte[])ForwardDigest(GetEncodedBytes(Encoding.Unicode, ForwardMachineId()));
				ExpectedFirstSegment = machineIdBytes[3].ToString(StringTable.qSF0uBhgQ(996));
				ExpectedFirstSegment = (string)ConcatStrings(ExpectedFirstSegment, machineIdBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
				ExpectedFirstSegment = (string)StringToUpper(ExpectedFirstSegment);
				byte[] markerBytes = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), ForwardMarker()));
				MarkerTag = markerBytes[3].ToString(StringTable.qSF0uBhgQ(996));
				MarkerTag = (string)ConcatStrings(MarkerTag, markerBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
				MarkerTag = (string)StringToUpper(MarkerTag);
				try
				{
					string model = (string)ForwardModel();
					// Only a 12-character value that differs from the excluded string is tagged.
					// At 12 characters the Unicode encoding gives 24 bytes, so indexes 3 and 11
					// are in range.
					if (model != null && GetStringLength(model) == 12 && StringNotEquals(model, StringTable.qSF0uBhgQ(1710)))
					{
						byte[] modelBytes = (byte[])ForwardDigest(GetEncodedBytes(Encoding.Unicode, model));
						string modelTag = modelBytes[3].ToString(StringTable.qSF0uBhgQ(996));
						modelTag = (string)ConcatStrings(modelTag, modelBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
						modelTag = (string)StringToUpper(modelTag);
						if (!ArrayListContains(DeviceIds, modelTag))
						{
							ArrayListAdd(DeviceIds, modelTag);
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
					ManagementObjectCollection.ManagementObjectEnumerator enumerator = (ManagementObjectCollection.ManagementObjectEnumerator)GetInstanceEnumerator(managementObjectCollection);
					try
					{
						while (MoveNextInstance(enumerator))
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
								string adapterValue = (string)ReplaceInString(StringToUpper(GetManagementProperty(managementObject, StringTable.qSF0uBhgQ(1584)).ToString()), StringTable.qSF0uBhgQ(1608), "");
								if (GetStringLength(adapterValue) != 12 || adapterValue == StringTable.qSF0uBhgQ(1710))
								{
									continue;
								}
								byte[] adapterBytes = (byte[])ForwardDigest(GetEncodedBytes(GetUnicodeEncoding(), adapterValue));
								string adapterTag = adapterBytes[3].ToString(StringTable.qSF0uBhgQ(996));
								adapterTag = (string)ConcatStrings(adapterTag, adapterBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
								adapterTag = adapterTag.ToUpper();
								if (!ArrayListContains(DeviceIds, adapterTag))
								{
									ArrayListAdd(DeviceIds, adapterTag);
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
					byte[] serialNumberBytes = StringTable.sla3J0lN9(((Encoding)GetUnicodeEncoding()).GetBytes((string)ForwardSerialNumber()));
					string serialNumberTag = serialNumberBytes[3].ToString(StringTable.qSF0uBhgQ(996));
					serialNumberTag = (string)ConcatStrings(serialNumberTag, serialNumberBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
					serialNumberTag = (string)StringToUpper(serialNumberTag);
					if (!FourthSegmentList.Contains(serialNumberTag))
					{
						ArrayListAdd(FourthSegmentList, serialNumberTag);
					}
					byte[] productIdBytes = (byte[])ForwardDigest(GetEncodedBytes(GetUnicodeEncoding(), ForwardProductId()));
					string productIdTag = productIdBytes[3].ToString(StringTable.qSF0uBhgQ(996));
					productIdTag = (string)ConcatStrings(productIdTag, productIdBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
					productIdTag = (string)StringToUpper(productIdTag);
					if (!ArrayListContains(FourthSegmentList, productIdTag))
					{
						ArrayListAdd(FourthSegmentList, productIdTag);
					}
					byte[] mboardIdBytes = (byte[])ForwardDigest(GetEncodedBytes(GetUnicodeEncoding(), ForwardMBoardId()));
					string mboardIdTag = mboardIdBytes[3].ToString(StringTable.qSF0uBhgQ(996));
					mboardIdTag = (string)ConcatStrings(mboardIdTag, mboardIdBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
					mboardIdTag = (string)StringToUpper(mboardIdTag);
					if (!FourthSegmentList.Contains(mboardIdTag))
					{
						ArrayListAdd(FourthSegmentList, mboardIdTag);
					}
					try
					{
						ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(StringTable.qSF0uBhgQ(1192));
						ManagementObjectCollection.ManagementObjectEnumerator enumerator2 = (ManagementObjectCollection.ManagementObjectEnumerator)GetInstanceEnumerator(GetManagementSearchResults(managementObjectSearcher));
						try
						{
							while (enumerator2.MoveNext())
							{
								ManagementObject managementObject2 = (ManagementObject)GetCurrentObject(enumerator2);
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
								bool keepEntry = true;
								// Entries whose optional property matches the excluded value are
								// left out; a missing property does not exclude the entry.
								if (managementObject2[StringTable.qSF0uBhgQ(1096)] != null && IsEqualText(GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1096)).ToString(), StringTable.qSF0uBhgQ(1274)))
								{
									keepEntry = false;
								}
								if (!keepEntry)
								{
									continue;
								}
								if (managementObject2[StringTable.qSF0uBhgQ(1308)] == null)
								{
									continue;
								}
								object firstSearchValue = GetManagementProperty(managementObject2, StringTable.qSF0uBhgQ(1308));
								if (firstSearchValue == null)
								{
									continue;
								}
								// Blank values, and values starting with the control character 31,
								// are skipped before hashing. Because the check is done on the
								// untrimmed value, a leading space lets such a value through to
								// the trim below.
								if ((string)TrimString(firstSearchValue.ToString()) == string.Empty || StringCharAt(firstSearchValue.ToString(), 0) == IntToChar(31))
								{
									continue;
								}
								string firstSearchText = (string)TrimString(firstSearchValue.ToString());
								if (firstSearchText.Length <= 0)
								{
									continue;
								}
								byte[] firstSearchBytes = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), firstSearchText));
								firstSearchText = firstSearchBytes[3].ToString(StringTable.qSF0uBhgQ(996));
								firstSearchText = (string)ConcatStrings(firstSearchText, firstSearchBytes[11].ToString(StringTable.qSF0uBhgQ(996)));
								firstSearchText = firstSearchText.ToUpper();
								if (ArrayListContains(FourthSegmentList, firstSearchText))
								{
									continue;
								}
								ArrayListAdd(FourthSegmentList, firstSearchText);
							}
						}
						finally
						{
							if (enumerator2 != null)
							{
								enumerator2.Dispose();
							}
						}
						// This second search reuses the outer try, so a failure here leaves the
						// tags from the first search in place.
						managementObjectSearcher = new ManagementObjectSearcher(StringTable.qSF0uBhgQ(1336));
						ManagementObjectCollection managementObjectCollection2 = (ManagementObjectCollection)GetManagementSearchResults(managementObjectSearcher);
						ManagementObjectCollection.ManagementObjectEnumerator enumerator3 = (ManagementObjectCollection.ManagementObjectEnumerator)GetInstanceEnumerator(managementObjectCollection2);
						try
						{
							while (MoveNextInstance(enumerator3))
							{
								ManagementObject managementObject3 = (ManagementObject)GetCurrentObject(enumerator3);
								if (GetManagementProperty(managementObject3, StringTable.qSF0uBhgQ(1308)) == null)
								{
									continue;
								}
								object secondSearchValue = GetManagementProperty(managementObject3, StringTable.qSF0uBhgQ(1308));
								if (secondSearchValue == null)
								{
									continue;
								}
								if (IsEqualText(secondSearchValue.ToString(), string.Empty))
								{
									continue;
								}
								if (secondSearchValue.ToString()[0] == IntToChar(31))
								{
									continue;
								}
								// The substring is removed after trimming; a value made only of
								// that substring ends up empty and is skipped.
								string secondSearchText = (string)ReplaceInString(TrimString(secondSearchValue.ToString()), StringTable.qSF0uBhgQ(320), "");
								if (secondSearchText.Length <= 0)
								{
									continue;
								}
								byte[] secondSearchBytes = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), secondSearchText));
								secondSearchText = secondSearchBytes[3].ToString(StringTable.qSF0uBhgQ(996));
								secondSearchText += secondSearchBytes[11].ToString(StringTable.qSF0uBhgQ(996));
								secondSearchText = secondSearchText.ToUpper();
								if (ArrayListContains(FourthSegmentList, secondSearchText))
								{
									continue;
								}
								ArrayListAdd(FourthSegmentList, secondSearchText);
							}
						}
						finally
						{
							if (enumerator3 != null)
							{
								enumerator3.Dispose();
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
			/// Returns the cached identifier once built, so the flag string, hash and formatting
			/// steps run at most once per successful build and the result stays the same for the
			/// process.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static string GetMachineId()
			{
				if (GetStringLength(MachineId) > 0)
				{
					return MachineId;
				}
				try
				{
					// The four flags choose what goes into the flag string; both byte arrays
					// below come from this one string, so changing any flag changes the whole
					// identifier.
					string text = (string)ForwardFlagString(true, true, true, false);
					// Taken before InitializeCrc runs, so this value does not depend on the
					// CRC table that ComputeCrc uses.
					byte[] sha256Bytes = (byte[])ForwardSha256Bytes(text);
					InitializeCrc();
					byte[] crcBytes = (byte[])ComputeCrc(text);
					text = "";
					// Bytes from ComputeCrc come first, then those from ForwardSha256Bytes; swapping
					// the two loops gives a different identifier for the same machine.
					for (int i = 0; i < crcBytes.Length; i++)
					{
						text = (string)ConcatStrings(text, crcBytes[i].ToString(StringTable.qSF0uBhgQ(996)));
					}
					for (int j = 0; j < sha256Bytes.Length; j++)
					{
						text = (string)ConcatStrings(text, sha256Bytes[j].ToString(StringTable.qSF0uBhgQ(996)));
					}
					// Needs at least 20 characters. If it is shorter, Substring throws and the
					// catch stores the fallback value, which is then cached like a real
					// identifier.
					text = (string)SliceText(text, 0, 20);
					// Builds five groups of four characters with a separator between them. For
					// example, text "ABCDEFGHIJKLMNOPQRST" becomes ABCD, EFGH, IJKL, MNOP and
					// QRST, joined in that order.
					string[] groups = new string[9];
					groups[0] = text.Substring(0, 4);
					groups[1] = StringTable.qSF0uBhgQ(990);
					groups[2] = (string)SliceText(text, 4, 4);
					groups[3] = StringTable.qSF0uBhgQ(990);
					groups[4] = (string)SliceText(text, 8, 4);
					groups[5] = StringTable.qSF0uBhgQ(990);
					groups[6] = (string)SliceText(text, 12, 4);
					groups[7] = StringTable.qSF0uBhgQ(990);
					groups[8] = (string)SliceText(text, 16, 4);
					text = (string)JoinStrings(groups);
					MachineId = text;
				}
				catch
				{
					// Any failure caches this fixed value, so later calls return it and never try
					// the build again.
					MachineId = StringTable.qSF0uBhgQ(1738);
				}
				return MachineId;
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
				MachineId = "";
				IsRegistered = true;
				IsActivated = true;
				r6RaldS53t = true;
				IsLocked = false;
				ExpectedFirstSegment = "";
				MarkerTag = "";
				DeviceIds = new ArrayList();
				FourthSegmentList = new ArrayList();
				IsActive = false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ForwardFlagString(bool first, bool second, bool third, bool fourth)
			{
				return Bindings.BuildFlagString(first, second, third, fourth);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ForwardSha256Bytes(object text)
			{
				return Bindings.ComputeSha256Bytes((string)text);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializeCrc()
			{
				Bindings.ByteCodec.InitializeDefault();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object ComputeCrc(object text)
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
