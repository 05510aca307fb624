/*
 * Gathers identifying values from the machine's management instrumentation, and provides string
 * hashing and flag-string helpers for the licensing code. CollectInventoryBytes queries three
 * management classes in turn. It turns the first instance of each class into a FieldEntry of named
 * fields, adds the entries to one EncryptionContext, and returns what that context writes, as
 * bytes. The hash helpers all use GetTextEncoding and CreateHashAlgorithm, so equal text gives
 * equal digests; they differ only in input byte order or output form. The two flag builders join
 * the parts chosen by their arguments with separators from the string table.
 */
using System;
using System.IO;
using System.Management;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        /// <summary>
        /// Queries the three classes in a fixed order, so their entries reach the context in that
        /// order. A class with no instances adds no entry, so the result holds between zero and
        /// three entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] CollectInventoryBytes()
        {
            EncryptionContext context = new EncryptionContext();

            var managementClass = new ManagementClass(StringTable.Messages.GetString(5476));
            var instances = managementClass.GetInstances();
            // Only the first instance counts: the break at the end of the body stops after one
            // entry, and any further instances are ignored.
            foreach (ManagementObject item in instances)
            {
                FieldEntry entry = new FieldEntry(StringTable.Messages.GetString(5500));

                // The null test and the value read use separate string-table indexes. A null value
                // still adds a field, named by yet another index and with an empty value, so the
                // entry gets one field per check either way.
                if (item.Properties[StringTable.Messages.GetString(5512)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(5540), item.Properties[StringTable.Messages.GetString(5568)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(5596), "", "");
                }

                if (item.Properties[StringTable.Messages.GetString(5624)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(5642), item.Properties[StringTable.Messages.GetString(5660)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(5678), "", "");
                }

                if (item.Properties[StringTable.Messages.GetString(5696)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(5734), item.Properties[StringTable.Messages.GetString(5772)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(5810), "", "");
                }

                // The entry is added only after all three checks, so it always carries three
                // fields.
                context.GetEntries().Add(entry);
                break;
            }

            // The second class contributes an entry with a single field, built by the same
            // test-then-add pattern.
            managementClass = new ManagementClass(StringTable.Messages.GetString(5848));
            instances = managementClass.GetInstances();
            foreach (ManagementObject item in instances)
            {
                FieldEntry entry = new FieldEntry(StringTable.Messages.GetString(5882));

                if (item.Properties[StringTable.Messages.GetString(5896)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(5924), item.Properties[StringTable.Messages.GetString(5952)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(5980), "", "");
                }

                context.GetEntries().Add(entry);
                break;
            }

            // The third class follows the first class's pattern: three checks, each adding either
            // its value or an empty field.
            managementClass = new ManagementClass(StringTable.Messages.GetString(6008));
            instances = managementClass.GetInstances();
            foreach (ManagementObject item in instances)
            {
                FieldEntry entry = new FieldEntry(StringTable.Messages.GetString(6042));

                if (item.Properties[StringTable.Messages.GetString(6064)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(6092), item.Properties[StringTable.Messages.GetString(6120)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(6148), "", "");
                }

                if (item.Properties[StringTable.Messages.GetString(6176)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(6188), item.Properties[StringTable.Messages.GetString(6200)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(6212), "", "");
                }

                if (item.Properties[StringTable.Messages.GetString(6224)].Value != null)
                {
                    entry.AddField(StringTable.Messages.GetString(6250), item.Properties[StringTable.Messages.GetString(6276)].Value.ToString(), "");
                }
                else
                {
                    entry.AddField(StringTable.Messages.GetString(6302), "", "");
                }

                context.GetEntries().Add(entry);
                break;
            }

            // The context writes its text through a StreamWriter into an in-memory stream, and the
            // stream's buffer is returned as the result.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            context.WriteTo(writer);
            return stream.ToArray();
        }

        /// <summary>
        /// Encodes the text, hashes the bytes and renders the digest through ToHexString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeHashHex(string text)
        {
            var bytes = GetTextEncoding().GetBytes(text);
            var algorithm = CreateHashAlgorithm();
            var hash = algorithm.ComputeHash(bytes);
            return ToHexString(hash);
        }

        /// <summary>
        /// Gives the same digest as ComputeHashHex for the same text, as raw bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ComputeHashBytes(string text)
        {
            var bytes = GetTextEncoding().GetBytes(text);
            var algorithm = CreateHashAlgorithm();
            var hash = algorithm.ComputeHash(bytes);
            return hash;
        }

        /// <summary>
        /// Array.Reverse works on the encoded bytes, not on characters. For a two-byte character
        /// encoding this also swaps the bytes inside each character. The digest therefore differs
        /// from ComputeHashBytes for the same text, unless the byte sequence is a palindrome.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ComputeReversedHash(string text)
        {
            var bytes = GetTextEncoding().GetBytes(text);
            Array.Reverse(bytes);
            var algorithm = CreateHashAlgorithm();
            var hash = algorithm.ComputeHash(bytes);
            return hash;
        }

        /// <summary>
        /// Gives the same digest as ComputeHashBytes, turned into text by EncodeHash rather than as
        /// hex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeHashText(string text)
        {
            var bytes = GetTextEncoding().GetBytes(text);

            var algorithm = CreateHashAlgorithm();
            var hash = algorithm.ComputeHash(bytes);

            return EncodeHash(hash);
        }

        /// <summary>
        /// Writes the ToBytes output of a newly constructed context, and adds no entries before
        /// doing so. FileMode.Create replaces any existing file, and the using block closes the
        /// stream even if the write throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveInventoryToFile(string path)
        {
            var context = new EncryptionContext();
            var data = context.ToBytes();
            using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                fileStream.Write(data, 0, data.Length);
                fileStream.Flush();
            }
        }

        /// <summary>
        /// Adds the chosen parts in argument order. A separator goes before a part only when the
        /// string already has text, so the result never starts with a separator. Example: false,
        /// true, true, false gives second part, separator 6334, third part. All false gives an
        /// empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildFlagString(Boolean includeFirst, Boolean includeSecond, Boolean includeThird, Boolean includeFourth)
        {
            String str = "";
            if (includeFirst)
            {
                str = str + GetFirstFlagPart();
            }

            // Each gap uses its own string-table index, so the separators may differ by position.
            if (includeSecond && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6328);
            }
            if (includeSecond)
            {
                str = str + GetSecondFlagPart();
            }

            if (includeThird && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6334);
            }
            if (includeThird)
            {
                str = str + GetThirdFlagPart();
            }

            if (includeFourth && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6340);
            }
            if (includeFourth)
            {
                str = str + GetFourthFlagPart();
            }

            return str;
        }


        /// <summary>
        /// Joins parts exactly as BuildFlagString does. It uses the alternate first, second and
        /// fourth parts and separators at other indexes, but keeps the same GetThirdFlagPart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string BuildAlternateFlagString(Boolean includeFirst, Boolean includeSecond, Boolean includeThird, Boolean includeFourth)
        {
            String str = "";
            if (includeFirst)
            {
                str = str + GetAlternateFirstFlagPart();
            }

            if (includeSecond && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6346);
            }
            if (includeSecond)
            {
                str = str + GetAlternateSecondFlagPart();
            }

            if (includeThird && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6352);
            }
            if (includeThird)
            {
                str = str + GetThirdFlagPart();
            }

            if (includeFourth && str.Length > 0)
            {
                str = str + StringTable.Messages.GetString(6358);
            }
            if (includeFourth)
            {
                str = str + GetAlternateFourthFlagPart();
            }

            return str;
        }
    }
}
