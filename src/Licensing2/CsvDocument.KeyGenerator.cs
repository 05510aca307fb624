using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal sealed partial class KeyGenerator
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void RestoreKey(string e)
            {
                RNGCryptoServiceProvider i;
                int j;
                int o;
                string x;
                string[] y;
                try
                {
                    // Input is trimmed first, so a key padded with spaces or a newline still
                    // matches the 32 and 96 length checks below.
                    e = e.Trim();
                    try
                    {
                        // An empty string yields a fresh random 32-byte key and a new RSA
                        // provider, and leaves the object marked not initialized.
                        if (e == string.Empty)
                        {
                            i = new RNGCryptoServiceProvider();
                            keyBytes = new byte[32];
                            i.GetBytes(keyBytes);
                            rsaProvider = new CsvDocument.CustomRsa();
                            isInitialized = false;
                            return;
                        }
                        // A 32-character string is taken as raw key bytes. Each char is cast to
                        // byte, so only its low 8 bits survive. The RSA provider and the
                        // initialized flag are left as they were.
                        if (e.Length == 32)
                        {
                            keyBytes = new byte[32];
                            for (j = 0; j < 32; j++)
                            {
                                keyBytes[j] = (byte)e[j];
                            }
                            return;
                        }
                        // A 96-character string is 32 groups of three decimal digits, e.g. "065"
                        // becomes 65. A group above 255 or with non-digits makes Convert.ToByte
                        // throw, which lands in the random-key fallback below.
                        if (e.Length == 96)
                        {
                            keyBytes = new byte[32];
                            for (o = 0; o < 32; o++)
                            {
                                keyBytes[o] = System.Convert.ToByte(e.Substring(o * 3, 3));
                            }
                            // Only this format marks the key as initialized.
                            isInitialized = true;
                            return;
                        }
                        // Any other input must be "base64 key|RSA XML". A missing '|' makes y[1]
                        // throw, and bad base64 throws too; both land in the fallback.
                        isInitialized = false;
                        x = e;
                        y = x.Split(new char[] { '|' });
                        keyBytes = System.Convert.FromBase64String(y[0]);
                        rsaKeyXml = y[1];
                        rsaProvider = new CsvDocument.CustomRsa();
                        GetRsaProvider().FromXmlString(rsaKeyXml);
                        // If the stored XML differs in length from the public-only export, it is
                        // taken to carry private parts and is replaced by the full export. This
                        // keeps SaveToFile and ToString writing a consistent private key.
                        if (rsaKeyXml.Length != GetRsaProvider().ToXmlString(false).Length)
                        {
                            rsaKeyXml = GetRsaProvider().ToXmlString(true);
                        }
                    } catch
                    {
                        i = new RNGCryptoServiceProvider();
                        keyBytes = new byte[32];
                        i.GetBytes(keyBytes);
                        rsaProvider = new CsvDocument.CustomRsa();
                        rsaProvider.FromXmlString(rsaKeyXml);
                        isInitialized = false;
                    }
                } catch
                {
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void SaveToFile(string e)
            {
                try
                {
                    using (StreamWriter i = new StreamWriter(e))
                    {
                        i.Write(System.Convert.ToBase64String(keyBytes) + StringTable.Messages.GetString(11408) + rsaKeyXml);
                    }
                } catch
                {
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override string ToString()
            {
                return System.Convert.ToBase64String(keyBytes) + StringTable.Messages.GetString(11414) + rsaKeyXml;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public string ExportPublicKey()
            {
                try
                {
                    return System.Convert.ToBase64String(keyBytes) + StringTable.Messages.GetString(11420) + GetRsaProvider().ToXmlString(false);
                } catch
                {
                    return System.Convert.ToBase64String(keyBytes);
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public byte[] GetKeyBytes()
            {
                return keyBytes;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetKeyBytes(byte[] e)
            {
                keyBytes = e;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool GetIsInitialized()
            {
                return isInitialized;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetIsInitialized(bool e)
            {
                isInitialized = e;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private static byte[] ReadFileBytes(string e)
            {
                try
                {
                    byte[] i = null;
                    FileStream j = File.Open(e, FileMode.Open, FileAccess.Read, FileShare.Read);
                    try
                    {
                        i = new byte[j.Length];
                        j.Read(i, 0, i.Length);
                    } finally
                    {
                        j.Close();
                    }
                    return i;
                } catch
                {
                    return new byte[0];
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public KeyGenerator(CsvDocument.CustomRsa e)
            {
                // These defaults keep ToString and SaveToFile from hitting null before a key is
                // restored.
                rsaKeyXml = "";
                keyBytes = new byte[0];
                try
                {
                    if (e == null)
                        throw new ArgumentNullException(StringTable.Messages.GetString(11426));
                    SetRsaProvider(e);
                    isInitialized = false;
                } catch
                {
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public CsvDocument.CustomRsa GetRsaProvider()
            {
                try
                {
                    if (rsaProvider == null)
                    {
                        rsaProvider = new CsvDocument.CustomRsa();
                    }
                } catch
                {
                }
                return rsaProvider;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetRsaProvider(CsvDocument.CustomRsa e)
            {
                rsaProvider = e;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static byte[] ComputeSignature(CsvDocument.CustomRsa e, byte[] i)
            {
                try
                {
                    return e.SignData(i, HashAlgorithm.Create(StringTable.Messages.GetString(11436)));
                } catch
                {
                    return new byte[0];
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifySignature(CsvDocument.CustomRsa e, byte[] i, byte[] j)
            {
                try
                {
                    return e.VerifyHashSignature(i, HashAlgorithm.Create(StringTable.Messages.GetString(11446)), j);
                } catch
                {
                    return false;
                }
            }
        }
        internal sealed partial class Crc32
        {
            public const int TableSize = 256;
            [System.CLSCompliant(false)]
            public const uint DefaultPolynomial = 3988292384u;
            private static uint[] crcTable;
            private static uint generatorPolynomial;
            /// <summary>
            /// The table is built once. After that, SetPolynomial returns early and the polynomial
            /// can no longer change for the life of the process.
            /// </summary>
            private static bool tableReady;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private Crc32()
            {
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            static Crc32()
            {
                // The table is allocated here but stays zero until SetPolynomial runs.
                // ComputeChecksum refuses to run before then.
                crcTable = new uint[TableSize];
                generatorPolynomial = DefaultPolynomial;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static bool GetTableReady()
            {
                return tableReady;
            }
            [System.CLSCompliant(false)]
            public static uint CurrentPolynomial
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                get
                {
                    return generatorPolynomial;
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [System.CLSCompliant(false)]
            public static void SetPolynomial(uint e)
            {
                uint i;
                uint j;
                uint o;
                // A later call with a different polynomial is silently ignored once the table
                // exists.
                if (tableReady)
                {
                    return;
                }
                generatorPolynomial = e;
                for (i = 0u; i < 256u; i++)
                {
                    o = i;
                    // Reflected table build: eight shifts per entry, XOR-ing in the polynomial
                    // when the low bit is set. With the default polynomial, entry 1 becomes
                    // 0x77073096.
                    for (j = 8u; j > 0u; j--)
                    {
                        if ((o & 1u) == 1u)
                        {
                            o = o >> 1 ^ generatorPolynomial;
                        }
                        else
                        {
                            o >>= 1;
                        }
                    }
                    crcTable[i] = o;
                }
                tableReady = true;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void SetPolynomialFromInt(int e)
            {
                byte[] i;
                uint j;
                i = BitConverter.GetBytes(e);
                j = BitConverter.ToUInt32(i, 0);
                SetPolynomial(j);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void SetPolynomialFromLong(long e)
            {
                // Keeps only the low 32 bits. For example, 0x1EDB88320 becomes 0xEDB88320.
                uint i = (uint)(e & 4294967295L);
                SetPolynomial(i);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void ResetToDefault()
            {
                SetPolynomial(DefaultPolynomial);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static byte[] ComputeChecksum(byte[] e)
            {
                byte[] i;
                uint j;
                uint x;
                uint y;
                // Requires SetPolynomial to have run first, otherwise this throws
                // InvalidOperationException.
                if (tableReady)
                {
                    // Start at all ones and invert at the end, as standard CRC-32 does. With the
                    // default polynomial, "123456789" gives 0xCBF43926.
                    y = uint.MaxValue;
                    // An empty array gives 0. A null array throws NullReferenceException.
                    for (x = 0u; x < e.Length; x++)
                    {
                        y = y >> 8 ^ crcTable[e[x] ^ y & 255u];
                    }
                    j = y ^ uint.MaxValue;
                } else
                {
                    throw new System.InvalidOperationException(StringTable.Messages.GetString(11456));
                }
                // The four bytes come out in host byte order, which is little-endian on usual
                // Windows hardware.
                i = System.BitConverter.GetBytes(j);
                return i;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static byte[] ComputeTextChecksum(string e)
            {
                // Encodes with ASCII, so every non-ASCII character becomes '?' before hashing.
                // Strings that differ only in such characters give the same checksum.
                return ComputeChecksum(System.Text.Encoding.ASCII.GetBytes(e));
            }
        }
    }
}
