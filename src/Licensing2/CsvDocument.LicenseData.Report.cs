/*
 * Builds a report object from this license data's properties. Three FieldEntry sections are filled
 * with label/value rows through AddField. Their titles and labels are fetched from
 * StringTable.Messages by numeric key, and each section is handed in turn to AddSection with the
 * report's sections. Most values are the property's ToString text. The Cipher row depends on the
 * two flags, the Attributes dictionary is flattened into one text, dates are built from separate
 * year, month and day parts, and Data1 and Data2 go through FormatData. Only the new report and
 * local builders are touched.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Licensing2
{
    internal sealed partial class CsvDocument
    {
        internal sealed partial class LicenseData
        {
            /// <summary>
            /// NoInlining keeps the JIT from inlining this method into its callers. The two flags
            /// affect only the Cipher row; every other row is produced the same way on each call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public CsvDocument.EncryptionContext BuildReport(bool showHex, bool showConverted)
            {
                // The report starts empty and receives sections only through the AddSection calls
                // below, one per FieldEntry.
                CsvDocument.EncryptionContext report = new EncryptionContext();
                // First section builder. The same variable is reassigned to a fresh FieldEntry
                // after each AddSection call, so rows added after a reassignment go to the new
                // section only.
                CsvDocument.FieldEntry titleModel = new FieldEntry(StringTable.Messages.GetString(14786));
                // Stays empty unless showHex is true, and is reset again inside that branch before
                // the loop appends to it.
                string cipherHex = "";

                int idx = 0;
                System.Collections.IDictionaryEnumerator enumerator;
                // parts is a reusable five-slot buffer for one attribute entry. Every slot is
                // overwritten on each loop pass, so nothing from an earlier entry carries over
                // except through parts[0], which holds the text built so far.
                string[] parts = new string[5]; string attributeText = "";

                // Each AddField call passes a label, a value text and an empty third argument.
                // Values come from ToString on the property, so a null reference-typed property
                // such as UserName would throw NullReferenceException here, and no report would be
                // returned.
                titleModel.AddField(StringTable.Messages.GetString(14822), Value01.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(14884), Value02.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(14940), IsEnabled.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(14972), Value03.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15012), UserName.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15048), Password.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15068), ServerAddress.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15088), Value04.ToString(), "");

                // These two rows carry a label with an empty value, unlike the rows around them,
                // which each show a property.
                titleModel.AddField(StringTable.Messages.GetString(15116), "", "");
                titleModel.AddField(StringTable.Messages.GetString(15184), "", "");
                titleModel.AddField(StringTable.Messages.GetString(15264), Value05.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15306), Value06.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15346), Value07.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15390), Value08.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15428), Value09.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15502), Value10.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15552), Value11.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15590), Value12.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15636), Value13.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15672), Value14.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15710), Value15.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15756), Value16.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15794), Value17.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15830), Value18.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15872), Value19.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15910), Value20.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15942), Value21.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(15974), Value22.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16050), Value23.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16114), Value24.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16164), Value25.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16228), Value26.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16296), Value27.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16376), Value28.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16472), Value29.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16558), Value30.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16610), Value31.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16662), Value32.ToString(), "");

                // Here both label and value are fixed table strings, so these two rows do not
                // reflect any property of the license data.
                titleModel.AddField(StringTable.Messages.GetString(16724), StringTable.Messages.GetString(16786), "");
                titleModel.AddField(StringTable.Messages.GetString(16800), StringTable.Messages.GetString(16856), "");
                titleModel.AddField(StringTable.Messages.GetString(16868), Value33.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(16960), Value34.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17030), Value35.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17084), Value36.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17110), FilePath.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17150), Value37.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17190), AccessToken.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17258), ApiKey.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17308), Value38.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17368), Value39.ToString(), "");

                // Choice of Cipher display: showHex takes precedence and leaves showConverted
                // unread. Otherwise showConverted selects FormatCipher, and with both false the
                // Cipher's own ToString is used without per-element formatting.
                if (showHex)
                {
                    cipherHex = "";

                    // Walks Cipher in index order, formatting each element with the format string
                    // from the table and appending it. For a three-element Cipher the loop runs
                    // with idx 0, 1 and 2 and yields three pieces with nothing inserted between
                    // them. An empty Cipher gives an empty value, and a null Cipher throws on
                    // Length.
                    for (idx = 0; idx < Cipher.Length; idx++)
                    {
                        cipherHex += Cipher[idx].ToString(StringTable.Messages.GetString(17408));
                    };

                    titleModel.AddField(StringTable.Messages.GetString(17416), cipherHex, "");
                }
                else
                {
                    if (showConverted)
                    {
                        titleModel.AddField(StringTable.Messages.GetString(17438), FormatCipher(Cipher), "");
                    }
                    else
                    {
                        titleModel.AddField(StringTable.Messages.GetString(17460), Cipher.ToString(), "");
                    };
                };

                titleModel.AddField(StringTable.Messages.GetString(17482), Value40.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17524), Value41.ToString(), "");

                // Reset before enumeration so the flattened text holds only entries from this
                // call.
                attributeText = "";
                enumerator = Attributes.GetEnumerator();

                // Entries are visited in whatever order the dictionary's enumerator yields. With
                // no entries the loop body never runs, and the row below is built from the empty
                // string.
                while (enumerator.MoveNext() == true)
                {
                    // Each pass rebuilds the whole text by concatenating, in this order: the
                    // previous text, the key after two replacements, a separator string, the value
                    // after two replacements, and a closing string. A null Value throws on
                    // ToString.
                    parts[0] = attributeText;
                    parts[1] = enumerator.Key.ToString().Replace(StringTable.Messages.GetString(17552), StringTable.Messages.GetString(17558)).Replace(StringTable.Messages.GetString(17574), StringTable.Messages.GetString(17580));
                    parts[2] = StringTable.Messages.GetString(17596);
                    parts[3] = enumerator.Value.ToString().Replace(StringTable.Messages.GetString(17602), StringTable.Messages.GetString(17608)).Replace(StringTable.Messages.GetString(17624), StringTable.Messages.GetString(17630));
                    parts[4] = StringTable.Messages.GetString(17646);
                    attributeText = string.Concat(parts);
                };

                // This replacement runs once on the complete text after the loop. It therefore
                // also applies to text formed where one entry's closing string meets the next
                // entry's key.
                attributeText = attributeText.Replace(StringTable.Messages.GetString(17652), StringTable.Messages.GetString(17658));
                titleModel.AddField(StringTable.Messages.GetString(17664), attributeText, "");
                titleModel.AddField(StringTable.Messages.GetString(17722), Value42.ToString(), "");
                // Attaches the first section; this must run before the reassignment below, since
                // afterwards nothing refers to the first builder.
                AddSection(GetSections(report), titleModel);

                titleModel = new FieldEntry(StringTable.Messages.GetString(17786));
                titleModel.AddField(StringTable.Messages.GetString(17816), Value43.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17866), Value44.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17916), Value45.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(17968), Value46.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18020), Value47.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18082), Value48.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18150), Value49.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18214), Value50.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18280), Value51.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18366), Value52.ToString(), "");
                // The value is the constant text of false, independent of any property.
                titleModel.AddField(StringTable.Messages.GetString(18424), false.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18468), IncludeHeader.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18506), AllowOffline.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18544), CanExport.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18586), CanPrint.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18624), Value52.ToString(), "");
                // Year, Month and Day are each formatted with their own table format string, and
                // the three results are concatenated with nothing added between them. Any padding
                // or separators in the date text come only from those format strings.
                titleModel.AddField(StringTable.Messages.GetString(18666), ReportDate.Year.ToString(StringTable.Messages.GetString(18726)) + ReportDate.Month.ToString(StringTable.Messages.GetString(18734)) + ReportDate.Day.ToString(StringTable.Messages.GetString(18742)), "");
                titleModel.AddField(StringTable.Messages.GetString(18750), Value53.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18798), Value54.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18854), Value55.ToString(), "");

                titleModel.AddField(StringTable.Messages.GetString(18928), Value56.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(18972), Value57.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19016), Value58.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19058), Value59.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19110), Value60.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19178), ItemCount.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19226), GracePeriod.ToString(), "");
                // Same year, month, day construction as above, again from ReportDate but with a
                // different label and its own format keys.
                titleModel.AddField(StringTable.Messages.GetString(19284), ReportDate.Year.ToString(StringTable.Messages.GetString(19328)) + ReportDate.Month.ToString(StringTable.Messages.GetString(19336)) + ReportDate.Day.ToString(StringTable.Messages.GetString(19344)), "");
                titleModel.AddField(StringTable.Messages.GetString(19352), Value61.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19426), Value62.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19512), IsSupported.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19574), IsReadOnly.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19646), IsDraft.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19726), IsLifetime.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19776), IsArchived.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19830), Kind.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19880), Level.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(19930), IsActivated.ToString(), "");
                // Same construction, taken from CreatedOn instead of ReportDate.
                titleModel.AddField(StringTable.Messages.GetString(19994), CreatedOn.Year.ToString(StringTable.Messages.GetString(20044)) + CreatedOn.Month.ToString(StringTable.Messages.GetString(20052)) + CreatedOn.Day.ToString(StringTable.Messages.GetString(20060)), "");
                // Closes the second section; the reassignment that follows starts the third.
                AddSection(GetSections(report), titleModel);

                titleModel = new FieldEntry(StringTable.Messages.GetString(20068));
                titleModel.AddField(StringTable.Messages.GetString(20086), Value63.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20120), Value64.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20162), Value65.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20212), Value66.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20252), Value67.ToString(), "");

                // Label-only row with an empty value, like the two in the first section.
                titleModel.AddField(StringTable.Messages.GetString(20302), "", "");
                titleModel.AddField(StringTable.Messages.GetString(20374), Value68.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20426), Value69.ToString(), "");
                titleModel.AddField(StringTable.Messages.GetString(20474), Value70.ToString(), "");
                // Data1 and Data2 are rendered through FormatData rather than ToString, so their
                // text depends on that helper.
                titleModel.AddField(StringTable.Messages.GetString(20538), FormatData(Data1), "");
                titleModel.AddField(StringTable.Messages.GetString(20598), FormatData(Data2), "");
                titleModel.AddField(StringTable.Messages.GetString(20654), Edition.ToString(), "");
                AddSection(GetSections(report), titleModel);

                // The report is returned holding the three sections in the order they were passed
                // to AddSection. If any step above throws, the exception propagates and the partly
                // built report is dropped.
                return  report;
            }
        }
    }
}
