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
            internal void RestoreKey(string keyText)
            {
                RNGCryptoServiceProvider random;
                int j;
                int o;
                string[] parts;
                try
                {
                    // Input is trimmed first, so a key padded with spaces or a newline still
                    // matches the 32 and 96 length checks below.
                    keyText = keyText.Trim();
                    try
                    {
                        // An empty string yields a fresh random 32-byte key and a new RSA
                        // provider, and leaves the object marked not initialized.
                        if (keyText == string.Empty)
                        {
                            random = new RNGCryptoServiceProvider();
                            keyBytes = new byte[32];
                            random.GetBytes(keyBytes);
                            rsaProvider = new CsvDocument.CustomRsa();
                            isInitialized = false;
                            return;
                        }
                        // A 32-character string is taken as raw key bytes. Each char is cast to
                        // byte, so only its low 8 bits survive. The RSA provider and the
                        // initialized flag are left as they were.
                        if (keyText.Length == 32)
                        {
                            keyBytes = new byte[32];
                            for (j = 0; j < 32; j++)
                            {
                                keyBytes[j] = (byte)keyText[j];
                            }
                            return;
                        }
                        // A 96-character string is 32 groups of three decimal digits, e.g. "065"
                        // becomes 65. A group above 255 or with non-digits makes Convert.ToByte
                        // throw, which lands in the random-key fallback below.
                        if (keyText.Length == 96)
                        {
                            keyBytes = new byte[32];
                            for (o = 0; o < 32; o++)
                            {
                                keyBytes[o] = System.Convert.ToByte(keyText.Substring(o * 3, 3));
                            }
                            // Only this format marks the key as initialized.
                            isInitialized = true;
                            return;
                        }
                        // Any other input must be "base64 key|RSA XML". A missing '|' makes y[1]
                        // throw, and bad base64 throws too; both land in the fallback.
                        isInitialized = false;
                        parts = keyText.Split(new char[] { '|' });
                        keyBytes = System.Convert.FromBase64String(parts[0]);
                        rsaKeyXml = parts[1];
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
                        random = new RNGCryptoServiceProvider();
                        keyBytes = new byte[32];
                        random.GetBytes(keyBytes);
                        rsaProvider = new CsvDocument.CustomRsa();
                        rsaProvider.FromXmlString(rsaKeyXml);
                        isInitialized = false;
                    }
                } catch
                {
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void SaveToFile(string path)
            {
                try
                {
                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        writer.Write(System.Convert.ToBase64String(keyBytes) + StringTable.Messages.GetString(11408) + rsaKeyXml);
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
            public void SetKeyBytes(byte[] bytes)
            {
                keyBytes = bytes;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public bool GetIsInitialized()
            {
                return isInitialized;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public void SetIsInitialized(bool value)
            {
                isInitialized = value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            private static byte[] ReadFileBytes(string path)
            {
                try
                {
                    byte[] bytes = null;
                    FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    try
                    {
                        bytes = new byte[stream.Length];
                        stream.Read(bytes, 0, bytes.Length);
                    } finally
                    {
                        stream.Close();
                    }
                    return bytes;
                } catch
                {
                    return new byte[0];
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public KeyGenerator(CsvDocument.CustomRsa rsa)
            {
                // These defaults keep ToString and SaveToFile from hitting null before a key is
                // restored.
                rsaKeyXml = "";
                keyBytes = new byte[0];
                try
                {
                    if (rsa == null)
                        throw new ArgumentNullException(StringTable.Messages.GetString(11426));
                    SetRsaProvider(rsa);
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
            public void SetRsaProvider(CsvDocument.CustomRsa rsa)
            {
                rsaProvider = rsa;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static byte[] ComputeSignature(CsvDocument.CustomRsa rsa, byte[] data)
            {
                try
                {
                    return rsa.SignData(data, HashAlgorithm.Create(StringTable.Messages.GetString(11436)));
                } catch
                {
                    return new byte[0];
                }
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool VerifySignature(CsvDocument.CustomRsa rsa, byte[] data, byte[] signature)
            {
                try
                {
                    return rsa.VerifyHashSignature(data, HashAlgorithm.Create(StringTable.Messages.GetString(11446)), signature);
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
            public static void SetPolynomial(uint polynomial)
            {
                uint i;
                uint j;
                uint entry;
                // A later call with a different polynomial is silently ignored once the table
                // exists.
                if (tableReady)
                {
                    return;
                }
                generatorPolynomial = polynomial;
                for (i = 0u; i < TableSize; i++)
                {
                    entry = i;
                    // Reflected table build: eight shifts per entry, XOR-ing in the polynomial
                    // when the low bit is set. With the default polynomial, entry 1 becomes
                    // 0x77073096.
                    for (j = 8u; j > 0u; j--)
                    {
                        if ((entry & 1u) == 1u)
                        {
                            entry = entry >> 1 ^ generatorPolynomial;
                        }
                        else
                        {
                            entry >>= 1;
                        }
                    }
                    crcTable[i] = entry;
                }
                tableReady = true;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void SetPolynomialFromInt(int value)
            {
                byte[] bytes;
                uint polynomial;
                bytes = BitConverter.GetBytes(value);
                polynomial = BitConverter.ToUInt32(bytes, 0);
                SetPolynomial(polynomial);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void SetPolynomialFromLong(long value)
            {
                // Keeps only the low 32 bits. For example, 0x1EDB88320 becomes 0xEDB88320.
                uint polynomial = (uint)(value & uint.MaxValue);
                SetPolynomial(polynomial);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static void ResetToDefault()
            {
                SetPolynomial(DefaultPolynomial);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static byte[] ComputeChecksum(byte[] data)
            {
                byte[] result;
                uint checksum;
                uint index;
                uint crc;
                // Requires SetPolynomial to have run first, otherwise this throws
                // InvalidOperationException.
                if (tableReady)
                {
                    // Start at all ones and invert at the end, as standard CRC-32 does. With the
                    // default polynomial, "123456789" gives 0xCBF43926.
                    crc = uint.MaxValue;
                    // An empty array gives 0. A null array throws NullReferenceException.
                    for (index = 0u; index < data.Length; index++)
                    {
                        crc = crc >> 8 ^ crcTable[data[index] ^ crc & 255u];
                    }
                    checksum = crc ^ uint.MaxValue;
                } else
                {
                    throw new System.InvalidOperationException(StringTable.Messages.GetString(11456));
                }
                // The four bytes come out in host byte order, which is little-endian on usual
                // Windows hardware.
                result = System.BitConverter.GetBytes(checksum);
                return result;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public static byte[] ComputeTextChecksum(string text)
            {
                // Encodes with ASCII, so every non-ASCII character becomes '?' before hashing.
                // Strings that differ only in such characters give the same checksum.
                return ComputeChecksum(System.Text.Encoding.ASCII.GetBytes(text));
            }
        }
    }
}
