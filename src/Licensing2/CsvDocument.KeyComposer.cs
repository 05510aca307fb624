using System;

using System.Drawing;

using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal partial class KeyComposer
        {
            /// <summary>
            /// Builds the first key variant from GetKeyPartA of the four flags. The same flags
            /// always give the same key, because nothing here adds state beyond the Crc32 reset.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string BuildPrimaryKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                string x;
                x = GetKeyPartA(useFirst, useSecond, useThird, useFourth) as string;
                byte[] keyBytes = ToKeyBytes(x) as byte[];
                // Crc32 state is reset between deriving the key bytes and the seed bytes, so the
                // seed depends only on x and not on whatever ToKeyBytes left behind. Moving or
                // dropping this call can change every key produced.
                ReinitializeState();
                byte[] seedBytes = ToSeedBytes(x) as byte[];
                x = "";
                // Seed bytes are written before key bytes. Only the first 20 characters survive
                // the cut below, so swapping the two loops changes which digits end up in the key.
                for(int index = 0; index < seedBytes.Length; index++)
                {
                    x = ConcatStrings(x, seedBytes[index].ToString(StringTable.Messages.GetString(9826))) as string;
                }
                for(int index = 0; index < keyBytes.Length; index++)
                {
                    x = ConcatStrings(x, keyBytes[index].ToString(StringTable.Messages.GetString(9834))) as string;
                }
                // Substring throws ArgumentOutOfRangeException if the formatted bytes give fewer
                // than 20 characters. Nothing in this method catches it, so it reaches the caller.
                x = SubstringOf(x, 0, 20) as string;
                // There are nine slots: five four-character groups with four separators between
                // them. The 20 characters are cut at offsets 0, 4, 8, 12 and 16, so the result is
                // 20 characters plus the four separators.
                string[] segments = new string[9];
                segments[0] = SubstringOf(x, 0, 4) as string;
                segments[1] = StringTable.Messages.GetString(9842);
                segments[2] = SubstringOf(x, 4, 4) as string;
                segments[3] = StringTable.Messages.GetString(9848);
                segments[4] = SubstringOf(x, 8, 4) as string;
                segments[5] = StringTable.Messages.GetString(9854);
                segments[6] = SubstringOf(x, 12, 4) as string;
                segments[7] = StringTable.Messages.GetString(9860);
                segments[8] = SubstringOf(x, 16, 4) as string;
                x = JoinSegments(segments) as string;
                return x;
            }
            /// <summary>
            /// Works the same way as BuildPrimaryKey, but starts from GetKeyPartB. Only that source
            /// string and the format and separator strings differ.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string BuildSecondaryKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                string x;
                x = GetKeyPartB(useFirst, useSecond, useThird, useFourth) as string;
                byte[] keyBytes = ToKeyBytes(x) as byte[];
                ReinitializeState();
                byte[] seedBytes = ToSeedBytes(x) as byte[];
                x = "";
                for(int index = 0; index < seedBytes.Length; index++)
                {
                    x = ConcatStrings(x, seedBytes[index].ToString(StringTable.Messages.GetString(9866))) as string;
                }
                for(int index = 0; index < keyBytes.Length; index++)
                {
                    x = ConcatStrings(x, keyBytes[index].ToString(StringTable.Messages.GetString(9874))) as string;
                }
                x = SubstringOf(x, 0, 20) as string;
                string[] segments = new string[9];
                segments[0] = x.Substring(0, 4);
                segments[1] = StringTable.Messages.GetString(9882);
                segments[2] = SubstringOf(x, 4, 4) as string;
                segments[3] = StringTable.Messages.GetString(9888);
                segments[4] = SubstringOf(x, 8, 4) as string;
                segments[5] = StringTable.Messages.GetString(9894);
                segments[6] = SubstringOf(x, 12, 4) as string;
                segments[7] = StringTable.Messages.GetString(9900);
                segments[8] = SubstringOf(x, 16, 4) as string;
                x = JoinSegments(segments) as string;
                return x;
            }
            /// <summary>
            /// Works the same way as BuildPrimaryKey, but starts from GetKeyPartF.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static string BuildTertiaryKey(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                string x;
                x = GetKeyPartF(useFirst, useSecond, useThird, useFourth) as string;
                byte[] keyBytes = ToKeyBytes(x) as byte[];
                ReinitializeState();
                byte[] seedBytes = ToSeedBytes(x) as byte[];
                x = "";
                for(int index = 0; index < seedBytes.Length; index++)
                {
                    x = ConcatStrings(x, seedBytes[index].ToString(StringTable.Messages.GetString(9906))) as string;
                }
                for(int index = 0; index < keyBytes.Length; index++)
                {
                    x = ConcatStrings(x, keyBytes[index].ToString(StringTable.Messages.GetString(9914))) as string;
                }
                x = SubstringOf(x, 0, 20) as string;
                string[] segments = new string[9];
                segments[0] = SubstringOf(x, 0, 4) as string;
                segments[1] = StringTable.Messages.GetString(9922);
                segments[2] = SubstringOf(x, 4, 4) as string;
                segments[3] = StringTable.Messages.GetString(9928);
                segments[4] = SubstringOf(x, 8, 4) as string;
                segments[5] = StringTable.Messages.GetString(9934);
                segments[6] = SubstringOf(x, 12, 4) as string;
                segments[7] = StringTable.Messages.GetString(9940);
                segments[8] = SubstringOf(x, 16, 4) as string;
                x = JoinSegments(segments) as string;
                return x;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private KeyComposer()
            {
                InitializeDiagnostics();
                InitializeInstance(this);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string ColorToHex(System.Drawing.Color color)
            {
                // The three parts are joined with no separator. HexToColor can read the result
                // back only if each component formats to exactly three characters.
                return (string)JoinThreeStrings(color.R.ToString(StringTable.Messages.GetString(9946)), color.G.ToString(StringTable.Messages.GetString(9954)), color.B.ToString(StringTable.Messages.GetString(9962)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static System.Drawing.Color HexToColor(string text)
            {
                // The input must hold at least nine characters, or Substring throws. Each
                // three-character slice is parsed as a decimal byte, so "255128000" gives R=255,
                // G=128, B=0. A slice above 255 throws OverflowException, and a slice that is not
                // a number throws FormatException.
                return MakeColor(ToByteValue(SubstringOf(text, 0, 3)), ToByteValue(SubstringOf(text, 3, 3)), ToByteValue(SubstringOf(text, 6, 3)));
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void DrawIconOrigin(Icon icon, Graphics graphics)
            {
                // Draws the icon with its upper-left corner at (0, 0) of the Graphics surface. Any
                // transform already set on the Graphics still applies.
                DrawIconInternal(graphics, icon, 0, 0);
            }
            /// <summary>
            /// Returns the one cached key and computes it at most once. A failed attempt stores the
            /// fallback string, and a later call returns that value without retrying.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string DecodeCachedValue()
            {
                // An empty CachedValue means the key has not been computed yet. The static
                // constructor sets it to "" rather than leaving it null, so this length check does
                // not throw on the first call.
                if(GetStringLength(CachedValue) > 0)
                {
                    return CachedValue;
                }
                try
                {
                    // The flags are fixed here, so the cached key always comes from the same flag
                    // combination, whatever flags the other builders are given.
                    string key = (string) GetKeyPartE(true, true, true, false);
                    // Unlike the three builders, this one takes its hash bytes from ToHashBytes
                    // rather than ToKeyBytes.
                    byte[] hashBytes = ToHashBytes(key) as byte[];
                    ReinitializeState();
                    byte[] seedBytes = ToSeedBytes(key) as byte[];
                    key = "";
                    for(int index = 0; index < seedBytes.Length; index++)
                    {
                        key = ConcatStrings(key, seedBytes[index].ToString(StringTable.Messages.GetString(9970))) as string;
                    }
                    for(int index = 0; index < hashBytes.Length; index++)
                    {
                        key = ConcatStrings(key, hashBytes[index].ToString(StringTable.Messages.GetString(9978))) as string;
                    }
                    key = SubstringOf(key, 0, 20) as string;
                    string[] segments = new string[9];
                    segments[0] = SubstringOf(key, 0, 4) as string;
                    segments[1] = StringTable.Messages.GetString(9986);
                    segments[2] = SubstringOf(key, 4, 4) as string;
                    segments[3] = StringTable.Messages.GetString(9992);
                    segments[4] = SubstringOf(key, 8, 4) as string;
                    segments[5] = StringTable.Messages.GetString(9998);
                    segments[6] = SubstringOf(key, 12, 4) as string;
                    segments[7] = StringTable.Messages.GetString(10004);
                    segments[8] = SubstringOf(key, 16, 4) as string;
                    key = JoinSegments(segments) as string;
                    CachedValue = key;
                }
                catch
                {
                    // Any exception in the block above, including a result shorter than 20
                    // characters, replaces the cache with this fixed string.
                    CachedValue = StringTable.Messages.GetString(10010);
                }
                return CachedValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            static KeyComposer()
            {
                // Runs before the first use of any static member, so CachedValue and the flags are
                // set before DecodeCachedValue reads them.
                InitializeDiagnostics();
                CachedValue = "";
                mRYWlivg7e = true;
                IsLoaded = true;
                IsEnabled2 = true;
                IsEnabled = false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToHashBytes(object text)
            {
                return CsvDocument.ComputeHashBytes((string) text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void ReinitializeState()
            {
                CsvDocument.Crc32.ResetToDefault();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToSeedBytes(object text)
            {
                return CsvDocument.Crc32.ComputeTextChecksum((string) text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ConcatStrings(object first, object second)
            {
                return string.Concat((string) first, (string) second);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringOf(object text, int start, int length)
            {
                // The casts and Substring throw on a non-string or an out-of-range window. This
                // helper does not clamp the window.
                return ((string) text).Substring(start, length);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object JoinSegments(object segments)
            {
                // string.Concat treats null elements as empty, so an unset slot would just shorten
                // the key instead of throwing.
                return string.Concat((string[]) segments);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysTrue()
            {
                return true;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool AlwaysFalse()
            {
                return false;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartA(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildAlternateFlagString(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartB(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildPlainKey(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartC(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildMd5Token(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartD(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildMd5Signature(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartE(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildFlagString(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToKeyBytes(object text)
            {
                return CsvDocument.ComputeReversedHash((string) text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetKeyPartF(bool useFirst, bool useSecond, bool useThird, bool useFourth)
            {
                return CsvDocument.BuildSeedText(useFirst, useSecond, useThird, useFourth);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeDiagnostics()
            {
                Entropy.NoOpPlaceholder.DoNothing();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object JoinThreeStrings(object first, object second, object third)
            {
                return string.Concat((string) first, (string) second, (string) third);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static byte ToByteValue(object text)
            {
                // Convert.ToByte(string) returns 0 for null and throws on text outside 0 to 255.
                return System.Convert.ToByte((string) text);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static System.Drawing.Color MakeColor(int red, int green, int blue)
            {
                // Color.FromArgb with three arguments gives an opaque colour (alpha 255). Each
                // argument must be in 0 to 255, or ArgumentException is thrown.
                return System.Drawing.Color.FromArgb(red, green, blue);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DrawIconInternal(object graphics, object icon, int x, int y)
            {
                ((System.Drawing.Graphics) graphics).DrawIcon((System.Drawing.Icon) icon, x, y);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetStringLength(object text)
            {
                // A null argument throws NullReferenceException here, so callers must keep the
                // value non-null.
                return ((string) text).Length;
            }
        }
        internal partial class CustomRsa : System.Security.Cryptography.RSA
        {
            private const int FormatOne = 1;
            private const int FormatTwo = 2;
            private static byte[] TagPrefixA;
            private static byte[] TagPrefixB;
            private int keySize;
            private CsvDocument.BigNumber modulus;
            private CsvDocument.BigNumber exponent;
            private CsvDocument.BigNumber primeP;
            private CsvDocument.BigNumber primeQ;
            private CsvDocument.BigNumber dp;
            private CsvDocument.BigNumber dq;
            private CsvDocument.BigNumber inverseQ;
            private CsvDocument.BigNumber privateExponent;
        }
    }
}
