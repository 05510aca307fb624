/*
 * Implements RSA arithmetic over BigNumber values, with all methods sharing the modulus, exponent
 * and CRT fields. Key material enters through FromXmlString or ImportParameters and leaves through
 * ExportParameters. EncryptRaw and DecryptRaw do plain modular exponentiation on blocks exactly
 * keySize bytes long. PadForEncryption builds a block in the PKCS#1 v1.5 layout before encrypting
 * it, and UnpadDecrypted reverses that layout after decrypting, so both sides must use the same
 * keySize. SignDataHash maps a hash OID to an identifier and passes it on to EncodePkcs1Padding.
 */
using System;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using System.Xml;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal partial class CustomRsa : RSA
        {
            #region Constructors
            public CustomRsa()
            {
                EnsureInitialized();
                // keySize is held in bytes, not bits, so this default means 128-byte blocks for
                // EncryptRaw, DecryptRaw and padding.
                keySize = 128;
            }

            public CustomRsa(int dwKeySize)
            {
                EnsureInitialized();
                // Converts bits to bytes by integer division, for example 2048 becomes 256; a bit
                // count that is not a multiple of 8 is rounded down.
                keySize = dwKeySize / 8;
            }
            #endregion
            #region Methods
            public override void FromXmlString(string xmlString)
            {
                StringReader srXMLFile = new StringReader(xmlString);
                XmlTextReader xtr = new XmlTextReader(srXMLFile);
                // XmlTextReader throws when it meets a DTD under Prohibit, so such input fails
                // instead of being expanded.
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                privateExponent = null;
                // Every field is cleared first, so an XML key without private elements leaves
                // those fields null rather than keeping values from an earlier import.
                modulus = exponent = primeP = primeQ = dp = dq = inverseQ = null;
                while (true)
                {
                    XmlNodeType xntOne = xtr.MoveToContent();
                    if (xntOne == XmlNodeType.Element)
                    {
                        string strElementName = xtr.Name;
                        // The && chain stops at the first TryReadXmlNumber that returns true, each
                        // comparing the element name against a name from the string table. If none
                        // matches, the reader is advanced past the unrecognised element start.
                        if (!TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10062), ref modulus)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10080), ref exponent)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10100), ref primeP)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10106), ref primeQ)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10112), ref dp)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10120), ref dq)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10128), ref inverseQ)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10148), ref privateExponent))
                        {
                            xtr.Read();
                        }
                    }
                    else if (xntOne == XmlNodeType.None)
                    {
                        // MoveToContent reports None once the input is exhausted, which is the
                        // only normal way out of this loop.
                        return;
                    }
                    else if (xntOne == XmlNodeType.EndElement)
                    {
                        // Closing tags are consumed here so the loop can move on to the next
                        // sibling element.
                        xtr.ReadEndElement();
                    }
                    else
                    {
                        // Any other node kind that MoveToContent stops on is treated as malformed
                        // input.
                        throw new ArgumentException();
                    }
                }
            }

            public override void ImportParameters(RSAParameters parameters)
            {
                // Modulus and exponent are always wrapped, while each private part below becomes
                // null when it is absent, giving a public-only key.
                modulus = new BigNumber(parameters.Modulus);
                exponent = new BigNumber(parameters.Exponent);
                primeP = !ReferenceEquals(parameters.P, null) ? new BigNumber(parameters.P) : null;
                primeQ = !ReferenceEquals(parameters.Q, null) ? new BigNumber(parameters.Q) : null;
                dp = !ReferenceEquals(parameters.DP, null) ? new BigNumber(parameters.DP) : null;
                dq = !ReferenceEquals(parameters.DQ, null) ? new BigNumber(parameters.DQ) : null;
                inverseQ = !ReferenceEquals(parameters.InverseQ, null) ? new BigNumber(parameters.InverseQ) : null;
                privateExponent = !ReferenceEquals(parameters.D, null) ? new BigNumber(parameters.D) : null;
            }

            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters result = default(RSAParameters);
                result.Modulus = modulus.ToByteArray();
                result.Exponent = exponent.ToByteArray();
                // Every private field is dereferenced here, so exporting private parameters needs
                // a key that set all six of them; a null field raises NullReferenceException.
                if (includePrivateParameters)
                {
                    result.P = primeP.ToByteArray();
                    result.Q = primeQ.ToByteArray();
                    result.DP = dp.ToByteArray();
                    result.DQ = dq.ToByteArray();
                    result.InverseQ = inverseQ.ToByteArray();
                    result.D = privateExponent.ToByteArray();
                }
                return result;
            }

            public byte[] EncryptRaw(byte[] rgb)
            {
                // Input must be exactly one block long, and the value it encodes must then be
                // below the modulus.
                if (rgb.Length != keySize)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10154));
                }
                if (ReferenceEquals(modulus, null))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10226));
                }
                BigNumber bi = new BigNumber(rgb);
                if (bi.Value >= modulus.Value)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10252));
                }
                bi = new BigNumber(BigInteger.ModPow(bi.Value, exponent.Value, modulus.Value));
                byte[] result = bi.ToByteArray();
                // ModPow can return fewer bytes than a full block when the result is small, so
                // PadToLength is asked for keySize bytes.
                return PadToLength(result, keySize);
            }

            public byte[] DecryptRaw(byte[] rgb)
            {
                if (rgb.Length != keySize)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10298));
                }
                if (ReferenceEquals(privateExponent, null))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10370));
                }
                BigNumber bi = new BigNumber(rgb);
                // This uses modulus while only privateExponent has been checked for null, so the
                // key must have been fully loaded.
                if (bi.Value >= modulus.Value)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10412));
                }
                bi = new BigNumber(BigInteger.ModPow(bi.Value, privateExponent.Value, modulus.Value));
                byte[] result = bi.ToByteArray();
                return PadToLength(result, keySize);
            }

            /// <summary>
            /// Returns true only when p*q equals the modulus and e is coprime to (p-1)(q-1). For
            /// example, p=5 and q=11 give 55 and 4*10=40; e=3 passes with gcd 1, while e=5 fails
            /// with gcd 5.
            /// </summary>
            public bool ValidatePrimes()
            {
                BigNumber product = primeP * primeQ;
                if (product.Value != modulus.Value)
                {
                    return false;
                }
                BigNumber first = primeP - new BigNumber(1);
                BigNumber second = primeQ - new BigNumber(1);
                BigNumber combined = first * second;
                BigNumber check = new BigNumber(BigInteger.GreatestCommonDivisor(exponent.Value, combined.Value));
                if (check.Value != 1u)
                {
                    return false;
                }
                return true;
            }

            public byte[] PadForEncryption(byte[] rgb, bool fOAEP)
            {
                if (fOAEP)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10458));
                }
                int dataLength = rgb.Length;
                // Three bytes go to the two header bytes and the zero separator. With keySize 128
                // and 20 data bytes, padLength is 105, and the check below limits data to
                // keySize-11 bytes.
                int padLength = keySize - 3 - dataLength;
                if (padLength < 8)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10528));
                }
                byte[] block = new byte[keySize];
                block[0] = 0;
                block[1] = FormatTwo;
                byte[] padding = new byte[padLength];
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    rng.GetBytes(padding);
                }
                // Padding must hold no zero byte, because UnpadDecrypted ends the padding at the
                // first zero. A zero at index 5 becomes 5, and a zero at index 0 (or at 256, which
                // wraps to 0) becomes 1.
                for (int index = 0; index < padLength; index++)
                {
                    if (padding[index] == 0)
                    {
                        padding[index] = (byte)index;
                    }
                    if (padding[index] == 0)
                    {
                        padding[index] = 1;
                    }
                }
                Array.Copy(padding, 0, block, 2, padLength);
                // With padLength 105 the separator lands at index 107, and data fills indexes 108
                // to 127.
                block[padLength + 2] = 0;
                Array.Copy(rgb, 0, block, padLength + 3, dataLength);
                return EncryptRaw(block);
            }

            public byte[] UnpadDecrypted(byte[] rgb, bool fOAEP)
            {
                if (fOAEP)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10560));
                }
                byte[] block = DecryptRaw(rgb);
                // The first two bytes must match the header that PadForEncryption wrote, or the
                // block is rejected.
                if (block[0] != 0 || block[1] != FormatTwo)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10630));
                }
                int length = block.Length;
                int index = 2;
                // The scan stops before the last byte, so a zero there counts as no separator.
                // With the separator at index 107 of a 128-byte block, 20 data bytes are returned.
                while (index < length - 1)
                {
                    if (block[index] == 0)
                    {
                        index++;
                        int dataLength = length - index;
                        byte[] result = new byte[dataLength];
                        Array.Copy(block, index, result, 0, dataLength);
                        return result;
                    }
                    index++;
                }
                throw new ArgumentException(StringTable.Messages.GetString(10680));
            }

            public HashAlgorithmId ResolveHashIdentifier(string str)
            {
                // Comparison is case-insensitive against the OID that CryptoConfig maps from each
                // name, and the first match decides the result.
                if (string.Compare(str, CryptoConfig.MapNameToOID(StringTable.Messages.GetString(10714)), true) == 0)
                {
                    return HashAlgorithmId.Md5;
                }
                if (string.Compare(str, CryptoConfig.MapNameToOID(StringTable.Messages.GetString(10724)), true) == 0)
                {
                    return HashAlgorithmId.Sha1;
                }
                throw new ArgumentException(StringTable.Messages.GetString(10736));
            }

            public byte[] SignDataHash(byte[] rgb, string str)
            {
                // An unrecognised OID throws in ResolveHashIdentifier before any encoding starts.
                HashAlgorithmId forSignature = ResolveHashIdentifier(str);
                return EncodePkcs1Padding(rgb, forSignature);
            }
            #endregion
        }
    }
}
