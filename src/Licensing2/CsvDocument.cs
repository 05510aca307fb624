/*
 * Runs byte arrays and memory streams through Rijndael in CBC mode, using keys and IVs from the
 * string fields or from a key array the caller passes in. Every method turns its IV string into
 * bytes, builds a transform, and writes the whole input through a write-mode CryptoStream. It then
 * reads the result from the backing MemoryStream after FlushFinalBlock. Exceptions are caught
 * inside each method and come back as a one-byte array, or as null for the stream-returning
 * method.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        public byte[] DecryptStreamToBytes(MemoryStream input, byte[] key, bool useSecondaryIv)
        {
            try
            {
                // useSecondaryIv only switches the IV, and the key always comes from the caller.
                string ivText = useSecondaryIv ? secondaryIv : primaryIv;
                byte[] keyBytes = key;
                byte[] ivBytes = new byte[ivText.Length];
                // Each character becomes one byte, so a 16-character IV string gives the 16-byte
                // IV that Rijndael's default 128-bit block needs. A character above 255 makes
                // Convert.ToByte throw, which lands in the catch.
                for (int index = 0; index < ivText.Length; index++)
                {
                    ivBytes[index] = Convert.ToByte(ivText[index]);
                }

                // Padding stays at the default PKCS7, so a wrong key or damaged input usually
                // fails in FlushFinalBlock rather than returning garbage.
                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                // ToArray copies the whole stream, so the input's read position does not matter.
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock must run before output.ToArray(), or the last block would be
                // missing from the result.
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                // A one-byte zero array marks any failure, such as a bad key or IV length, a bad
                // character or bad padding.
                return new byte[1];
            }
        }

        public byte[] EncryptBytes(byte[] data, byte[] key)
        {
            try
            {
                // EncryptBytes always uses the primary IV and offers no secondary choice.
                string ivText = primaryIv;
                byte[] ivBytes = new byte[ivText.Length];
                for (int index = 0; index < ivText.Length; index++)
                {
                    ivBytes[index] = Convert.ToByte(ivText[index]);
                }

                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndaelManaged.CreateEncryptor(key, ivBytes);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                cryptoStream.Write(data, 0, data.Length);
                // The last block is padded out to 16 bytes, so 20 input bytes come out as 32.
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                return new byte[1];
            }
        }

        public byte[] EncryptStreamToBytes(MemoryStream input, byte[] key)
        {
            try
            {
                string ivText = primaryIv;
                byte[] ivBytes = new byte[ivText.Length];
                for (int index = 0; index < ivText.Length; index++)
                {
                    ivBytes[index] = Convert.ToByte(ivText[index]);
                }

                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndaelManaged.CreateDecryptor(key, ivBytes);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                // As above, the whole input is copied whatever its position.
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                cryptoStream.Close();
                return result;
            }
            catch
            {
                return new byte[1];
            }
        }

        public MemoryStream EncryptStreamToStream(MemoryStream input, bool useSecondary)
        {
            try
            {
                // useSecondary swaps key and IV together, so each pair stays matched.
                string keyText = primaryKey;
                string ivText = primaryIv;
                if (useSecondary)
                {
                    keyText = secondaryKey;
                    ivText = secondaryIv;
                }

                // The key uses the same one-byte-per-character mapping, so the key string must be
                // 16, 24 or 32 characters long for Rijndael to accept it.
                byte[] keyBytes = new byte[keyText.Length];
                for (int index = 0; index < keyText.Length; index++)
                {
                    keyBytes[index] = Convert.ToByte(keyText[index]);
                }

                byte[] ivBytes = new byte[ivText.Length];
                for (int index = 0; index < ivText.Length; index++)
                {
                    ivBytes[index] = Convert.ToByte(ivText[index]);
                }

                RijndaelManaged rijndaelManaged = new RijndaelManaged();
                rijndaelManaged.Mode = CipherMode.CBC;
                ICryptoTransform transform = rijndaelManaged.CreateDecryptor(keyBytes, ivBytes);
                MemoryStream output = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                cryptoStream.Write(data, 0, data.Length);
                cryptoStream.FlushFinalBlock();
                output.Close();
                cryptoStream.Close();
                return output;
            }
            catch
            {
                // Failure gives null here instead of a one-byte array, so callers must check for
                // null.
                return null;
            }
        }
    }
}
