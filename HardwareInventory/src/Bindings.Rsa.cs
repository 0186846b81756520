using System;
using System.Security.Cryptography;
using System.Xml;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        /// <summary>
        /// The sign of a comparison: Zero when equal, Positive when the first value is larger.
        /// </summary>
        internal enum DivisionResult
        {
            Zero,
            Positive,
            /// <summary>
            /// Negative when the first value is smaller. These values only order the operands; the
            /// numbers themselves carry no sign.
            /// </summary>
            Negative
        }

        internal partial class CustomRsaProvider
        {
            /// <summary>
            /// DER prefix of a SHA-1 DigestInfo, which PKCS#1 v1.5 puts in front of the digest.
            /// </summary>
            private static readonly byte[] Sha1DigestInfo = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };

            /// <summary>
            /// Only the public pair is held. ExportParameters returns these two fields whatever
            /// includePrivateParameters says.
            /// </summary>
            private BigNumber modulus;

            private BigNumber exponent;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override void ImportParameters(RSAParameters parameters)
            {
                // RSAParameters holds unsigned big-endian bytes.
                modulus = new BigNumber(parameters.Modulus);
                exponent = new BigNumber(parameters.Exponent);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters parameters = new RSAParameters();
                // GetBytes drops leading zero bytes, so a modulus imported with a leading 0x00
                // exports one byte shorter.
                parameters.Modulus = modulus.GetBytes();
                parameters.Exponent = exponent.GetBytes();
                return parameters;
            }

            /// <summary>
            /// Reads the public key from the XML key format: Modulus and Exponent, base64.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override void FromXmlString(string xmlString)
            {
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(xmlString)))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        // Only Modulus and Exponent are looked for. The Exponent try runs only
                        // when the element was not read as Modulus.
                        if (!TryReadParameter(reader, reader.Name, "Modulus", ref modulus))
                        {
                            TryReadParameter(reader, reader.Name, "Exponent", ref exponent);
                        }
                    }
                }
            }

            /// <summary>
            /// PKCS#1 v1.5 check of a SHA-1 signature made over data.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool VerifyEncodedSignature(byte[] data, byte[] signature)
            {
                // Byte length of the modulus without leading zeros: a 2048-bit modulus gives 256.
                int length = modulus.GetBytes().Length;
                // The signature raised to the exponent modulo the modulus is the encoded block.
                // GetBytes drops its leading 0x00, so the block is brought back to length bytes
                // before comparing.
                byte[] encoded = PadLeft(ModularMath.Power(new BigNumber(signature), exponent, modulus).GetBytes(), length);
                byte[] digest;
                using (SHA1 sha1 = SHA1.Create())
                {
                    digest = sha1.ComputeHash(data);
                }
                byte[] expected = new byte[length];
                // Layout: 00 01 FF..FF 00 DigestInfo digest. For length 256: padEnd = 256 - 15 -
                // 20 - 1 = 220, so FF fills indexes 2..219, index 220 stays 00, DigestInfo takes
                // 221..235 and the digest takes 236..255.
                int padEnd = length - Sha1DigestInfo.Length - digest.Length - 1;
                expected[1] = 1;
                for (int i = 2; i < padEnd; i++)
                {
                    expected[i] = 0xFF;
                }
                Array.Copy(Sha1DigestInfo, 0, expected, padEnd + 1, Sha1DigestInfo.Length);
                Array.Copy(digest, 0, expected, length - digest.Length, digest.Length);
                // A length mismatch fails before any byte is compared.
                return encoded.Length == length && BytesEqual(encoded, 0, expected, 0, length);
            }
        }

        internal partial class BigNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(ulong value)
            {
                // Words are little-endian, with data[0] holding the low 32 bits. 2^32 + 5 gives
                // {5, 1}, while 5 gives {5, 0}, which Normalize trims to one word.
                data = new uint[2];
                data[0] = (uint)value;
                data[1] = (uint)(value >> 32);
                dataLength = 2u;
                Normalize();
            }

            /// <summary>
            /// Compares by value, not reference. Both operands must be non-null.
            /// </summary>
            public static bool operator ==(BigNumber bi1, BigNumber bi2) => CompareValues(bi1, bi2) == DivisionResult.Zero;

            public static bool operator !=(BigNumber bi1, BigNumber bi2) => !(bi1 == bi2);

            public override bool Equals(object obj) => obj is BigNumber && this == (BigNumber)obj;

            /// <summary>
            /// Agrees with == only for normalized values, because dataLength is part of the hash.
            /// </summary>
            public override int GetHashCode() => (int)data[0] ^ (int)dataLength;

            /// <summary>
            /// Drops leading zero words, keeping at least one.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void Normalize()
            {
                // dataLength stays at least 1, so zero is one word and data[0] is always valid.
                while (dataLength > 1u && data[dataLength - 1u] == 0u)
                {
                    dataLength--;
                }
            }

            /// <summary>
            /// Big-endian bytes without leading zeros; zero gives one zero byte.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] GetBytes()
            {
                // The most significant word comes first, each word big-endian: data {0x102, 0x1}
                // gives 00 00 00 01 00 00 01 02, which is trimmed to 01 00 00 01 02.
                byte[] bytes = new byte[dataLength * 4u];
                for (uint i = 0u; i < dataLength; i++)
                {
                    uint word = data[dataLength - 1u - i];
                    bytes[i * 4u] = (byte)(word >> 24);
                    bytes[i * 4u + 1u] = (byte)(word >> 16);
                    bytes[i * 4u + 2u] = (byte)(word >> 8);
                    bytes[i * 4u + 3u] = (byte)word;
                }
                int skip = 0;
                // Stops one byte short of the end, so zero returns {0}.
                while (skip < bytes.Length - 1 && bytes[skip] == 0)
                {
                    skip++;
                }
                byte[] result = new byte[bytes.Length - skip];
                Array.Copy(bytes, skip, result, 0, result.Length);
                return result;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void NormalizeValue(BigNumber value)
            {
                value.Normalize();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object CloneArray(object array)
            {
                return ((Array)array).Clone();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object AddValues(BigNumber bi1, BigNumber bi2)
            {
                // One extra word holds the final carry: 0xFFFFFFFF + 0xFFFFFFFF gives {0xFFFFFFFE,
                // 1}.
                uint length = Math.Max(bi1.dataLength, bi2.dataLength) + 1u;
                BigNumber sum = new BigNumber(DivisionResult.Positive, length);
                ulong carry = 0uL;
                for (uint i = 0u; i < length; i++)
                {
                    // Two words plus a carry stay below 2^33, well inside a ulong.
                    carry += (i < bi1.dataLength ? bi1.data[i] : 0u) + (ulong)(i < bi2.dataLength ? bi2.data[i] : 0u);
                    sum.data[i] = (uint)carry;
                    carry >>= 32;
                }
                sum.Normalize();
                return sum;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool AreEqual(BigNumber bi1, BigNumber bi2)
            {
                return bi1 == bi2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static DivisionResult CompareValues(BigNumber bi1, BigNumber bi2)
            {
                // Words past a value's length count as zero, so unnormalized values compare
                // correctly. The scan runs from the most significant word down.
                uint length = Math.Max(bi1.dataLength, bi2.dataLength);
                for (uint i = length; i > 0u; i--)
                {
                    uint word1 = i <= bi1.dataLength ? bi1.data[i - 1u] : 0u;
                    uint word2 = i <= bi2.dataLength ? bi2.data[i - 1u] : 0u;
                    if (word1 != word2)
                    {
                        return word1 > word2 ? DivisionResult.Positive : DivisionResult.Negative;
                    }
                }
                return DivisionResult.Zero;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object FromInt32(int value)
            {
                return (BigNumber)value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static uint RemainderSmall(BigNumber bi1, uint divisor)
            {
                return ModularMath.Remainder(bi1, divisor);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object DivideSmall(BigNumber bi1, uint divisor)
            {
                // Works from the top word down. The remainder stays below divisor, so remainder <<
                // 32 | word fits in a ulong. A zero divisor throws DivideByZeroException.
                BigNumber quotient = new BigNumber(DivisionResult.Positive, bi1.dataLength);
                ulong remainder = 0uL;
                for (uint i = bi1.dataLength; i > 0u; i--)
                {
                    remainder = remainder << 32 | bi1.data[i - 1u];
                    quotient.data[i - 1u] = (uint)(remainder / divisor);
                    remainder %= divisor;
                }
                quotient.Normalize();
                return quotient;
            }

            /// <summary>
            /// Long division one bit at a time: quotient at index 0, remainder at index 1.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object DivideWithRemainder(BigNumber bi1, BigNumber bi2)
            {
                if (bi2 == 0u)
                {
                    throw new DivideByZeroException();
                }
                BigNumber quotient = new BigNumber(DivisionResult.Positive, bi1.dataLength);
                // One spare word gives room for the bit each shift carries out of the top word.
                // The remainder starts as a single word.
                BigNumber remainder = new BigNumber(DivisionResult.Positive, bi1.dataLength + 1u);
                remainder.dataLength = 1u;
                // Every bit of bi1 is taken from the top: shift the remainder left, bring in the
                // bit, and subtract bi2 when it fits, setting that quotient bit. For 13 / 5 the
                // remainder runs 1, 3, 6-5=1, 3, so quotient 2, remainder 3.
                for (long bit = bi1.dataLength * 32L - 1L; bit >= 0L; bit--)
                {
                    // bit / 32 picks the word and bit % 32 the position inside it.
                    uint carry = bi1.data[bit / 32] >> (int)(bit % 32) & 1u;
                    for (uint i = 0u; i < remainder.dataLength; i++)
                    {
                        uint word = remainder.data[i];
                        remainder.data[i] = word << 1 | carry;
                        carry = word >> 31;
                    }
                    // A bit shifted out of the top word makes the remainder one word longer.
                    if (carry != 0u)
                    {
                        remainder.data[remainder.dataLength++] = carry;
                    }
                    if (CompareValues(remainder, bi2) != DivisionResult.Negative)
                    {
                        remainder = ModularMath.Subtract(remainder, bi2);
                        remainder = new BigNumber(remainder, bi1.dataLength + 1u);
                        quotient.data[bit / 32] |= 1u << (int)(bit % 32);
                    }
                }
                quotient.Normalize();
                remainder.Normalize();
                return new object[] { quotient, remainder };
            }

            /// <summary>
            /// Adds the product of a[aOffset..aOffset+aLength) and b[bOffset..bOffset+bLength) into
            /// result from resultOffset, which must have room for aLength + bLength words.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void MultiplyArrays(uint[] a, uint aOffset, uint aLength, uint[] b, uint bOffset, uint bLength, uint[] result, uint resultOffset)
            {
                // Schoolbook multiply, one row per word of a.
                for (uint i = 0u; i < aLength; i++)
                {
                    ulong carry = 0uL;
                    for (uint j = 0u; j < bLength; j++)
                    {
                        // Fits in a ulong: (2^32-1)^2 plus a result word plus a carry, each at
                        // most 2^32-1, is exactly 2^64-1.
                        carry += (ulong)a[aOffset + i] * b[bOffset + j] + result[resultOffset + i + j];
                        result[resultOffset + i + j] = (uint)carry;
                        carry >>= 32;
                    }
                    result[resultOffset + i + bLength] = (uint)carry;
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object LookupString(int id)
            {
                return Resources2.StringTable.GetString(id);
            }
        }

        internal static class ModularMath
        {
            /// <summary>
            /// bi1 - bi2 where bi1 is the larger.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static BigNumber Subtract(BigNumber bi1, BigNumber bi2)
            {
                // Precondition: bi1 >= bi2. The last borrow is discarded, not reported.
                BigNumber difference = new BigNumber(DivisionResult.Positive, bi1.dataLength);
                long borrow = 0L;
                for (uint i = 0u; i < bi1.dataLength; i++)
                {
                    // The lowest value is 0 - (2^32-1) - 1 = -2^32, inside a long. Casting a
                    // negative word to uint adds 2^32.
                    long word = (long)bi1.data[i] - (i < bi2.dataLength ? bi2.data[i] : 0u) - borrow;
                    borrow = word < 0L ? 1L : 0L;
                    difference.data[i] = (uint)word;
                }
                difference.Normalize();
                return difference;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static uint Remainder(BigNumber bi1, uint divisor)
            {
                ulong remainder = 0uL;
                for (uint i = bi1.dataLength; i > 0u; i--)
                {
                    // Horner's rule from the top word: each step stays below divisor * 2^32,
                    // inside a ulong.
                    remainder = (remainder << 32 | bi1.data[i - 1u]) % divisor;
                }
                return (uint)remainder;
            }

            /// <summary>
            /// value to the power of exponent modulo modulus, square and multiply.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static BigNumber Power(BigNumber value, BigNumber exponent, BigNumber modulus)
            {
                // For a modulus of 1 this is 0, not 1.
                BigNumber result = 1u % modulus;
                BigNumber square = value % modulus;
                // Bits are taken from the lowest up, and square holds value^(2^k) at bit k. 3^5
                // mod 7: bits 1, 0, 1 give 3, then 3 * (3^4 mod 7 = 4) = 12 mod 7 = 5. All 32 bits
                // of every word are visited, leading zeros included.
                for (uint i = 0u; i < exponent.dataLength; i++)
                {
                    for (int bit = 0; bit < 32; bit++)
                    {
                        if ((exponent.data[i] >> bit & 1u) != 0u)
                        {
                            result = result * square % modulus;
                        }
                        square = square * square % modulus;
                    }
                }
                return result;
            }
        }
    }
}
