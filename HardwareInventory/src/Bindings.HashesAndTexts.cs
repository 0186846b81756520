/*
 * Provides static helpers on Bindings that hash text with SHA-256, write the bytes serialized from
 * GetKeySource's parser to a file, and build composite strings from loaded values. Each hashing
 * method tries SHA256CryptoServiceProvider first and uses CreateSha256 if that constructor throws.
 * The four Build*Text methods append the selected parts in parameter order and put the entry-990
 * string only between parts. BuildDigestString always runs four stages; a stage whose flag is
 * false instead takes bytes from sla3J0lN9 run over the text built so far, and a final such step
 * ends the string.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Resources2;

namespace HardwareInventory
{
	internal sealed partial class Bindings
	{
		/// <summary>
		/// Encodes text with Encoding.Unicode, hashes it, and passes the digest to EncodeBase64.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ComputeSha256Text(string text)
		{
			byte[] data = Encoding.Unicode.GetBytes(text);
			HashAlgorithm algorithm;
			try
			{
				// If this constructor throws, the empty catch swallows the error and falls back to
				// CreateSha256, so hashing still proceeds.
				algorithm = new SHA256CryptoServiceProvider();
			}
			catch
			{
				algorithm = (HashAlgorithm)CreateSha256();
			}
			byte[] hash = (byte[])ComputeHashBytes(algorithm, data);
			return (string)EncodeBase64(hash);
		}

		/// <summary>
		/// Same as ComputeSha256Text, but it gets the encoding through GetUnicodeEncoding and
		/// returns the raw digest without encoding it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ComputeSha256Bytes(string text)
		{
			byte[] data = (byte[])GetEncodedBytes(GetUnicodeEncoding(), text);
			HashAlgorithm algorithm;
			try
			{
				algorithm = new SHA256CryptoServiceProvider();
			}
			catch
			{
				algorithm = (HashAlgorithm)CreateSha256();
			}
			return (byte[])ComputeHashBytes(algorithm, data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static byte[] ComputeReversedSha256(string text)
		{
			byte[] data = (byte[])GetEncodedBytes(GetUnicodeEncoding(), text);
			// Reversing the whole array before hashing gives a different digest than
			// ComputeSha256Bytes for the same text; for example, bytes 41 00 42 00 are hashed as
			// 00 42 00 41.
			Array.Reverse(data);
			HashAlgorithm algorithm;
			try
			{
				algorithm = new SHA256CryptoServiceProvider();
			}
			catch
			{
				algorithm = (HashAlgorithm)CreateSha256();
			}
			return (byte[])ComputeHashBytes(algorithm, data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string HashToStringSha256(string text)
		{
			byte[] data = (byte[])GetEncodedBytes(GetUnicodeEncoding(), text);
			HashAlgorithm algorithm;
			try
			{
				algorithm = new SHA256CryptoServiceProvider();
			}
			catch
			{
				algorithm = (HashAlgorithm)CreateSha256();
			}
			// Calls ComputeHash directly rather than through ComputeHashBytes as the other hashing
			// methods do.
			byte[] hash = algorithm.ComputeHash(data);
			return (string)EncodeBase64(hash);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveToFile(string path)
		{
			// The parser from GetKeySource is serialized by WriteToBytes; FileMode.Create replaces
			// any existing file at path, and the full array is written from offset 0.
			ConfigParser parser = (ConfigParser)GetKeySource();
			byte[] data = (byte[])WriteToBytes(parser);
			FileStream stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
			WriteStream(stream, data, 0, data.Length);
			CloseStream(stream);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildFlagString(bool includeRawData, bool includeSalt, bool includeSuffix, bool includeIv)
		{
			// Parts are appended as raw data, salt, suffix, then iv. The separator is added only
			// when result is already non-empty, so with only includeSalt and includeIv set the
			// output is salt, separator, iv. An empty loaded part also suppresses the separator
			// before the next part.
			string result = "";
			if (includeRawData)
			{
				result = (string)LoadRawData();
			}
			if (includeSalt)
			{
				if (GetStringLength(result) > 0)
				{
					// The separator comes from CreateObjectFromInt(990) here and
					// StringTable.qSF0uBhgQ(990) in later branches, both with the same argument
					// and in the same role.
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result = (string)ConcatStrings(result, LoadSalt());
			}
			if (includeSuffix)
			{
				if (result.Length > 0)
				{
					result = (string)ConcatStrings(result, StringTable.qSF0uBhgQ(990));
				}
				result += LoadSuffix();
			}
			if (includeIv)
			{
				if (GetStringLength(result) > 0)
				{
					result += StringTable.qSF0uBhgQ(990);
				}
				result = (string)ConcatStrings(result, LoadIv());
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildOptionText(bool includeKeyMaterial, bool includeSalt, bool includePrefix, bool includeIv)
		{
			string result = "";
			if (includeKeyMaterial)
			{
				result = (string)LoadKeyMaterial();
			}
			if (includeSalt)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, StringTable.qSF0uBhgQ(990));
				}
				result = (string)ConcatStrings(result, LoadSalt());
			}
			if (includePrefix)
			{
				if (GetStringLength(result) > 0)
				{
					result += (string)CreateObjectFromInt(990);
				}
				result = (string)ConcatStrings(result, LoadPrefix());
			}
			if (includeIv)
			{
				if (result.Length > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result += (string)LoadIv();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildStatusText(bool includeBios, bool includeHeader, bool includeFooter, bool includeKeyMaterial)
		{
			string result = "";
			if (includeBios)
			{
				result = GetBiosVersion();
			}
			if (includeHeader)
			{
				if (result.Length > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result = (string)ConcatStrings(result, LoadHeader());
			}
			if (includeFooter)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result = (string)ConcatStrings(result, LoadFooter());
			}
			if (includeKeyMaterial)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, StringTable.qSF0uBhgQ(990));
				}
				result += (string)LoadKeyMaterial();
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildSummaryText(bool includeBios, bool includeHeader, bool includeMarker, bool includeSeparator)
		{
			string result = "";
			if (includeBios)
			{
				result = GetBiosVersion();
			}
			if (includeHeader)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result += (string)LoadHeader();
			}
			if (includeMarker)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result = (string)ConcatStrings(result, LoadMarker());
			}
			if (includeSeparator)
			{
				if (GetStringLength(result) > 0)
				{
					result = (string)ConcatStrings(result, CreateObjectFromInt(990));
				}
				result = (string)ConcatStrings(result, LoadSeparator());
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string BuildDigestString(bool includeRawData, bool includeHeader, bool includeFooter, bool includeTitle)
		{
			string result = "";
			// Called on every invocation, before any flag is checked.
			SetMachineKeyStore(true);
			if (includeRawData)
			{
				// Bytes 3 and 11 of the parsed raw data are each formatted with the entry-996
				// format string, followed by a separator. The array needs at least 12 elements, or
				// indexing throws.
				byte[] rawBytes = (byte[])ParseBytes(GetEncodedBytes(GetUnicodeEncoding(), LoadRawData()));
				result = (string)ConcatStrings(result, rawBytes[3].ToString((string)CreateObjectFromInt(996)));
				result = (string)ConcatThree(result, rawBytes[11].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
			}
			else
			{
				// Without raw data, the text starts from string entry 1004 instead, so later
				// fallback stages always have non-empty input.
				result = StringTable.qSF0uBhgQ(1004);
			}
			if (includeHeader)
			{
				byte[] headerDigest = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), LoadHeader()));
				result += headerDigest[3].ToString((string)CreateObjectFromInt(996));
				result = (string)ConcatThree(result, headerDigest[11].ToString(StringTable.qSF0uBhgQ(996)), CreateObjectFromInt(990));
			}
			else
			{
				// A stage whose flag is false runs sla3J0lN9 over all text built so far and
				// appends two of its bytes: 15 and 7 here, then 2 and 14, then 1 and 9. Each
				// fallback therefore depends on every earlier stage, and the returned array needs
				// at least 16 elements.
				byte[] textDigest = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), result));
				result = (string)ConcatStrings(result, textDigest[15].ToString((string)CreateObjectFromInt(996)));
				result = string.Concat(result, textDigest[7].ToString(StringTable.qSF0uBhgQ(996)), (string)CreateObjectFromInt(990));
			}
			if (includeFooter)
			{
				// This stage encodes with Encoding.Unicode directly, then takes bytes 3 and 11 the
				// same way as the raw-data stage.
				byte[] footerBytes = (byte[])ParseBytes(GetEncodedBytes(Encoding.Unicode, LoadFooter()));
				result += footerBytes[3].ToString(StringTable.qSF0uBhgQ(996));
				result = (string)ConcatThree(result, footerBytes[11].ToString((string)CreateObjectFromInt(996)), StringTable.qSF0uBhgQ(990));
			}
			else
			{
				byte[] partialDigest = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), result));
				result = (string)ConcatStrings(result, partialDigest[2].ToString((string)CreateObjectFromInt(996)));
				result = string.Concat(result, partialDigest[14].ToString((string)CreateObjectFromInt(996)), StringTable.qSF0uBhgQ(990));
			}
			if (includeTitle)
			{
				byte[] titleBytes = (byte[])ParseBytes(GetEncodedBytes(Encoding.Unicode, LoadTitle()));
				result += titleBytes[3].ToString(StringTable.qSF0uBhgQ(996));
				result = (string)ConcatThree(result, titleBytes[11].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
			}
			else
			{
				byte[] currentDigest = StringTable.sla3J0lN9(((Encoding)GetUnicodeEncoding()).GetBytes(result));
				result = (string)ConcatStrings(result, currentDigest[1].ToString(StringTable.qSF0uBhgQ(996)));
				result = (string)ConcatThree(result, currentDigest[9].ToString((string)CreateObjectFromInt(996)), CreateObjectFromInt(990));
			}
			// The closing step hashes the complete text and appends bytes 1 and 9 with no trailing
			// separator. The result is therefore four separator-terminated stages followed by two
			// formatted bytes.
			byte[] finalDigest = StringTable.sla3J0lN9((byte[])GetEncodedBytes(GetUnicodeEncoding(), result));
			result = (string)ConcatStrings(result, finalDigest[1].ToString((string)CreateObjectFromInt(996)));
			result = (string)ConcatStrings(result, finalDigest[9].ToString((string)CreateObjectFromInt(996)));
			return result;
		}
	}
}
