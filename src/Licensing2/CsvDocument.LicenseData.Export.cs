/*
 * Serializes a license's settings into one named field entry inside an EncryptionContext, then
 * turns contexts into byte arrays by writing them through a StreamWriter over a MemoryStream and
 * passing that stream to ReadStream on a fresh CsvDocument. CreateSection builds the entry and
 * ExportSection turns it into bytes. BuildReport can wrap those bytes, together with an encrypted
 * copy, in a second entry, while SaveToFile wraps them with the Checksum through EncodeBytes and
 * writes them to disk. Every call to CreateSection replaces KeyBytes with a newly generated key,
 * so each export built on it carries a different key field.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing2
{
	internal sealed partial class CsvDocument
	{
		internal sealed partial class LicenseData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public CsvDocument.EncryptionContext CreateSection()
			{
				// The context starts empty and receives exactly one entry, added after every value
				// has been set.
				CsvDocument.EncryptionContext context = new CsvDocument.EncryptionContext();
				CsvDocument.FieldEntry entry = new CsvDocument.FieldEntry(StringTable.Messages.GetString(20698));
				string keyText = "";
				// GetCipherBytes is called again in both the loop condition and the body on each
				// pass. Each byte is formatted with the same table format string and appended in
				// order, so a two-byte result yields its two formatted pieces joined with no
				// separator.
				for (int index = 0; index < ((byte[])GetCipherBytes(Cipher)).Length; index++)
				{
					keyText = keyText + ((byte[])GetCipherBytes(Cipher))[index].ToString(StringTable.Messages.GetString(20734));
				}
				entry.SetValue(StringTable.Messages.GetString(20742), keyText, "");
				entry.SetValue(StringTable.Messages.GetString(20764), IsActivated.ToString(), "");
				// Year, month and day are each formatted with their own format string and
				// concatenated without any separator, so the field is one run of digits rather
				// than a parsed date.
				entry.SetValue(StringTable.Messages.GetString(20806), CreatedOn.Year.ToString(StringTable.Messages.GetString(20866)) + CreatedOn.Month.ToString(StringTable.Messages.GetString(20874)) + CreatedOn.Day.ToString(StringTable.Messages.GetString(20882)), "");
				entry.SetValue(StringTable.Messages.GetString(20890), IsLifetime.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(20940), IncludeHeader.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(20978), AllowOffline.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21016), CanExport.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21058), CanPrint.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21096), IsArchived.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21150), Kind.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21200), Level.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21250), IsSupported.ToString(), "");
				// A new key is generated and stored in KeyBytes before its text is written, so
				// after this call the property and the written field hold the same key.
				KeyBytes = new CsvDocument.KeyGenerator().GetKeyBytes();
				entry.SetValue(StringTable.Messages.GetString(21312), (string)BytesToText(KeyBytes), "");
				entry.SetValue(StringTable.Messages.GetString(21360), IsReadOnly.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21432), IsDraft.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21512), ItemCount.ToString(), "");
				entry.SetValue(StringTable.Messages.GetString(21560), GracePeriod.ToString(), "");
				// Payload writes into an in-memory stream whose bytes are copied with ToArray and
				// then formatted byte by byte, in the same way as the cipher bytes.
				MemoryStream stream = new MemoryStream();
				StreamWriter writer = new StreamWriter(stream);
				Payload.WriteTo(writer);
				byte[] data = stream.ToArray();
				string dataText = "";
				for (int dataIndex = 0; dataIndex < data.Length; dataIndex++)
				{
					dataText = dataText + data[dataIndex].ToString(StringTable.Messages.GetString(21618));
				}
				writer.Close();
				stream.Close();
				entry.SetValue(StringTable.Messages.GetString(21626), dataText, "");
				entry.SetValue(StringTable.Messages.GetString(21666), Edition, "");
				string attributeText = "";
				// For each attribute pair, two replacements are applied to the key and two to the
				// value. The escaped key, a separator, the escaped value and a terminator are then
				// appended to the running text.
				IDictionaryEnumerator enumerator = Attributes.GetEnumerator();
				while (enumerator.MoveNext())
				{
					string[] parts = new string[5]
					{
						attributeText,
						enumerator.Key.ToString().Replace(StringTable.Messages.GetString(21710), StringTable.Messages.GetString(21716)).Replace(StringTable.Messages.GetString(21732), StringTable.Messages.GetString(21738)),
						StringTable.Messages.GetString(21754),
						enumerator.Value.ToString().Replace(StringTable.Messages.GetString(21760), StringTable.Messages.GetString(21766)).Replace(StringTable.Messages.GetString(21782), StringTable.Messages.GetString(21788)),
						StringTable.Messages.GetString(21804)
					};
					attributeText = string.Concat(parts);
				}
				// One more replacement is applied to the whole joined attribute text after all
				// pairs have been appended.
				attributeText = attributeText.Replace(StringTable.Messages.GetString(21810), StringTable.Messages.GetString(21816));
				entry.SetValue(StringTable.Messages.GetString(21822), attributeText, "");
				AddEntry(context.GetEntries(), entry);
				return context;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ExportPayload()
			{
				// The three exports differ only in the two flags passed to BuildReport: (false,
				// false) here, (true, false) for ExportCompact and (false, true) for
				// ExportWithSection.
				CsvDocument.EncryptionContext context = BuildReport(false, false);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ExportCompact()
			{
				CsvDocument.EncryptionContext context = BuildReport(true, false);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ExportWithSection()
			{
				CsvDocument.EncryptionContext context = BuildReport(false, true);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] ExportSection()
			{
				CsvDocument.EncryptionContext context = CreateSection();
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] BuildReport()
			{
				// When IsEnabled is false, the result is exactly ExportSection's bytes with no
				// wrapping entry.
				if (!IsEnabled)
				{
					return ExportSection();
				}
				// The entry stores both the plain bytes and their encryption by the engine for
				// Cipher, so the output carries the content twice.
				byte[] plain = ExportSection();
				byte[] encrypted = (byte[])Encrypt(GetEngine(Cipher), plain);
				CsvDocument.EncryptionContext context = new CsvDocument.EncryptionContext();
				CsvDocument.FieldEntry entry = new CsvDocument.FieldEntry(StringTable.Messages.GetString(21880));
				entry.SetValue(StringTable.Messages.GetString(21928), (string)BytesToText(plain), "");
				entry.SetValue(StringTable.Messages.GetString(21958), (string)BytesToText(encrypted), "");
				AddEntry(context.GetEntries(), entry);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				byte[] result = (byte[])ReadStream(document, memoryStream, true);
				// The writer is closed only after ReadStream has produced the result from the
				// stream.
				streamWriter.Close();
				return result;
			}

			/// <summary>
			/// Applies the same write-then-ReadStream step to a context supplied by the caller.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public static byte[] ExportFromWriter(CsvDocument.EncryptionContext context)
			{
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, true);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SaveToFile(string path)
			{
				// The section bytes are wrapped with the checksum before writing, and
				// FileMode.Create overwrites any existing file at the path.
				byte[] array = ExportSection();
				array = EncodeBytes(array);
				FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
				fileStream.Write(array, 0, array.Length);
				fileStream.Close();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public byte[] EncodeBytes(byte[] data)
			{
				CsvDocument.EncryptionContext context = new CsvDocument.EncryptionContext();
				CsvDocument.FieldEntry entry = new CsvDocument.FieldEntry(StringTable.Messages.GetString(21996));
				// The data and the Checksum are both stored as text in one entry. ReadStream is
				// called here with false, while every other method in this file passes true.
				entry.SetValue(StringTable.Messages.GetString(22044), (string)BytesToText(data), "");
				entry.SetValue(StringTable.Messages.GetString(22074), (string)BytesToText(Checksum), "");
				AddEntry(context.GetEntries(), entry);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				context.WriteTo(streamWriter);
				CsvDocument document = new CsvDocument();
				return (byte[])ReadStream(document, memoryStream, false);
			}
		}
	}
}
