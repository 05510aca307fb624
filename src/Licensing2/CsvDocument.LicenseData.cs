using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal sealed partial class LicenseData
        {
            // Licence values. Those that reports write with ToString start non-null.
            internal string Value01 = "", Value02 = "", Value03 = "", Value04 = "", Value05 = "", Value06 = "", Value07 = "";
            internal string Value08 = "", Value09 = "", Value10 = "", Value11 = "", Value12 = "", Value13 = "", Value14 = "";
            internal string Value15 = "", Value16 = "", Value17 = "", Value18 = "", Value19 = "", Value20 = "", Value21 = "";
            internal string Value22 = "", Value23 = "", Value24 = "", Value25 = "", Value26 = "", Value27 = "", Value28 = "";
            internal string Value29 = "", Value30 = "", Value31 = "", Value32 = "", Value33 = "", Value34 = "", Value35 = "";
            internal string Value36 = "", Value37 = "", Value38 = "", Value39 = "", Value40 = "", Value41 = "", Value42 = "";
            internal string Value43 = "", Value44 = "", Value45 = "", Value46 = "", Value47 = "", Value48 = "", Value49 = "";
            internal string Value50 = "", Value51 = "", Value52 = "", Value53 = "", Value54 = "", Value55 = "", Value56 = "";
            internal string Value57 = "", Value58 = "", Value59 = "", Value60 = "", Value61 = "", Value62 = "", Value63 = "";
            internal string Value64 = "", Value65 = "", Value66 = "", Value67 = "", Value68 = "", Value69 = "", Value70 = "";
            internal string UserName = "", Password = "", ServerAddress = "", FilePath = "", AccessToken = "";
            internal string ApiKey = "", Edition = "", DefaultText = "", ExtraValue = "";
            internal string Setting1 = "", Setting2 = "", Setting3 = "", Setting4 = "", Setting5 = "", Setting6 = "";
            internal string Setting7 = "", Setting8 = "", Setting9 = "", Setting10 = "", Setting11 = "", Setting12 = "";
            internal string Setting13 = "", Setting14 = "", Setting15 = "";
            internal bool Feature1, Feature2, Feature3, Feature4, Feature5, Feature6, Feature7, Feature8, Feature9, Feature10, Feature11, Feature12;
            internal bool Feature13, Feature14, Feature15, Feature16, Feature17, Feature18, Feature19, Feature20, Feature21, Feature22, Feature23, Feature24;
            internal bool Feature25, Feature26, Feature27, Feature28, Feature29, Feature30, Feature31, Feature32, Feature33, Feature34, Feature35, Feature36;
            internal bool Feature37, Feature38, Feature39, Feature40, Feature41, Feature42, Feature43, Feature44, Feature45, Feature46, Feature47, Feature48;
            internal bool IsEnabled, IsActivated, IsLifetime, IsArchived, IsSupported, IsReadOnly, IsDraft;
            internal bool IncludeHeader, AllowOffline, CanExport, CanPrint, DefaultFlag;
            internal int Number1, Number2, Number3, Number4, Number5, Level, ItemCount, GracePeriod;
            internal DateTime ReportDate, CreatedOn, DateValue;
            internal Licensing.TrialLimit Kind, LimitType;
            internal Color ColorValue;
            /// <summary>The licence's own key; its bytes are stored as 32 three-digit groups.</summary>
            internal KeyGenerator Cipher = new KeyGenerator();
            internal IDictionary Attributes = new Hashtable();
            internal EncryptionContext Payload = new EncryptionContext();
            internal byte[] KeyBytes = new byte[0], Checksum = new byte[0], Data1 = new byte[0], Data2 = new byte[0];

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object ReadValue(FieldEntry entry, string name)
            {
                return entry.GetValue(name);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool ToBoolean(object value)
            {
                return Convert.ToBoolean(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static int ToInt32(object value)
            {
                return Convert.ToInt32(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object CutText(object text, int start, int length)
            {
                return SubstringAt(text, start, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object ParseEnum(Type enumType, object text)
            {
                return Enum.Parse(enumType, (string)text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static bool ValueEquals(object value, string text)
            {
                return string.Equals(value as string, text);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object SplitText(object text, char[] separators)
            {
                return ((string)text).Split(separators);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void AddAttribute(IDictionary attributes, object key, object value)
            {
                attributes.Add(key, value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void LoadCipher(KeyGenerator cipher, object value)
            {
                cipher.Initialize(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static string ConvertValue(object value)
            {
                return Convert.ToString(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static string FormatData(byte[] data)
            {
                return BytesToText(data);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static string FormatCipher(KeyGenerator cipher)
            {
                return cipher.ExportPublicKey();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object GetCipherBytes(KeyGenerator cipher)
            {
                return cipher.GetKeyBytes();
            }

            /// <summary>
            /// The key that Encrypt uses: the licence's own key bytes.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object GetEngine(KeyGenerator cipher)
            {
                return GetCipherBytes(cipher);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object Encrypt(object key, byte[] data)
            {
                return new CsvDocument().EncryptBytes(data, (byte[])key);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object GetDocument(EncryptionContext context)
            {
                return context.GetDocument();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static object FindEntry(object sections, string name)
            {
                return ((LicenseSource)sections).Find(name);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static LicenseSource GetSections(EncryptionContext context)
            {
                return context.GetSections();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private static void AddSection(LicenseSource sections, FieldEntry entry)
            {
                AddEntry(sections, entry);
            }
        }
    }
}
