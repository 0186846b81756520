/*
 * Provides the byte and XML helpers of a custom RSA provider and an unsigned multi-word integer
 * type, BigNumber, with its constructors and arithmetic operators. BigNumber keeps its value in a
 * uint array in little-endian word order: data[0] holds the least significant 32 bits, and
 * dataLength counts the words in use. The operators deal with zero operands and invalid cases
 * themselves, then hand the real work to routines such as AddValues, ModularMath,
 * DivideWithRemainder and MultiplyArrays. Subtraction and division reject results or divisors that
 * this unsigned type cannot represent.
 */
using System;
using System.Security.Cryptography;
using System.Xml;

namespace HardwareInventory
{
    internal sealed partial class Bindings
    {
        /// <summary>
        /// RSA algorithm implementation built on BigNumber arithmetic.
        /// </summary>
        internal partial class CustomRsaProvider : RSA
        {
            /// <summary>
            /// Compares bytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool BytesEqual(byte[] left, int offset, byte[] right, int offset2, int count)
            {
                // Checks count bytes starting at the two offsets and returns false at the first
                // mismatch; a count of zero returns true, and the caller must keep both ranges
                // inside their arrays.
                for (int i = 0; i < count; i++)
                {
                    if (left[i + offset] != right[i + offset2])
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Pads a byte array to a specific length.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private byte[] PadLeft(byte[] bytes, int length)
            {
                int srcLen = bytes.Length;
                // When the input already has at least length bytes, the same array is returned
                // rather than a copy, so a longer input is never truncated.
                if (srcLen >= length)
                {
                    return bytes;
                }
                byte[] padded = new byte[length];
                // The number of leading zero bytes; for example, padding 3 bytes to 5 gives off =
                // 2, and the source lands in slots 2 to 4.
                int off = length - srcLen;
                for (int i = 0; i < off; i++)
                {
                    padded[i] = 0;
                }
                Array.Copy(bytes, 0, padded, off, srcLen);
                return padded;
            }

            /// <summary>
            /// Reads a key parameter from an XML reader.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private bool TryReadParameter(XmlReader reader, string parameterName, string expectedParameterName, ref BigNumber parameterValue)
            {
                // The name comparison ignores case, and on a mismatch parameterValue is left
                // untouched so the caller can try the next expected name.
                if (string.Compare(parameterName, expectedParameterName, true) != 0)
                {
                    return false;
                }
                string data = reader.ReadString();
                // The element text must be Base64; malformed text makes Convert.FromBase64String
                // throw a FormatException, which this method does not catch.
                byte[] bytes = Convert.FromBase64String(data);
                parameterValue = new BigNumber(bytes);
                return true;
            }
        }

        /// <summary>
        /// Represents an arbitrary-precision unsigned integer.
        /// </summary>
        internal partial class BigNumber
        {
            /// <summary>
            /// The number of words of data that hold the value; data may be longer than this, and
            /// the multiply operator checks that it is never shorter.
            /// </summary>
            internal uint dataLength = 1u;
            internal uint[] data = null;

            /// <summary>
            /// Initializes a new instance of the BigNumber class with room for the specified number of words.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(DivisionResult sign, uint len)
            {
                // The sign argument is not used; the buffer starts as len zero words and every one
                // of them counts as in use.
                data = new uint[len];
                dataLength = len;
            }

            /// <summary>
            /// Copy constructor.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(BigNumber val)
            {
                data = (uint[])CloneArray(val.data);
                dataLength = val.dataLength;
            }

            /// <summary>
            /// Copy constructor with the specified capacity.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(BigNumber val, uint length)
            {
                // Words beyond val.dataLength stay zero, and a length smaller than val.dataLength
                // makes the copy loop throw IndexOutOfRangeException.
                data = new uint[length];
                for (uint i = 0u; i < val.dataLength; i++)
                {
                    data[i] = val.data[i];
                }
                dataLength = val.dataLength;
            }

            /// <summary>
            /// Initializes a new instance from big-endian bytes.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(byte[] inp)
            {
                // Each full group of 4 bytes gives one word, and a leftover of 1 to 3 bytes adds
                // one more; 5 bytes give 1 + 1 = 2 words.
                dataLength = (uint)(inp.Length >> 2);
                int tmpLen = inp.Length & 3;
                if (tmpLen != 0)
                {
                    dataLength++;
                }
                data = new uint[dataLength];
                int j = 0;
                // Walks from the last (least significant) byte backwards in groups of four, so for
                // bytes 01 02 03 04 05 the loop sets data[0] = 0x02030405 and stops once fewer
                // than 4 bytes remain in front.
                for (int i = inp.Length - 1; i >= 3; i -= 4)
                {
                    data[j] = (uint)inp[i - 3] << 24 | (uint)inp[i - 2] << 16 | (uint)inp[i - 1] << 8 | inp[i];
                    j++;
                }
                // The leading bytes that did not fill a group form the top word; in the 5-byte
                // example case 1 sets data[1] = 0x01.
                switch (tmpLen)
                {
                    case 1:
                        data[dataLength - 1u] = inp[0];
                        break;
                    case 2:
                        data[dataLength - 1u] = (uint)inp[0] << 8 | inp[1];
                        break;
                    case 3:
                        data[dataLength - 1u] = (uint)inp[0] << 16 | (uint)inp[1] << 8 | inp[2];
                        break;
                }
                Normalize();
            }

            /// <summary>
            /// Initializes a new instance of the BigNumber class from the specified uint value.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BigNumber(uint value)
            {
                // dataLength keeps its field default of 1, which matches this single word.
                data = new uint[1];
                data[0] = value;
            }

            /// <summary>
            /// Overloading of the implicit cast operator.
            /// </summary>
            public static implicit operator BigNumber(uint value) => new BigNumber(value);

            /// <summary>
            /// Overloading of the implicit cast operator.
            /// </summary>
            public static implicit operator BigNumber(int value)
            {
                // Negative values cannot be stored in this unsigned type, so they are rejected
                // instead of being reinterpreted as large uint values.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(Resources2.StringTable.GetString(2190));
                }
                return new BigNumber((uint)value);
            }

            /// <summary>
            /// Overloading of the implicit cast operator.
            /// </summary>
            public static implicit operator BigNumber(ulong value) => new BigNumber(value);

            /// <summary>
            /// Overloading of the + operator.
            /// </summary>
            public static BigNumber operator +(BigNumber bi1, BigNumber bi2)
            {
                // A zero operand returns a copy made by the copy constructor instead of calling
                // AddValues.
                if (bi1 == 0u)
                {
                    return new BigNumber(bi2);
                }
                if (bi2 == 0u)
                {
                    return new BigNumber(bi1);
                }
                return (BigNumber)AddValues(bi1, bi2);
            }

            /// <summary>
            /// Overloading of the - operator.
            /// </summary>
            public static BigNumber operator -(BigNumber bi1, BigNumber bi2)
            {
                // The check on bi2 comes first so that 0 - 0 returns zero; a zero bi1 minus a
                // nonzero bi2 would be negative, so it throws.
                if (AreEqual(bi2, 0u))
                {
                    return new BigNumber(bi1);
                }
                if (AreEqual(bi1, 0u))
                {
                    throw new ArithmeticException();
                }
                // CompareValues picks the case: equal operands give zero, a larger bi1 goes to
                // ModularMath.Subtract, and a smaller bi1 throws because the result would be
                // negative.
                DivisionResult sign = CompareValues(bi1, bi2);
                switch (sign)
                {
                    case DivisionResult.Zero:
                        return (BigNumber)FromInt32(0);
                    case DivisionResult.Positive:
                        return ModularMath.Subtract(bi1, bi2);
                    case DivisionResult.Negative:
                        throw new ArithmeticException();
                }
                // Reached only when CompareValues returns a DivisionResult value other than the
                // three handled above.
                throw new Exception();
            }

            /// <summary>
            /// Overloading of the % operator.
            /// </summary>
            public static int operator %(BigNumber bi1, int smallVal)
            {
                // For a negative divisor the remainder is taken against its absolute value and
                // then negated; for example, 17 % -5 gives -(17 mod 5) = -2.
                if (smallVal > 0)
                {
                    return (int)RemainderSmall(bi1, (uint)smallVal);
                }
                return -(int)RemainderSmall(bi1, (uint)-smallVal);
            }

            /// <summary>
            /// Overloading of the % operator.
            /// </summary>
            public static uint operator %(BigNumber bi1, uint smallVal) => ModularMath.Remainder(bi1, smallVal);

            /// <summary>
            /// Overloading of the % operator.
            /// </summary>
            public static BigNumber operator %(BigNumber bi1, BigNumber bi2)
            {
                // DivideWithRemainder returns an object array with the quotient at index 0 and the
                // remainder at index 1; this operator takes the remainder and the BigNumber
                // division operator takes the quotient.
                return (BigNumber)((object[])DivideWithRemainder(bi1, bi2))[1];
            }

            /// <summary>
            /// Overloading of / operator.
            /// </summary>
            public static BigNumber operator /(BigNumber bi1, int smallVal)
            {
                // Only positive divisors are accepted; zero and negative values throw
                // ArithmeticException.
                if (smallVal > 0)
                {
                    return (BigNumber)DivideSmall(bi1, (uint)smallVal);
                }
                throw new ArithmeticException();
            }

            /// <summary>
            /// Overloading of the / operator.
            /// </summary>
            public static BigNumber operator /(BigNumber bi1, BigNumber bi2) => (BigNumber)((object[])DivideWithRemainder(bi1, bi2))[0];

            /// <summary>
            /// Overloading of the * operator.
            /// </summary>
            public static BigNumber operator *(BigNumber bi1, BigNumber bi2)
            {
                // A zero factor returns a new zero at once, skipping the capacity checks and the
                // allocation.
                if (bi1 == 0u)
                {
                    return (BigNumber)FromInt32(0);
                }
                if (bi2 == 0u)
                {
                    return (BigNumber)FromInt32(0);
                }
                // MultiplyArrays reads dataLength words from each array, so an array shorter than
                // its stated length is rejected before it is read.
                if (bi1.data.Length < bi1.dataLength)
                {
                    throw new IndexOutOfRangeException((string)LookupString(2204));
                }
                if (bi2.data.Length < bi2.dataLength)
                {
                    throw new IndexOutOfRangeException((string)LookupString(2240));
                }
                // A product of an m-word and an n-word number fits in m + n words, so for example
                // 2 words times 3 words gets a 5-word result buffer.
                BigNumber ans = new BigNumber(DivisionResult.Positive, bi1.dataLength + bi2.dataLength);
                MultiplyArrays(bi1.data, 0u, bi1.dataLength, bi2.data, 0u, bi2.dataLength, ans.data, 0u);
                // Called after MultiplyArrays has filled ans.data from offset 0, the same way the
                // byte constructor finishes with Normalize.
                NormalizeValue(ans);
                return ans;
            }
        }
    }
}
