/*
 * Builds text keys from up to four values chosen by boolean flags. BuildPlainKey and BuildSeedText
 * join the chosen values directly, with a separator between neighbours. BuildMd5Token and
 * BuildMd5Signature hash each chosen value with one MD5 instance and append formatted digest
 * bytes. When a flag is off, they instead hash the text built so far, then end with a digest of
 * the whole string. The methods share no state among themselves, but BuildMd5Token sets a
 * process-wide static on RSACryptoServiceProvider.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// NoInlining keeps each builder as its own call frame rather than letting the JIT fold it
        /// into callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildPlainKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            // Starting from an empty string makes the result "" when every flag is false.
            string key = "";
            if (useFirst)
            {
                key = (string)GetFirstValue();
            }
            if (useSecond)
            {
                // A separator goes in only when something is already present, so a skipped first
                // value never leaves a leading separator. For example, with only useSecond true,
                // the key is just the second value.
                if (key.Length > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.GetString(6364));
                }
                key += (string)GetSecondValue();
            }
            if (useThird)
            {
                if (GetLength(key) > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.GetString(6370));
                }
                key += GetThirdValue();
            }
            if (useFourth)
            {
                if (GetLength(key) > 0)
                {
                    key = (string)AppendValue(key, StringTable.Messages.GetString(6376));
                }
                key = (string)AppendValue(key, GetFourthValue());
            }
            return key;
        }

        /// <summary>
        /// Follows the same pattern as BuildPlainKey, but the third and fourth parts come from the
        /// Alt getters and the separators are different string-table entries, so the two methods
        /// are not interchangeable for the same flags.
        /// </summary>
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
                // The same rule applies here: a separator is added only after a non-empty seed.
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.GetString(6382));
                }
                seed = (string)AppendValue(seed, GetSecondValue());
            }
            if (useThird)
            {
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.GetString(6388));
                }
                seed = (string)AppendValue(seed, GetThirdValueAlt());
            }
            if (useFourth)
            {
                if (GetLength(seed) > 0)
                {
                    seed = (string)AppendValue(seed, StringTable.Messages.GetString(6394));
                }
                seed += (string)GetFourthValueAlt();
            }
            return seed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildMd5Token(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string token = "";
            // UseMachineKeyStore is a static property, so this setting stays in force for every
            // RSACryptoServiceProvider created afterwards in the process, not just for this call.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            // One MD5 instance is reused for every hash below. Each ComputeHash call digests its
            // whole input, so earlier calls do not leak into later ones.
            MD5 md5 = new MD5CryptoServiceProvider();

            if (useFirst)
            {
                // MD5 digests are 16 bytes, so every index used in this method (1 to 15) is in
                // range. For each chosen value, bytes 3 and 11 are formatted and appended,
                // followed by a fixed suffix.
                byte[] firstHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFirstValue()));
                token = (string)AppendValue(token, firstHash[3].ToString(StringTable.Messages.GetString(6400)));
                token = (string)AppendValues(token, firstHash[11].ToString(StringTable.Messages.GetString(6408)), StringTable.Messages.GetString(6416));
            }
            else
            {
                // With the first value off, the token starts from a fixed string rather than "".
                // The later fallback hashes therefore never digest an empty token.
                token = StringTable.Messages.GetString(6422);
            }

            if (useSecond)
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetSecondValue()));
                token += secondHash[3].ToString(StringTable.Messages.GetString(6436));
                token = string.Concat(token, secondHash[11].ToString(StringTable.Messages.GetString(6444)), StringTable.Messages.GetString(6452));
            }
            else
            {
                // When a value is skipped, the token accumulated so far is hashed instead, and
                // different byte positions are taken: 15 and 7 here, 2 and 14 for the third step,
                // 1 and 9 for the fourth. Each step's output feeds the next, so reordering the
                // blocks changes the result.
                byte[] secondHash = (byte[])ComputeDigest(md5, ((Encoding)GetTextEncoding()).GetBytes(token));
                token = (string)AppendValue(token, secondHash[15].ToString(StringTable.Messages.GetString(6458)));
                token = (string)AppendValues(token, secondHash[7].ToString(StringTable.Messages.GetString(6466)), StringTable.Messages.GetString(6474));
            }

            if (useThird)
            {
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetThirdValueAlt()));
                token = (string)AppendValue(token, thirdHash[3].ToString(StringTable.Messages.GetString(6480)));
                token = (string)AppendValues(token, thirdHash[11].ToString(StringTable.Messages.GetString(6488)), StringTable.Messages.GetString(6496));
            }
            else
            {
                // This digest covers everything appended so far, including the output of the
                // second step.
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), token));
                token = (string)AppendValue(token, thirdHash[2].ToString(StringTable.Messages.GetString(6502)));
                token = (string)AppendValues(token, thirdHash[14].ToString(StringTable.Messages.GetString(6510)), StringTable.Messages.GetString(6518));
            }

            if (useFourth)
            {
                // The fourth part comes from GetFourthValueV3; BuildMd5Signature uses
                // GetFourthValueV4 at the same point.
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFourthValueV3()));
                token = (string)AppendValue(token, fourthHash[3].ToString(StringTable.Messages.GetString(6524)));
                token = (string)AppendValues(token, fourthHash[11].ToString(StringTable.Messages.GetString(6532)), StringTable.Messages.GetString(6540));
            }
            else
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), token));
                token += fourthHash[1].ToString(StringTable.Messages.GetString(6546));
                token = (string)AppendValues(token, fourthHash[9].ToString(StringTable.Messages.GetString(6554)), StringTable.Messages.GetString(6562));
            }

            // The last digest covers the complete token, so its bytes 1 and 9 depend on every
            // earlier flag and value. For example, toggling useThird changes the third-step text
            // and therefore these two final bytes.
            byte[] finalHash = md5.ComputeHash((byte[])EncodeText(GetTextEncoding(), token));
            token = (string)AppendValue(token, finalHash[1].ToString(StringTable.Messages.GetString(6568)));
            token = (string)AppendValue(token, finalHash[9].ToString(StringTable.Messages.GetString(6576)));
            return token;
        }

        /// <summary>
        /// Mirrors BuildMd5Token step for step, with the same byte positions and fallbacks. It
        /// reads the first value through GetFirstValueAlt, the third through GetThirdValue and the
        /// fourth through GetFourthValueV4, and uses its own format and suffix strings, so it
        /// yields a different string from the same flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildMd5Signature(bool useFirst, bool useSecond, bool useThird, bool useFourth)
        {
            string signature = "";
            // Called once before any hashing; the MD5 instance is created only afterwards.
            SetMachineKeyStore(true);
            MD5 md5 = new MD5CryptoServiceProvider();

            if (useFirst)
            {
                byte[] firstHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFirstValueAlt()));
                signature = (string)AppendValue(signature, firstHash[3].ToString(StringTable.Messages.GetString(6584)));
                signature = (string)AppendValues(signature, firstHash[11].ToString(StringTable.Messages.GetString(6592)), StringTable.Messages.GetString(6600));
            }
            else
            {
                // As in BuildMd5Token, a fixed starting string ensures the fallback hashes below
                // always digest non-empty text.
                signature = StringTable.Messages.GetString(6606);
            }

            if (useSecond)
            {
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetSecondValue()));
                signature = (string)AppendValue(signature, secondHash[3].ToString(StringTable.Messages.GetString(6620)));
                signature = (string)AppendValues(signature, secondHash[11].ToString(StringTable.Messages.GetString(6628)), StringTable.Messages.GetString(6636));
            }
            else
            {
                // With useSecond off, the signature built so far is hashed, and bytes 15 and 7 are
                // appended.
                byte[] secondHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature = (string)AppendValue(signature, secondHash[15].ToString(StringTable.Messages.GetString(6642)));
                signature = (string)AppendValues(signature, secondHash[7].ToString(StringTable.Messages.GetString(6650)), StringTable.Messages.GetString(6658));
            }

            if (useThird)
            {
                // This branch calls md5.ComputeHash directly rather than ComputeDigest, but it
                // still takes bytes 3 and 11 like the other value branches.
                byte[] thirdHash = md5.ComputeHash((byte[])EncodeText(GetTextEncoding(), GetThirdValue()));
                signature = (string)AppendValue(signature, thirdHash[3].ToString(StringTable.Messages.GetString(6664)));
                signature = (string)AppendValues(signature, thirdHash[11].ToString(StringTable.Messages.GetString(6672)), StringTable.Messages.GetString(6680));
            }
            else
            {
                byte[] thirdHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature += thirdHash[2].ToString(StringTable.Messages.GetString(6686));
                signature = (string)AppendValues(signature, thirdHash[14].ToString(StringTable.Messages.GetString(6694)), StringTable.Messages.GetString(6702));
            }

            if (useFourth)
            {
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), GetFourthValueV4()));
                signature = (string)AppendValue(signature, fourthHash[3].ToString(StringTable.Messages.GetString(6708)));
                signature = (string)AppendValues(signature, fourthHash[11].ToString(StringTable.Messages.GetString(6716)), StringTable.Messages.GetString(6724));
            }
            else
            {
                // The fallback chain ends with bytes 1 and 9 of a hash over the current signature,
                // the same positions the final step uses.
                byte[] fourthHash = (byte[])ComputeDigest(md5, EncodeText(GetTextEncoding(), signature));
                signature = (string)AppendValue(signature, fourthHash[1].ToString(StringTable.Messages.GetString(6730)));
                signature = (string)AppendValues(signature, fourthHash[9].ToString(StringTable.Messages.GetString(6738)), StringTable.Messages.GetString(6746));
            }

            // The final hash runs over the full signature after all four steps, and two more
            // formatted bytes are appended before returning.
            byte[] finalHash = md5.ComputeHash(((Encoding)GetTextEncoding()).GetBytes(signature));
            signature = (string)AppendValue(signature, finalHash[1].ToString(StringTable.Messages.GetString(6752)));
            signature = (string)AppendValue(signature, finalHash[9].ToString(StringTable.Messages.GetString(6760)));
            return signature;
        }
    }
}
