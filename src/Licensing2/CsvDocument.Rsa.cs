using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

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
            internal byte[] ToByteArray()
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
        }
    }
}
