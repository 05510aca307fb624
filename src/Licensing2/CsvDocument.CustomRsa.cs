using System;
using System.IO;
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
                keySize = 128;
            }

            public CustomRsa(int dwKeySize)
            {
                EnsureInitialized();
                keySize = dwKeySize / 8;
            }
            #endregion
            #region Methods
            public override void FromXmlString(string xmlString)
            {
                StringReader srXMLFile = new StringReader(xmlString);
                XmlTextReader xtr = new XmlTextReader(srXMLFile);
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                cachedKey = null;
                XJ0UrtrOJI = primeQ = expDP = expDQ = coeffQInv = dq = modulusN = null;
                while (true)
                {
                    XmlNodeType xntOne = DiZPCYpdWVmHGC842qJ(xtr);
                    if (xntOne == XmlNodeType.Element)
                    {
                        string strElementName = (string)uyXDlYpahRnMY03Z99g(xtr);
                        if (!TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10062), ref XJ0UrtrOJI)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10080), ref primeQ)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10100), ref expDP)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10106), ref expDQ)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10112), ref coeffQInv)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10120), ref dq)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10128), ref modulusN)
                            && !TryReadXmlNumber(xtr, strElementName, StringTable.Messages.GetString(10148), ref cachedKey))
                        {
                            qHvb2HpD3mayCVaCb40(xtr);
                        }
                    }
                    else if (xntOne == XmlNodeType.None)
                    {
                        return;
                    }
                    else if (xntOne == XmlNodeType.EndElement)
                    {
                        wLYDidpHWZpT0OOeTib(xtr);
                    }
                    else
                    {
                        throw new ArgumentException();
                    }
                }
            }

            public override void ImportParameters(RSAParameters parameters)
            {
                XJ0UrtrOJI = new BigNumber(parameters.Modulus);
                primeQ = new BigNumber(parameters.Exponent);
                expDP = !suIsCmpsJohZtagQPjX(parameters.P, null) ? new BigNumber(parameters.P) : null;
                expDQ = !suIsCmpsJohZtagQPjX(parameters.Q, null) ? new BigNumber(parameters.Q) : null;
                coeffQInv = !suIsCmpsJohZtagQPjX(parameters.DP, null) ? new BigNumber(parameters.DP) : null;
                dq = !suIsCmpsJohZtagQPjX(parameters.DQ, null) ? new BigNumber(parameters.DQ) : null;
                modulusN = !suIsCmpsJohZtagQPjX(parameters.InverseQ, null) ? new BigNumber(parameters.InverseQ) : null;
                cachedKey = !ReferenceEquals(parameters.D, null) ? new BigNumber(parameters.D) : null;
            }

            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters result = default(RSAParameters);
                result.Modulus = (byte[])YhO8PVp39Q5kXZkIKSR(XJ0UrtrOJI);
                result.Exponent = (byte[])YhO8PVp39Q5kXZkIKSR(primeQ);
                if (includePrivateParameters)
                {
                    result.P = (byte[])YhO8PVp39Q5kXZkIKSR(expDP);
                    result.Q = (byte[])YhO8PVp39Q5kXZkIKSR(expDQ);
                    result.DP = (byte[])YhO8PVp39Q5kXZkIKSR(coeffQInv);
                    result.DQ = (byte[])YhO8PVp39Q5kXZkIKSR(dq);
                    result.InverseQ = (byte[])YhO8PVp39Q5kXZkIKSR(modulusN);
                    result.D = (byte[])YhO8PVp39Q5kXZkIKSR(cachedKey);
                }
                return result;
            }

            public byte[] EncryptRaw(byte[] rgb)
            {
                if (rgb.Length != keySize)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10154));
                }
                if (suIsCmpsJohZtagQPjX(XJ0UrtrOJI, null))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10226));
                }
                BigNumber bi = new BigNumber(rgb);
                if (YxV5pCpjB3w78qNRopG(bi, XJ0UrtrOJI))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10252));
                }
                bi = (BigNumber)iJcBIQpEJJ0KSyI9oj4(bi, primeQ, XJ0UrtrOJI);
                byte[] result = (byte[])YhO8PVp39Q5kXZkIKSR(bi);
                return PadToLength(result, keySize);
            }

            public byte[] DecryptRaw(byte[] rgb)
            {
                if (rgb.Length != keySize)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10298));
                }
                if (suIsCmpsJohZtagQPjX(cachedKey, null))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10370));
                }
                BigNumber bi = new BigNumber(rgb);
                if (YxV5pCpjB3w78qNRopG(bi, XJ0UrtrOJI))
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10412));
                }
                bi = (BigNumber)iJcBIQpEJJ0KSyI9oj4(bi, cachedKey, XJ0UrtrOJI);
                byte[] result = (byte[])YhO8PVp39Q5kXZkIKSR(bi);
                return PadToLength(result, keySize);
            }

            public bool ValidatePrimes()
            {
                BigNumber product = expDP * expDQ;
                if (XXSCkqpyjVpLNooo3fb(product, XJ0UrtrOJI))
                {
                    return false;
                }
                BigNumber first = expDP - (BigNumber)EkBW26poMy3I4N3BdSh(1);
                BigNumber second = (BigNumber)NOFjAPpbS8uHR0Wqe55(expDQ, EkBW26poMy3I4N3BdSh(1));
                BigNumber combined = (BigNumber)OEpjbopUYdp3onqSZYV(first, second);
                BigNumber check = (BigNumber)Gp6lHwprwCu5Mms3KNq(primeQ, combined);
                if (mRDrtgpxf863yKsCrnl(check, 1u))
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
                int padLength = keySize - 3 - dataLength;
                if (padLength < 8)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10528));
                }
                byte[] block = new byte[keySize];
                block[0] = 0;
                block[1] = 2;
                byte[] padding = new byte[padLength];
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    MaSEuVpq6JBwmed0YFJ(rng, padding);
                }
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
                v9v3NcpwR74T9pRLOrk(padding, 0, block, 2, padLength);
                block[padLength + 2] = 0;
                v9v3NcpwR74T9pRLOrk(rgb, 0, block, padLength + 3, dataLength);
                return EncryptRaw(block);
            }

            public byte[] UnpadDecrypted(byte[] rgb, bool fOAEP)
            {
                if (fOAEP)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10560));
                }
                byte[] block = DecryptRaw(rgb);
                if (block[0] != 0 || block[1] != 2)
                {
                    throw new ArgumentException(StringTable.Messages.GetString(10630));
                }
                int length = block.Length;
                int index = 2;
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
                if (eW2cH8pn7R2ARqhJsXQ(str, CryptoConfig.MapNameToOID(StringTable.Messages.GetString(10714)), true) == 0)
                {
                    return HashAlgorithmId.Md5;
                }
                if (string.Compare(str, (string)M4pPuRpOsyLuPH3qTEi(StringTable.Messages.GetString(10724)), true) == 0)
                {
                    return HashAlgorithmId.Sha1;
                }
                throw new ArgumentException(StringTable.Messages.GetString(10736));
            }

            public byte[] SignDataHash(byte[] rgb, string str)
            {
                HashAlgorithmId forSignature = ResolveHashIdentifier(str);
                return EncodePkcs1Padding(rgb, forSignature);
            }
            #endregion
        }
    }
}
