using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildPlainKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string key = "";
            if (useFirst)
            {
                key = (string)GetFirstValue();
            }
            if (useSecond)
            {
                if (key.Length > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.Get(6364));
                }
                key += (string)GetSecondValue();
            }
            if (useThird)
            {
                if (GetLength(key) > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.Get(6370));
                }
                key += GetThirdValue();
            }
            if (useFourth)
            {
                if (GetLength(key) > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.Get(6376));
                }
                key = (string)AppendValue(key, GetFourthValue());
            }
            return key;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildSeedText(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string seed = "";
            if (useFirst)
            {
                seed = (string)GetFirstValue();
            }
            if (useSecond)
            {
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.Get(6382));
                }
                seed = (string)AppendValue(seed, GetSecondValue());
            }
            if (useThird)
            {
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.Get(6388));
                }
                seed = (string)AppendValue(seed, GetThirdValueAlt());
            }
            if (useFourth)
            {
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.Get(6394));
                }
                seed += (string)GetFourthValueAlt();
            }
            return seed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildMd5Token(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string token = "";
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            MD5 md5 = new MD5CryptoServiceProvider();

            if (useFirst)
            {
                byte[] firstHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFirstValue()));
                token = (string)AppendValue(token, firstHash[3].ToString(StringTable.Messages.Get(6400)));
                token = (string)AppendValues(token, firstHash[11].ToString(StringTable.Messages.Get(6408)), StringTable.Messages.Get(6416));
            }
            else
            {
                token = StringTable.Messages.Get(6422);
            }

            if (useSecond)
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetSecondValue()));
                token += secondHash[3].ToString(StringTable.Messages.Get(6436));
                token = string.Concat(token, secondHash[11].ToString(StringTable.Messages.Get(6444)), StringTable.Messages.Get(6452));
            }
            else
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, ((Encoding)GetTextEncoding()).GetBytes(token));
                token = (string)AppendValue(token, secondHash[15].ToString(StringTable.Messages.Get(6458)));
                token = (string)AppendValues(token, secondHash[7].ToString(StringTable.Messages.Get(6466)), StringTable.Messages.Get(6474));
            }

            if (useThird)
            {
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetThirdValueAlt()));
                token = (string)AppendValue(token, thirdHash[3].ToString(StringTable.Messages.Get(6480)));
                token = (string)AppendValues(token, thirdHash[11].ToString(StringTable.Messages.Get(6488)), StringTable.Messages.Get(6496));
            }
            else
            {
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), token));
                token = (string)AppendValue(token, thirdHash[2].ToString(StringTable.Messages.Get(6502)));
                token = (string)AppendValues(token, thirdHash[14].ToString(StringTable.Messages.Get(6510)), StringTable.Messages.Get(6518));
            }

            if (useFourth)
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFourthValueV3()));
                token = (string)AppendValue(token, fourthHash[3].ToString(StringTable.Messages.Get(6524)));
                token = (string)AppendValues(token, fourthHash[11].ToString(StringTable.Messages.Get(6532)), StringTable.Messages.Get(6540));
            }
            else
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), token));
                token += fourthHash[1].ToString(StringTable.Messages.Get(6546));
                token = (string)AppendValues(token, fourthHash[9].ToString(StringTable.Messages.Get(6554)), StringTable.Messages.Get(6562));
            }

            byte[] finalHash = md5.ComputeHash((byte[])EncodeText(GetTextEncoding(), token));
            token = (string)AppendValue(token, finalHash[1].ToString(StringTable.Messages.Get(6568)));
            token = (string)AppendValue(token, finalHash[9].ToString(StringTable.Messages.Get(6576)));
            return token;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildMd5Signature(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string signature = "";
            SetMachineKeyStore(true);
            MD5 md5 = new MD5CryptoServiceProvider();

            if (useFirst)
            {
                byte[] firstHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFirstValueAlt()));
                signature = (string)AppendValue(signature, firstHash[3].ToString(StringTable.Messages.Get(6584)));
                signature = (string)AppendValues(signature, firstHash[11].ToString(StringTable.Messages.Get(6592)), StringTable.Messages.Get(6600));
            }
            else
            {
                signature = StringTable.Messages.Get(6606);
            }

            if (useSecond)
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetSecondValue()));
                signature = (string)AppendValue(signature, secondHash[3].ToString(StringTable.Messages.Get(6620)));
                signature = (string)AppendValues(signature, secondHash[11].ToString(StringTable.Messages.Get(6628)), StringTable.Messages.Get(6636));
            }
            else
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature = (string)AppendValue(signature, secondHash[15].ToString(StringTable.Messages.Get(6642)));
                signature = (string)AppendValues(signature, secondHash[7].ToString(StringTable.Messages.Get(6650)), StringTable.Messages.Get(6658));
            }

            if (useThird)
            {
                byte[] thirdHash = md5.ComputeHash((byte[])EncodeText(GetTextEncoding(), GetThirdValue()));
                signature = (string)AppendValue(signature, thirdHash[3].ToString(StringTable.Messages.Get(6664)));
                signature = (string)AppendValues(signature, thirdHash[11].ToString(StringTable.Messages.Get(6672)), StringTable.Messages.Get(6680));
            }
            else
            {
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature += thirdHash[2].ToString(StringTable.Messages.Get(6686));
                signature = (string)AppendValues(signature, thirdHash[14].ToString(StringTable.Messages.Get(6694)), StringTable.Messages.Get(6702));
            }

            if (useFourth)
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFourthValueV4()));
                signature = (string)AppendValue(signature, fourthHash[3].ToString(StringTable.Messages.Get(6708)));
                signature = (string)AppendValues(signature, fourthHash[11].ToString(StringTable.Messages.Get(6716)), StringTable.Messages.Get(6724));
            }
            else
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature = (string)AppendValue(signature, fourthHash[1].ToString(StringTable.Messages.Get(6730)));
                signature = (string)AppendValues(signature, fourthHash[9].ToString(StringTable.Messages.Get(6738)), StringTable.Messages.Get(6746));
            }

            byte[] finalHash = md5.ComputeHash(((Encoding)GetTextEncoding()).GetBytes(signature));
            signature = (string)AppendValue(signature, finalHash[1].ToString(StringTable.Messages.Get(6752)));
            signature = (string)AppendValue(signature, finalHash[9].ToString(StringTable.Messages.Get(6760)));
            return signature;
        }
    }
}
