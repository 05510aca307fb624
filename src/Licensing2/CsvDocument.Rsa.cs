using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// The digest algorithm inside a PKCS#1 signature block. For the MD family the value is
        /// the algorithm number that sits at byte 13 of the DigestInfo prefix.
        /// </summary>
        internal enum HashAlgorithmId
        {
            None = 0,
            Md2 = 2,
            Md4 = 4,
            Md5 = 5,
            Sha1 = 6
        }

        /// <summary>
        /// A non-negative big integer for CustomRsa; System.Numerics.BigInteger does the
        /// arithmetic.
        /// </summary>
        internal sealed class BigNumber
        {
            internal readonly BigInteger Value;

            internal BigNumber(BigInteger value)
            {
                Value = value;
            }

            /// <summary>
            /// Reads the bytes as an unsigned big-endian number.
            /// </summary>
            internal BigNumber(byte[] bytes)
            {
                byte[] littleEndian = new byte[bytes.Length + 1];
                for (int index = 0; index < bytes.Length; index++)
                {
                    littleEndian[index] = bytes[bytes.Length - 1 - index];
                }
                Value = new BigInteger(littleEndian);
            }

            public static BigNumber operator *(BigNumber first, BigNumber second)
            {
                return new BigNumber(first.Value * second.Value);
            }

            public static BigNumber operator -(BigNumber first, BigNumber second)
            {
                return new BigNumber(first.Value - second.Value);
            }

            /// <summary>
            /// The number as unsigned big-endian bytes, without leading zero bytes (zero gives
            /// one zero byte).
            /// </summary>
            internal byte[] HQIUBG9u9y()
            {
                byte[] littleEndian = Value.ToByteArray();
                int length = littleEndian.Length;
                if (length > 1 && littleEndian[length - 1] == 0)
                {
                    length--;
                }
                byte[] result = new byte[length];
                for (int index = 0; index < length; index++)
                {
                    result[index] = littleEndian[length - 1 - index];
                }
                return result;
            }
        }

        internal partial class CustomRsa
        {
            /// <summary>
            /// Sets the PKCS#1 DigestInfo prefixes once: TagPrefixA for the MD family (byte 13,
            /// the algorithm number, is left 0 and filled in per signature), TagPrefixB for
            /// SHA-1.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void EnsureInitialized()
            {
                if (TagPrefixA != null)
                {
                    return;
                }
                TagPrefixA = new byte[] { 0x30, 0x20, 0x30, 0x0C, 0x06, 0x08, 0x2A, 0x86, 0x48, 0x86, 0xF7, 0x0D, 0x02, 0x00, 0x05, 0x00, 0x04, 0x10 };
                TagPrefixB = new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2B, 0x0E, 0x03, 0x02, 0x1A, 0x05, 0x00, 0x04, 0x14 };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public byte[] W2eWYmitCa(byte[] data, HashAlgorithm hashAlgorithm)
            {
                return SignData(data, hashAlgorithm);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static XmlNodeType DiZPCYpdWVmHGC842qJ(XmlReader reader)
            {
                return reader.MoveToContent();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object uyXDlYpahRnMY03Z99g(XmlReader reader)
            {
                return reader.Name;
            }

            /// <summary>
            /// Steps past the start tag of an element that holds no key part, such as the
            /// enclosing RSAKeyValue, so its children are read next.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void qHvb2HpD3mayCVaCb40(XmlReader reader)
            {
                reader.Read();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void wLYDidpHWZpT0OOeTib(XmlReader reader)
            {
                reader.ReadEndElement();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool suIsCmpsJohZtagQPjX(object first, object second)
            {
                return ReferenceEquals(first, second);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object YhO8PVp39Q5kXZkIKSR(BigNumber number)
            {
                return number.HQIUBG9u9y();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool YxV5pCpjB3w78qNRopG(BigNumber first, BigNumber second)
            {
                return first.Value >= second.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object iJcBIQpEJJ0KSyI9oj4(BigNumber value, BigNumber exponent, BigNumber modulus)
            {
                return new BigNumber(BigInteger.ModPow(value.Value, exponent.Value, modulus.Value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool XXSCkqpyjVpLNooo3fb(BigNumber first, BigNumber second)
            {
                return first.Value != second.Value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object EkBW26poMy3I4N3BdSh(int value)
            {
                return new BigNumber(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object NOFjAPpbS8uHR0Wqe55(object first, object second)
            {
                return (BigNumber)first - (BigNumber)second;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object OEpjbopUYdp3onqSZYV(object first, object second)
            {
                return (BigNumber)first * (BigNumber)second;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object Gp6lHwprwCu5Mms3KNq(BigNumber first, BigNumber second)
            {
                return new BigNumber(BigInteger.GreatestCommonDivisor(first.Value, second.Value));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool mRDrtgpxf863yKsCrnl(BigNumber number, uint value)
            {
                return number.Value != value;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void MaSEuVpq6JBwmed0YFJ(RandomNumberGenerator generator, byte[] data)
            {
                generator.GetBytes(data);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void v9v3NcpwR74T9pRLOrk(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
            {
                Array.Copy(source, sourceIndex, destination, destinationIndex, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static int eW2cH8pn7R2ARqhJsXQ(string first, string second, bool ignoreCase)
            {
                return string.Compare(first, second, ignoreCase);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object M4pPuRpOsyLuPH3qTEi(string name)
            {
                return CryptoConfig.MapNameToOID(name);
            }
        }
    }
}
