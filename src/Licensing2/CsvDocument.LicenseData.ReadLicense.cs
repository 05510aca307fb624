/*
 * Fills the properties of the nested LicenseData from a license document in a single pass.
 * ReadLicense gets the document for the given EncryptionContext and reads three named field
 * entries from it in turn, with field names taken from StringTable.Messages. Most properties
 * follow one pattern: test whether the field is present, convert it with ToBoolean, bool.Parse,
 * Convert.ToInt32, ToInt32 or a string cast, and fall back to a fixed default when the field is
 * absent or the conversion throws. Reads outside a try block let exceptions escape, and the
 * remaining properties then stay unassigned, so statement order decides what a malformed document
 * still sets. Some fallbacks depend on values read earlier in the same call, namely DefaultFlag
 * and DefaultText.
 */
using System;

namespace Licensing2
{
	internal sealed partial class CsvDocument
	{
		internal sealed partial class LicenseData
		{
			/// <summary>
			/// NoInlining stops the JIT from inlining ReadLicense into its callers, so it always
			/// runs as its own stack frame.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void ReadLicense(CsvDocument.EncryptionContext context)
			{
				// First of three entries. The document returned by GetDocument(context) is cast to
				// LicenseSource and asked for one named entry. A document of another type throws
				// InvalidCastException here, before any property is set. Every read down to the
				// reassignment of entry uses this entry.
				CsvDocument.FieldEntry entry = ((CsvDocument.LicenseSource)GetDocument(context)).ReadEntry(StringTable.Messages.GetString(22264));
				// Unguarded: any exception from this lookup or conversion leaves ReadLicense at
				// this point, and every later property is left unassigned.
				Feature1 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22300)));
				// Guarded form used by most properties below. A present field is converted. An
				// absent field gives a default, and the catch stores the same default, so a
				// malformed value cannot stop the method. For IsEnabled that default is false in
				// both cases.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(22362)) != null)
					{
						IsEnabled = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22394)));
					}
					else
					{
						IsEnabled = false;
					}
				}
				catch
				{
					IsEnabled = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(22426)) != null)
					{
						Feature2 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22466)));
					}
					else
					{
						Feature2 = false;
					}
				}
				catch
				{
					Feature2 = false;
				}
				// Feature3 defaults to true, unlike the false defaults around it, both when the
				// field is missing and when conversion fails.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(22506)) != null)
					{
						Feature3 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22562)));
					}
					else
					{
						Feature3 = true;
					}
				}
				catch
				{
					Feature3 = true;
				}
				// UserName is cleared unconditionally, and no field of the entry is read for it.
				UserName = "";
				try
				{
					// Presence is tested with GetText here. The (string) cast below throws
					// InvalidCastException if ReadValue returns a non-string object, and the catch
					// then stores "".
					if (entry.GetText(StringTable.Messages.GetString(22618)) != null)
					{
						Password = (string)ReadValue(entry, StringTable.Messages.GetString(22638));
					}
					else
					{
						Password = "";
					}
				}
				catch
				{
					Password = "";
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(22658)) != null)
					{
						ServerAddress = (string)ReadValue(entry, StringTable.Messages.GetString(22678));
					}
					else
					{
						ServerAddress = "";
					}
				}
				catch
				{
					ServerAddress = "";
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(22698)) != null)
					{
						Setting1 = (string)ReadValue(entry, StringTable.Messages.GetString(22726));
					}
					else
					{
						Setting1 = "";
					}
				}
				catch
				{
					Setting1 = "";
				}
				// Feature4 and Feature5 have no try block, so a conversion failure for either one
				// propagates to the caller.
				if (ReadValue(entry, StringTable.Messages.GetString(22754)) != null)
				{
					Feature4 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22796)));
				}
				else
				{
					Feature4 = false;
				}
				if (ReadValue(entry, StringTable.Messages.GetString(22838)) != null)
				{
					Feature5 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(22878)));
				}
				else
				{
					Feature5 = false;
				}
				// An absent field gives true. The catch is empty, so if the check or the
				// conversion throws, Feature6 keeps whatever value it held before this call,
				// because neither branch has assigned it yet.
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(22918)) != null)
					{
						Feature6 = ToBoolean(entry.GetText(StringTable.Messages.GetString(22962)));
					}
					else
					{
						Feature6 = true;
					}
				}
				catch
				{
				}
				try
				{
					// bool.Parse accepts only "True" or "False", case-insensitive and with
					// surrounding whitespace ignored. It throws on null or on text such as "1" or
					// "yes", and the empty catch then leaves Feature7 unchanged.
					if (entry.GetText(StringTable.Messages.GetString(23006)) != null)
					{
						Feature7 = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(23044)));
					}
					else
					{
						Feature7 = false;
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23082)) != null)
					{
						Feature8 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23156)));
					}
					else
					{
						Feature8 = false;
					}
				}
				catch
				{
					Feature8 = false;
				}
				// Feature9 becomes true when the field is absent. A conversion failure keeps its
				// previous value because the catch is empty.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23230)) != null)
					{
						Feature9 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23280)));
					}
					else
					{
						Feature9 = true;
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23330)) != null)
					{
						Feature10 = ToBoolean(entry.GetText(StringTable.Messages.GetString(23368)));
					}
					else
					{
						Feature10 = false;
					}
				}
				catch
				{
					Feature10 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23406)) != null)
					{
						Feature11 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23452)));
					}
					else
					{
						Feature11 = true;
					}
				}
				catch
				{
					Feature11 = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23498)) != null)
					{
						Feature12 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23534)));
					}
					else
					{
						Feature12 = false;
					}
				}
				catch
				{
					Feature12 = false;
				}
				// Feature13 uses bool.Parse, so text like "1" is rejected and the catch stores
				// false.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23570)) != null)
					{
						Feature13 = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(23608)));
					}
					else
					{
						Feature13 = false;
					}
				}
				catch
				{
					Feature13 = false;
				}
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(23646)) != null)
					{
						Feature14 = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(23692)));
					}
					else
					{
						Feature14 = false;
					}
				}
				catch
				{
					Feature14 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23738)) != null)
					{
						Feature15 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23776)));
					}
					else
					{
						Feature15 = false;
					}
				}
				catch
				{
					Feature15 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23814)) != null)
					{
						Feature16 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23850)));
					}
					else
					{
						Feature16 = false;
					}
				}
				catch
				{
					Feature16 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23886)) != null)
					{
						Feature17 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(23928)));
					}
					else
					{
						Feature17 = false;
					}
				}
				catch
				{
					Feature17 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(23970)) != null)
					{
						Feature18 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24008)));
					}
					else
					{
						Feature18 = false;
					}
				}
				catch
				{
					Feature18 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24046)) != null)
					{
						Feature19 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24078)));
					}
					else
					{
						Feature19 = false;
					}
				}
				catch
				{
					Feature19 = false;
				}
				// Feature20, Feature21 and Feature28 all default to true, both when their field is
				// absent and when conversion throws.
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(24110)) != null)
					{
						Feature20 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24142)));
					}
					else
					{
						Feature20 = true;
					}
				}
				catch
				{
					Feature20 = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24174)) != null)
					{
						Feature21 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24250)));
					}
					else
					{
						Feature21 = true;
					}
				}
				catch
				{
					Feature21 = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24326)) != null)
					{
						Feature22 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24390)));
					}
					else
					{
						Feature22 = false;
					}
				}
				catch
				{
					Feature22 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24454)) != null)
					{
						Feature23 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24504)));
					}
					else
					{
						Feature23 = false;
					}
				}
				catch
				{
					Feature23 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24554)) != null)
					{
						Feature24 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24618)));
					}
					else
					{
						Feature24 = false;
					}
				}
				catch
				{
					Feature24 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24682)) != null)
					{
						Feature25 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(24750)));
					}
					else
					{
						Feature25 = false;
					}
				}
				catch
				{
					Feature25 = false;
				}
				// Convert.ToInt32 parses decimal text, so "12" gives 12. Text like "12a", or a
				// number too large for Int32, throws, and the catch stores 9, the same value used
				// when the field is absent.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24818)) != null)
					{
						Number1 = Convert.ToInt32((string)ReadValue(entry, StringTable.Messages.GetString(24898)));
					}
					else
					{
						Number1 = 9;
					}
				}
				catch
				{
					Number1 = 9;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(24978)) != null)
					{
						Feature26 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25074)));
					}
					else
					{
						Feature26 = false;
					}
				}
				catch
				{
					Feature26 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(25170)) != null)
					{
						Feature27 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25256)));
					}
					else
					{
						Feature27 = false;
					}
				}
				catch
				{
					Feature27 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(25342)) != null)
					{
						Feature28 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25394)));
					}
					else
					{
						Feature28 = true;
					}
				}
				catch
				{
					Feature28 = true;
				}
				// Feature29 and Feature30 become true when their field is absent. A failed
				// conversion keeps their previous values because both catches are empty.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(25446)) != null)
					{
						Feature29 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25498)));
					}
					else
					{
						Feature29 = true;
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(25550)) != null)
					{
						Feature30 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25612)));
					}
					else
					{
						Feature30 = true;
					}
				}
				catch
				{
				}
				// Feature31 is unguarded: true when absent, and a conversion failure escapes the
				// method.
				if (ReadValue(entry, StringTable.Messages.GetString(25674)) != null)
				{
					Feature31 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(25766)));
				}
				else
				{
					Feature31 = true;
				}
				// Setting2, Setting3 and FilePath have no fallback. Whatever ReadValue or GetText
				// returns is stored as is, including null, unlike Setting4 and Setting5, which are
				// normalized to "". A non-string value makes the cast throw out of the method.
				Setting2 = (string)ReadValue(entry, StringTable.Messages.GetString(25858));
				Setting3 = entry.GetText(StringTable.Messages.GetString(25928));
				FilePath = (string)ReadValue(entry, StringTable.Messages.GetString(25982));
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(26022)) != null)
					{
						Setting4 = (string)ReadValue(entry, StringTable.Messages.GetString(26062));
					}
					else
					{
						Setting4 = "";
					}
				}
				catch
				{
					Setting4 = "";
				}
				try
				{
					// The field is read once, and a null result is replaced with "". ApiKey and
					// Setting10 below use the same form.
					Setting5 = (string)ReadValue(entry, StringTable.Messages.GetString(26102));
					if (Setting5 == null)
					{
						Setting5 = "";
					}
				}
				catch
				{
					Setting5 = "";
				}
				try
				{
					// Presence is tested with ReadValue, but the stored value comes from GetText.
					if (ReadValue(entry, StringTable.Messages.GetString(26128)) != null)
					{
						Setting6 = entry.GetText(StringTable.Messages.GetString(26156));
					}
					else
					{
						Setting6 = "";
					}
				}
				catch
				{
					Setting6 = "";
				}
				// AccessToken is read without a try block or null normalization.
				AccessToken = (string)ReadValue(entry, StringTable.Messages.GetString(26184));
				try
				{
					ApiKey = (string)ReadValue(entry, StringTable.Messages.GetString(26252));
					if (ApiKey == null)
					{
						ApiKey = "";
					}
				}
				catch
				{
					ApiKey = "";
				}
				// Feature32 is unguarded, so a failure here ends the method.
				Feature32 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(26302)));
				// Feature33 is assigned only when the field is present and GetLength reports more
				// than zero. There is no else branch, so otherwise it keeps its previous value.
				if (ReadValue(entry, StringTable.Messages.GetString(26362)) != null && GetLength(ReadValue(entry, StringTable.Messages.GetString(26402))) > 0)
				{
					Feature33 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(26442)));
				}
				// LoadCipher receives the existing Cipher object together with the raw field
				// value. Any exception it throws escapes ReadLicense.
				LoadCipher(Cipher, ReadValue(entry, StringTable.Messages.GetString(26482)));
				Setting7 = (string)ReadValue(entry, StringTable.Messages.GetString(26504));
				// SplitText is given '|' as the separator, and the resulting array is read as key,
				// value, key, value. The loop runs pairs.Length / 2 times, so a trailing unpaired
				// element is skipped: with 5 elements, only (0,1) and (2,3) are added and element
				// 4 is ignored.
				string pairText = (string)ReadValue(entry, StringTable.Messages.GetString(26546));
				string[] pairs = (string[])SplitText(pairText, new char[] { '|' });
				for (int index = 0; index < pairs.Length / 2; index++)
				{
					// For a given index, the key is pairs[index * 2] and the value is pairs[index
					// * 2 + 1]; index 1, for example, reads elements 2 and 3. Each half passes
					// through two chained ReplaceText calls with string-table arguments before
					// AddAttribute adds the pair to Attributes.
					AddAttribute(Attributes, ReplaceText(ReplaceText(pairs[index * 2], StringTable.Messages.GetString(26604), StringTable.Messages.GetString(26620)), StringTable.Messages.GetString(26626), StringTable.Messages.GetString(26642)), ReplaceText(ReplaceText(pairs[index * 2 + 1], StringTable.Messages.GetString(26648), StringTable.Messages.GetString(26664)), StringTable.Messages.GetString(26670), StringTable.Messages.GetString(26686)));
				}
				// Feature34 is the last read from the first entry, and it is unguarded.
				Feature34 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(26692)));
				// Second entry: FindEntry looks it up by name in the context's document. It
				// replaces entry for the reads up to the third lookup.
				entry = (CsvDocument.FieldEntry)FindEntry(GetDocument(context), StringTable.Messages.GetString(26756));
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(26786)) != null)
					{
						Feature35 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(26860)));
					}
					else
					{
						Feature35 = true;
					}
				}
				catch
				{
					Feature35 = true;
				}
				// Setting8 is set only when the field is present, so an absent field leaves its
				// previous value. An exception stores "".
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(26934)) != null)
					{
						Setting8 = entry.GetText(StringTable.Messages.GetString(27020));
					}
				}
				catch
				{
					Setting8 = "";
				}
				// bool.Parse throws ArgumentNullException when GetText returns null and
				// FormatException on text other than True/False. Neither is caught, so Feature36
				// has no default.
				Feature36 = bool.Parse(entry.GetText(StringTable.Messages.GetString(27106)));
				// DefaultFlag has to be read before Feature37, Feature38 and Feature39, because
				// their absent and failure cases all fall back to it. The three are also seeded
				// with it here. For example, if DefaultFlag reads true and Feature38's field is
				// absent, Feature38 ends as true.
				DefaultFlag = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(27156)));
				Feature37 = DefaultFlag;
				Feature38 = DefaultFlag;
				Feature39 = DefaultFlag;
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(27218)) != null)
					{
						Feature37 = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(27282)));
					}
					else
					{
						Feature37 = DefaultFlag;
					}
				}
				catch
				{
					Feature37 = DefaultFlag;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(27346)) != null)
					{
						Feature40 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(27396)));
					}
					else
					{
						Feature40 = true;
					}
				}
				catch
				{
					Feature40 = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(27446)) != null)
					{
						Feature38 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(27512)));
					}
					else
					{
						Feature38 = DefaultFlag;
					}
				}
				catch
				{
					Feature38 = DefaultFlag;
				}
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(27578)) != null)
					{
						Feature39 = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(27646)));
					}
					else
					{
						Feature39 = DefaultFlag;
					}
				}
				catch
				{
					Feature39 = DefaultFlag;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(27714)) != null)
					{
						Feature41 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(27800)));
					}
					else
					{
						Feature41 = true;
					}
				}
				catch
				{
					Feature41 = true;
				}
				// Feature42 has no try block: true when absent, and a conversion failure escapes.
				if (ReadValue(entry, StringTable.Messages.GetString(27886)) != null)
				{
					Feature42 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(27938)));
				}
				else
				{
					Feature42 = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(27990)) != null)
					{
						Feature43 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28042)));
					}
					else
					{
						Feature43 = true;
					}
				}
				catch
				{
					Feature43 = true;
				}
				if (ReadValue(entry, StringTable.Messages.GetString(28094)) != null)
				{
					Feature44 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28136)));
				}
				else
				{
					Feature44 = false;
				}
				if (ReadValue(entry, StringTable.Messages.GetString(28178)) != null)
				{
					Feature44 = ToBoolean(entry.GetText(StringTable.Messages.GetString(28236)));
				}
				else
				{
					Feature44 = false;
				}
				// Feature45 is cleared unconditionally without reading any field.
				Feature45 = false;
				// IsLifetime, IsActivated and IsArchived are unguarded. Each is false when its
				// field is absent, and a conversion failure propagates to the caller.
				if (ReadValue(entry, StringTable.Messages.GetString(28294)) != null)
				{
					IsLifetime = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28344)));
				}
				else
				{
					IsLifetime = false;
				}
				if (ReadValue(entry, StringTable.Messages.GetString(28394)) != null)
				{
					IsActivated = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28458)));
				}
				else
				{
					IsActivated = false;
				}
				if (ReadValue(entry, StringTable.Messages.GetString(28522)) != null)
				{
					IsArchived = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28576)));
				}
				else
				{
					IsArchived = false;
				}
				// ParseEnum is given typeof(Licensing.TrialLimit), and its result is cast to that
				// enum. If the field is absent or parsing throws, Kind keeps its previous value.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(28630)) != null)
					{
						Kind = (Licensing.TrialLimit)ParseEnum(typeof(Licensing.TrialLimit), ReadValue(entry, StringTable.Messages.GetString(28680)));
					}
				}
				catch
				{
				}
				// Feature46 is read without a try block.
				Feature46 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28730)));
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(28778)) != null)
					{
						IncludeHeader = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(28816)));
					}
					else
					{
						IncludeHeader = false;
					}
				}
				catch
				{
					IncludeHeader = false;
				}
				// AllowOffline, CanExport and CanPrint default to true, both when absent and when
				// conversion throws. CanExport uses bool.Parse, so only True/False text is
				// accepted.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(28854)) != null)
					{
						AllowOffline = ToBoolean(entry.GetText(StringTable.Messages.GetString(28892)));
					}
					else
					{
						AllowOffline = true;
					}
				}
				catch
				{
					AllowOffline = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(28930)) != null)
					{
						CanExport = bool.Parse((string)ReadValue(entry, StringTable.Messages.GetString(28972)));
					}
					else
					{
						CanExport = true;
					}
				}
				catch
				{
					CanExport = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29014)) != null)
					{
						CanPrint = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(29052)));
					}
					else
					{
						CanPrint = true;
					}
				}
				catch
				{
					CanPrint = true;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29090)) != null)
					{
						Feature47 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(29146)));
					}
					else
					{
						Feature47 = false;
					}
				}
				catch
				{
					Feature47 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29202)) != null)
					{
						Feature48 = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(29276)));
					}
					else
					{
						Feature48 = false;
					}
				}
				catch
				{
					Feature48 = false;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29350)) != null)
					{
						IsSupported = ToBoolean(entry.GetText(StringTable.Messages.GetString(29412)));
					}
					else
					{
						IsSupported = false;
					}
				}
				catch
				{
					IsSupported = false;
				}
				// IsReadOnly defaults to true. Its neighbours IsSupported and IsDraft default to
				// false.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29474)) != null)
					{
						IsReadOnly = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(29546)));
					}
					else
					{
						IsReadOnly = true;
					}
				}
				catch
				{
					IsReadOnly = true;
				}
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(29618)) != null)
					{
						IsDraft = ToBoolean(ReadValue(entry, StringTable.Messages.GetString(29698)));
					}
					else
					{
						IsDraft = false;
					}
				}
				catch
				{
					IsDraft = false;
				}
				// LimitType takes only two TrialLimit members. A field value for which ValueEquals
				// matches the string-table text gives Trial_Days, and any other result gives
				// Runtime_Minutes. There is no exception handler around this test.
				if (ValueEquals(ReadValue(entry, StringTable.Messages.GetString(29778)), StringTable.Messages.GetString(29822)))
				{
					LimitType = Licensing.TrialLimit.Trial_Days;
				}
				else
				{
					LimitType = Licensing.TrialLimit.Runtime_Minutes;
				}
				// Convert.ToInt32 returns 0 for a null string instead of throwing, so a missing
				// field gives Number2 = 0. Non-numeric text throws FormatException out of
				// ReadLicense.
				Number2 = Convert.ToInt32((string)ReadValue(entry, StringTable.Messages.GetString(29846)));
				// Level, Number3, Number4, ItemCount and GracePeriod are assigned only when their
				// field is present. An absent field or a failed conversion leaves the earlier
				// value, because none of these blocks has an else branch or a catch body.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29890)) != null)
					{
						Level = ToInt32(ReadValue(entry, StringTable.Messages.GetString(29940)));
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(29990)) != null)
					{
						Number3 = ToInt32(ReadValue(entry, StringTable.Messages.GetString(30032)));
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(30074)) != null)
					{
						Number4 = ToInt32(ReadValue(entry, StringTable.Messages.GetString(30126)));
					}
				}
				catch
				{
				}
				// Number5 uses -1 both when the field is absent and when ToInt32 throws.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(30178)) != null)
					{
						Number5 = ToInt32(ReadValue(entry, StringTable.Messages.GetString(30246)));
					}
					else
					{
						Number5 = -1;
					}
				}
				catch
				{
					Number5 = -1;
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(30314)) != null)
					{
						ItemCount = ToInt32(ReadValue(entry, StringTable.Messages.GetString(30362)));
					}
				}
				catch
				{
				}
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(30410)) != null)
					{
						GracePeriod = ToInt32(ReadValue(entry, StringTable.Messages.GetString(30468)));
					}
				}
				catch
				{
				}
				// Characters 0–3 give the year, 4–5 the month and 6–7 the day, each from its own
				// lookup. A month of 13, or day 31 in a 30-day month, makes the DateTime
				// constructor throw ArgumentOutOfRangeException. Short text can make CutText or
				// the conversions fail. The empty catch leaves DateValue unchanged in every such
				// case.
				try
				{
					if (entry.GetText(StringTable.Messages.GetString(30526)) != null)
					{
						string year = (string)CutText(ReadValue(entry, StringTable.Messages.GetString(30570)), 0, 4);
						string month = (string)CutText(ReadValue(entry, StringTable.Messages.GetString(30614)), 4, 2);
						string day = (string)CutText(entry.GetText(StringTable.Messages.GetString(30658)), 6, 2);
						DateValue = new DateTime(Convert.ToInt32(year), ToInt32(month), Convert.ToInt32(day));
					}
				}
				catch
				{
				}
				// CreatedOn uses the same positions. The month is cut with string.Substring(4, 2),
				// which throws ArgumentOutOfRangeException for text shorter than 6 characters and
				// NullReferenceException for null. Both are swallowed, leaving CreatedOn
				// unchanged.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(30702)) != null)
					{
						string createdYear = (string)CutText(ReadValue(entry, StringTable.Messages.GetString(30752)), 0, 4);
						string createdMonth = ((string)ReadValue(entry, StringTable.Messages.GetString(30802))).Substring(4, 2);
						string createdDay = (string)CutText(ReadValue(entry, StringTable.Messages.GetString(30852)), 6, 2);
						CreatedOn = new DateTime(ToInt32(createdYear), ToInt32(createdMonth), Convert.ToInt32(createdDay));
					}
				}
				catch
				{
				}
				// Third entry: this lookup goes through context.GetDocument() directly rather than
				// the GetDocument(context) helper used above.
				entry = (CsvDocument.FieldEntry)FindEntry(context.GetDocument(), StringTable.Messages.GetString(30902));
				// Setting9 is unguarded, and a non-string value ends the method here.
				Setting9 = (string)ReadValue(entry, StringTable.Messages.GetString(30920));
				// Edition gets separate string-table fallbacks: one when the field reads as null,
				// another when the read or cast throws.
				try
				{
					Edition = (string)ReadValue(entry, StringTable.Messages.GetString(30954));
					if (Edition == null)
					{
						Edition = StringTable.Messages.GetString(30998);
					}
				}
				catch
				{
					Edition = StringTable.Messages.GetString(31050);
				}
				try
				{
					Setting10 = (string)ReadValue(entry, StringTable.Messages.GetString(31102));
					if (Setting10 == null)
					{
						Setting10 = "";
					}
				}
				catch
				{
					Setting10 = "";
				}
				// Setting11 and Setting12 are read without a try block or null normalization.
				Setting11 = entry.GetText(StringTable.Messages.GetString(31144));
				Setting12 = (string)ReadValue(entry, StringTable.Messages.GetString(31194));
				// Calling ToString on a null result throws NullReferenceException, which is
				// swallowed. Setting13 therefore changes only when the field has non-empty text,
				// and keeps its earlier value otherwise.
				try
				{
					if (GetLength(ReadValue(entry, StringTable.Messages.GetString(31234)).ToString()) > 0)
					{
						Setting13 = (string)ReadValue(entry, StringTable.Messages.GetString(31284));
					}
				}
				catch
				{
				}
				// DefaultText has to be read before Setting14, because Setting14's catch falls
				// back to it.
				DefaultText = (string)ReadValue(entry, StringTable.Messages.GetString(31334));
				// Three outcomes: non-empty text is stored; empty text leaves Setting14 unchanged;
				// a null field makes ToString throw, and the catch stores DefaultText.
				try
				{
					if (ReadValue(entry, StringTable.Messages.GetString(31386)).ToString().Length > 0)
					{
						Setting14 = (string)ReadValue(entry, StringTable.Messages.GetString(31434));
					}
				}
				catch
				{
					Setting14 = DefaultText;
				}
				// Setting15 follows the same rule as Setting13: it is updated only for non-empty
				// text, and any exception leaves it as it was.
				try
				{
					if (GetLength(ReadValue(entry, StringTable.Messages.GetString(31482)).ToString()) > 0)
					{
						Setting15 = (string)ReadValue(entry, StringTable.Messages.GetString(31546));
					}
				}
				catch
				{
				}
				// HexToColor on KeyComposer turns the field text into ColorValue. This read and
				// ExtraValue are unguarded, so a failure here escapes after every other property
				// has already been set.
				ColorValue = CsvDocument.KeyComposer.HexToColor((string)ReadValue(entry, StringTable.Messages.GetString(31610)));
				ExtraValue = ConvertValue(ReadValue(entry, StringTable.Messages.GetString(31670)));
			}
		}
	}
}
