/*
 * Gathers helpers used for hardware key handling. HardwareKeyProvider's methods cast object
 * arguments to their real types and make one call each, mostly into the framework, for text,
 * Base64, files, random bytes and asymmetric keys. ByteCodec computes a table-driven 32-bit
 * checksum from static state, so an Initialize overload must run before any ComputeHash call, and
 * the first initialization fixes the polynomial and table for the rest of the process.
 * SettingsTable builds its whole name/value map from an argument array in its constructor and then
 * offers only a getter.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace HardwareInventory
{
	 internal sealed partial class Bindings
	 {
		  internal sealed partial class HardwareKeyProvider
		  {
				/// <summary>
				/// Each wrapper casts its arguments first, so a wrong argument type throws
				/// InvalidCastException before the call is made; NoInlining keeps every wrapper a
				/// separate method.
				/// </summary>
				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object ReadLine(object reader)
				{
					 // Returns null once the reader is at its end, so callers looping over lines
					 // must stop on null.
					 return ((TextReader)reader).ReadLine();
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object DecodeBase64(object text)
				{
					 // Throws FormatException when the text is not valid Base64.
					 return System.Convert.FromBase64String((string) text);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void LoadKeyFromXml(object algorithm, object xml)
				{
					 ((AsymmetricAlgorithm)algorithm).FromXmlString((string)xml);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static int GetLength(object text)
				{
					 return ((string)text).Length;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object ExportKeyToXml(object algorithm, bool includePrivateParameters)
				{
					 // Passing true includes the private key parameters in the XML; false exports
					 // only the public part.
					 return ((AsymmetricAlgorithm)algorithm).ToXmlString(includePrivateParameters);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void DisposeObject(object target)
				{
					 ((System.IDisposable)target).Dispose();
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object TrimText(object text)
				{
					 return ((string)text).Trim();
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static bool TextEquals(object left, object right)
				{
					 // Compares by value with ordinal characters; two nulls are equal, and null
					 // never equals a non-null string.
					 return (string) left == (string) right;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void FillRandom(object generator, object buffer)
				{
					 ((RandomNumberGenerator)generator).GetBytes((byte[])buffer);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object TakeSubstring(object text, int startIndex, int length)
				{
					 // Throws ArgumentOutOfRangeException when the range runs past the end, e.g.
					 // start 3 and length 3 on a five-character string.
					 return ((string)text).Substring(startIndex, length);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static byte ParseByte(object text)
				{
					 // Parses decimal text in the current culture; anything outside 0 to 255, such
					 // as "256", throws OverflowException.
					 return System.Convert.ToByte((string) text);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object LookupString(int id)
				{
					 return Resources2.StringTable.GetString(id);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void WriteText(object writer, object text)
				{
					 ((TextWriter)writer).Write((string)text);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object Concat3(object first, object second, object third)
				{
					 return string.Concat((string)first, (string)second, (string)third);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object EncodeBase64(object data)
				{
					 return System.Convert.ToBase64String((byte[])data);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static object OpenFile(object path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
				{
					 // The returned stream stays open until CloseStream or DisposeObject is called
					 // on it.
					 return System.IO.File.Open((string)path, mode, access, share);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static int ReadBytes(object stream, object buffer, int offset, int count)
				{
					 // May return fewer bytes than count, and returns 0 at the end of the stream,
					 // so reading a whole file needs a loop.
					 return ((System.IO.Stream)stream).Read((byte[])buffer, offset, count);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static void CloseStream(object stream)
				{
					 ((System.IO.Stream)stream).Close();
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				internal static bool VerifySignature(object provider, object data, object signature)
				{
					 // Any provider that is not a Bindings.CustomRsaProvider throws
					 // InvalidCastException before verification starts.
					 return ((Bindings.CustomRsaProvider) provider).VerifyEncodedSignature((byte[]) data, (byte[]) signature);
				}
		  }

		  /// <summary>
		  /// Static-only checksum calculator; the private constructor prevents instances, and all
		  /// its state is shared process-wide.
		  /// </summary>
		  internal sealed class ByteCodec
		  {
				private static uint[] table;
				private static uint polynomial;
				/// <summary>
				/// Set only after the table is completely filled; ComputeHash refuses to run while
				/// it is false.
				/// </summary>
				private static bool initialized;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				private ByteCodec()
				{
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				static ByteCodec()
				{
					 table = new uint[256];
					 // Polynomial reports this value before any Initialize call, although the
					 // table is still all zeros.
					 polynomial = 3988292384u;
				}

				public static bool IsInitialized
				{
					[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					get
					{
						 return ByteCodec.initialized;
					}
				}

				[System.CLSCompliant(false)]
				public static uint Polynomial
				{
					[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					get
					{
						 return ByteCodec.polynomial;
					}
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				[System.CLSCompliant(false)]
				public static void Initialize(uint value)
				{
					 // Only the first call takes effect, so later calls with another value leave
					 // both polynomial and table unchanged.
					 if (initialized)
					 {
						  return;
					 }
					 ByteCodec.polynomial = value;
					 // Each entry starts as its byte value and is shifted right eight times,
					 // XORing in the polynomial whenever the bit shifted out is 1; index 0
					 // therefore stays 0 for any polynomial.
					 for (uint index = 0u; index < 256u; index++)
					 {
						  uint entry = index;
						  for (uint bit = 8u; bit > 0u; bit--)
						  {
								if ((entry & 1u) != 0u)
								{
									 entry = entry >> 1 ^ polynomial;
								}
								else
								{
									 entry >>= 1;
								}
						  }
						  table[index] = entry;
					 }
					 ByteCodec.initialized = true;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static void Initialize(int value)
				{
					 byte[] bytes = System.BitConverter.GetBytes(value);
					 // Reinterprets the bits without a range check: -1 has four 0xFF bytes and
					 // becomes 4294967295.
					 ByteCodec.Initialize(System.BitConverter.ToUInt32(bytes, 0));
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static void Initialize(long value)
				{
					 // Keeps only the low 32 bits, e.g. 0x100000005 becomes 5.
					 uint lower = (uint)(value & uint.MaxValue);
					 ByteCodec.Initialize(lower);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static void InitializeDefault()
				{
					 // Same value the static constructor stores, so this builds the table for that
					 // default.
					 ByteCodec.Initialize(3988292384u);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static byte[] ComputeHash(byte[] data)
				{
					 if (!initialized)
					 {
						  // Without Initialize the table is all zeros, so hashing is refused here.
						  throw new System.InvalidOperationException(Resources2.StringTable.GetString(2476));
					 }
					 uint length = (uint)data.Length;
					 // The register starts at all ones and is XORed with all ones at the end;
					 // empty data therefore yields 0, returned as four zero bytes.
					 uint crc = uint.MaxValue;
					 for (uint index = 0u; index < length; index++)
					 {
						  // One byte per step, lowest bits first: the register's low byte XOR the
						  // data byte selects a table entry, which is XORed into the register
						  // shifted right by 8.
						  crc = crc >> 8 ^ table[data[index] ^ (crc & 255u)];
					 }
					 // Returns four bytes in the platform's byte order, low byte first on
					 // little-endian machines.
					 return System.BitConverter.GetBytes(crc ^ uint.MaxValue);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static byte[] ComputeHash(string text)
				{
					 // ASCII encoding replaces each non-ASCII character with '?', so strings
					 // differing only in such characters hash the same.
					 return ByteCodec.ComputeHash(text, System.Text.Encoding.ASCII);
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static string ComputeHashString(string text)
				{
					 string result = "";
					 byte[] hash = ByteCodec.ComputeHash(text, System.Text.Encoding.ASCII);
					 for (int index = 0; index < hash.Length; index++)
					 {
						  // Appends the four bytes in array order, each formatted with a
						  // string-table format, so the text follows the platform byte order.
						  result = string.Concat(result, hash[index].ToString(Resources2.StringTable.GetString(996)));
					 }
					 return result;
				}

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public static byte[] ComputeHash(string text, System.Text.Encoding encoding)
				{
					 byte[] bytes = encoding.GetBytes(text);
					 return ByteCodec.ComputeHash(bytes);
				}
		  }

		  /// <summary>
		  /// The first value seen for a name is kept and later duplicates are ignored.
		  /// </summary>
		  internal sealed class SettingsTable
		  {
				private Hashtable values;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public SettingsTable(string[] args)
				{
					 values = new Hashtable();
					 Regex splitter = new Regex(Resources2.StringTable.GetString(2646), RegexOptions.Compiled);
					 Regex remover = new Regex(Resources2.StringTable.GetString(2678), RegexOptions.Compiled);
					 // Name waiting for a value from the next argument; null means nothing is
					 // pending.
					 string parameter = null;
					 for (int index = 0; index < args.Length; index++)
					 {
						  // A count of 3 yields at most three parts; parts[1] is taken as the
						  // name, so parts[0], the text before the first separator match, is never
						  // stored.
						  string[] parts = splitter.Split(args[index], 3);
						  switch (parts.Length)
						  {
								// A bare value goes to the pending name after the remover's
								// matches are replaced; with no pending name the argument is
								// dropped.
								case 1:
									 if (parameter != null)
									 {
										  if (!values.Contains(parameter))
										  {
												parts[0] = remover.Replace(parts[0], Resources2.StringTable.GetString(2716));
												values.Add(parameter, parts[0]);
										  }
										  parameter = null;
									 }
									 break;
								// A name without a value: a previously pending name that never
								// received one gets the default string first.
								case 2:
									 if (parameter != null && !values.Contains(parameter))
									 {
										  values.Add(parameter, Resources2.StringTable.GetString(2724));
									 }
									 parameter = parts[1];
									 break;
								// Name and value in one argument; e.g. parts (x, n1) followed by
								// (v) give n1 the cleaned v in two steps, while (x, n1, v) does it
								// in one and leaves nothing pending.
								case 3:
									 if (parameter != null && !values.Contains(parameter))
									 {
										  values.Add(parameter, Resources2.StringTable.GetString(2724));
									 }
									 parameter = parts[1];
									 if (!values.Contains(parameter))
									 {
										  parts[2] = remover.Replace(parts[2], Resources2.StringTable.GetString(2716));
										  values.Add(parameter, parts[2]);
									 }
									 parameter = null;
									 break;
						  }
					 }
					 // A name still pending after the last argument also gets the default string.
					 if (parameter != null && !values.Contains(parameter))
					 {
						  values.Add(parameter, Resources2.StringTable.GetString(2724));
					 }
				}

				public string this[string key]
				{
					[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
					get
					{
						 // Hashtable returns null for a missing key, so an absent parameter reads
						 // as null instead of throwing.
						 return (string) values[key];
					}
				}
		  }

		  internal sealed partial class ConfigParser
		  {
				private Bindings.ConfigData sections;
				private ArrayList comments;

				[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
				public ConfigParser(TextReader reader) : this(reader, default(ParseState))
				{
					 RunDeferredAction();
				}
		  }
	 }
}
