using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        // Cipher key material, read one byte per character. It is part of the hidden data and
        // is never assigned in these sources, so every cipher call fails into its own catch.
        private static string primaryKey;
        private static string primaryIv;
        private static string secondaryKey;
        private static string secondaryIv;

        // Machine values, each read once per process by its Query/Read method.
        private static string FirstValue = "";
        private static bool FirstValueLoaded;
        private static string MatchingValue = "";
        private static bool MatchingValueLoaded;
        private static string NonEmptyValue = "";
        private static bool NonEmptyValueLoaded;
        private static string FallbackValue = "";
        private static bool FallbackValueLoaded;
        private static string EnvironmentValue = "";
        private static bool EnvironmentValueLoaded;
        private static string CompositeKey = "";
        private static bool CompositeKeyLoaded;
        private static string LazyValue = "";
        private static bool LazyValueLoaded;
        private static string CachedValue = "";
        private static bool CachedValueLoaded;
        private static string DeferredValue = "";
        private static bool DeferredValueLoaded;

        #region Cipher calls

        // The cipher entry points hand their work to the existing cipher methods. While the key
        // material stays hidden, each run fails into that method's catch: one zero byte.

        /// <summary>
        /// Runs EncryptStreamToStream with the primary or the secondary key and IV. A failed run
        /// gives one zero byte, like the other cipher methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] ReadStream(MemoryStream input, bool useSecondary)
        {
            MemoryStream output = EncryptStreamToStream(input, useSecondary);
            return output == null ? new byte[1] : output.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReadStream(CsvDocument document, MemoryStream input, bool useSecondary)
        {
            return document.ReadStream(input, useSecondary);
        }

        /// <summary>
        /// Runs EncryptStreamToBytes with the primary or the secondary key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReadStreamPart(CsvDocument document, MemoryStream input, bool useSecondary)
        {
            return document.EncryptStreamToBytes(input, CipherKey(useSecondary));
        }

        /// <summary>
        /// Runs DecryptStreamToBytes with the primary or the secondary key and IV.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Transform(MemoryStream input, bool useSecondary)
        {
            return DecryptStreamToBytes(input, CipherKey(useSecondary), useSecondary);
        }

        /// <summary>
        /// The primary or secondary key text as bytes, one per character, or null while the key
        /// is not set (the cipher method then fails into its catch).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] CipherKey(bool useSecondary)
        {
            string keyText = useSecondary ? secondaryKey : primaryKey;
            if (keyText == null)
            {
                return null;
            }
            byte[] keyBytes = new byte[keyText.Length];
            for (int index = 0; index < keyText.Length; index++)
            {
                keyBytes[index] = Convert.ToByte(keyText[index]);
            }
            return keyBytes;
        }

        #endregion

        #region Machine values

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFirstValue()
        {
            return QueryFirstValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFirstValueAlt()
        {
            return ReadEnvironmentValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSecondValue()
        {
            return QueryMatchingValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetThirdValue()
        {
            return QueryFallbackValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetThirdValueAlt()
        {
            return BuildCompositeKey();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFourthValue()
        {
            return ReadLazyValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFourthValueAlt()
        {
            return ReadCachedValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFourthValueV3()
        {
            return ReadDeferredValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFourthValueV4()
        {
            return QueryEmptyCheckedValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFirstFlagPart()
        {
            return GetFirstValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSecondFlagPart()
        {
            return GetSecondValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetThirdFlagPart()
        {
            return GetThirdValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFourthFlagPart()
        {
            return GetFourthValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetAlternateFirstFlagPart()
        {
            return GetFirstValueAlt();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetAlternateSecondFlagPart()
        {
            return GetSecondValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetAlternateFourthFlagPart()
        {
            return GetFourthValueAlt();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchOne()
        {
            return QueryFirstValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchTwo()
        {
            return QueryMatchingValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchThree()
        {
            return QueryNonEmptyValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchFour()
        {
            return QueryCheckedValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchFive()
        {
            return QueryEmptyCheckedValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeDispatchSix()
        {
            return FindHardwareSerial();
        }

        /// <summary>
        /// Joins two values with the separator between them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object InvokeLookup(object first, string separator, object second)
        {
            return string.Concat((string)first, separator, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object FetchSecondaryValue()
        {
            return FindHardwareSerial();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object TransformText(string text)
        {
            return text.Trim();
        }

        #endregion

        #region Text and hash helpers

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte IntToByte(int value)
        {
            return Convert.ToByte(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte ParseByte(object text)
        {
            return Convert.ToByte((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object SubstringAt(object text, int start, int length)
        {
            return ((string)text).Substring(start, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string BytesToText(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ProcessBytes(object bytes)
        {
            return BytesToString((byte[])bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToHexString(byte[] bytes)
        {
            return BytesToString(bytes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static HashAlgorithm CreateHashAlgorithm()
        {
            return new MD5CryptoServiceProvider();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Encoding GetTextEncoding()
        {
            return Encoding.UTF8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string EncodeHash(byte[] hash)
        {
            return BytesToText(hash);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object EncodeText(Encoding encoding, string text)
        {
            return encoding.GetBytes(text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ComputeDigest(HashAlgorithm algorithm, object data)
        {
            return algorithm.ComputeHash((byte[])data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object AppendValue(string text, string value)
        {
            return string.Concat(text, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object AppendValues(string text, string first, string second)
        {
            return string.Concat(text, first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int GetLength(object text)
        {
            return ((string)text).Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ConcatStrings(string[] parts)
        {
            return string.Concat(parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReplaceText(object text, string oldValue, string newValue)
        {
            return ((string)text).Replace(oldValue, newValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetMachineKeyStore(bool value)
        {
            RSACryptoServiceProvider.UseMachineKeyStore = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LicenseSource GetEntries(EncryptionContext context)
        {
            return context.GetEntries();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddEntry(LicenseSource sections, FieldEntry entry)
        {
            sections.Add(entry);
        }

        #endregion
    }
}
