/*
 * Turns stored license data into the properties of LicenseData. ParseFields looks up one field
 * entry in an EncryptionContext and reads each setting from it in its own try block, so a missing
 * or malformed value falls back to a default and does not stop the later reads. Decode takes raw
 * bytes, passes them through CsvDocument.Transform, wraps the result in a new EncryptionContext
 * and hands that context to ReadLicense.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Licensing2 {
  internal sealed partial class CsvDocument {

    internal sealed partial class LicenseData {

      /// <summary>
      /// The entry lookup, Cipher.Initialize and the non-read-only KeyBytes decode sit outside any
      /// try block, so failures there leave ParseFields with an exception; every other property
      /// gets its fallback instead.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void ParseFields(CsvDocument.EncryptionContext context) {
        CsvDocument.FieldEntry entry;
        string year;
        string month;
        string day;
        string payloadText;
        byte[] payloadBytes;
        int index;
        string part;
        MemoryStream payloadStream;
        string attributeText;
        string[] attributeParts;
        int pairIndex;

        entry = (CsvDocument.FieldEntry)context.GetData().Find(StringTable.Messages.GetString(31726));

        try {
          // IsActivated is assigned only when the value is present and non-empty; otherwise it
          // keeps whatever value it already had, and only a thrown exception forces it to false.
          if (entry.GetValue(StringTable.Messages.GetString(31762)) != null) {
            if (((string)entry.GetValue(StringTable.Messages.GetString(31804))).Length > 0) {
              IsActivated = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(31846)));
            }
          }
        } catch {
          IsActivated = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(31888)) != null) {
            // The date text is read by position: characters 0–3 give the year, 4–5 the month and
            // 6–7 the day. Text that is too short, not numeric or not a valid date throws, and
            // CreatedOn keeps its previous value.
            year = ((string)entry.GetValue(StringTable.Messages.GetString(31948))).Substring(0, 4);
            month = ((string)entry.GetValue(StringTable.Messages.GetString(32008))).Substring(4, 2);
            day = ((string)entry.GetValue(StringTable.Messages.GetString(32068))).Substring(6, 2);
            CreatedOn = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
          }
        } catch {
        }

        Cipher.Initialize(entry.GetValue(StringTable.Messages.GetString(32128)));

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32150)) == null) {
            IsLifetime = false;
          } else {
            // bool.Parse needs a string such as "True" or "false". A value of another type fails
            // the cast and lands in the catch, which gives false.
            IsLifetime = bool.Parse((string)entry.GetValue(StringTable.Messages.GetString(32200)));
          }
        } catch {
          IsLifetime = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32250)) == null) {
            IncludeHeader = false;
          } else {
            IncludeHeader = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(32288)));
          }
        } catch {
          IncludeHeader = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32326)) == null) {
            // AllowOffline defaults to true when the value is missing or unreadable. CanExport and
            // CanPrint below do the same, while most other flags default to false.
            AllowOffline = true;
          } else {
            AllowOffline = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(32364)));
          }
        } catch {
          AllowOffline = true;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32402)) == null) {
            CanExport = true;
          } else {
            CanExport = bool.Parse((string)entry.GetValue(StringTable.Messages.GetString(32444)));
          }
        } catch {
          CanExport = true;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32486)) == null) {
            CanPrint = true;
          } else {
            CanPrint = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(32524)));
          }
        } catch {
          CanPrint = true;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32562)) == null) {
            IsArchived = false;
          } else {
            IsArchived = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(32616)));
          }
        } catch {
          IsArchived = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32670)) == null) {
            Kind = Licensing.TrialLimit.Trial_Days;
          } else {
            // Enum.Parse accepts a member name or a numeric string. Anything else throws and falls
            // back to Trial_Days.
            Kind = (Licensing.TrialLimit)Enum.Parse(typeof(Licensing.TrialLimit), (string)entry.GetValue(StringTable.Messages.GetString(32720)));
          }
        } catch {
          Kind = Licensing.TrialLimit.Trial_Days;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32770)) == null) {
            Level = 1;
          } else {
            Level = Convert.ToInt32((string)entry.GetValue(StringTable.Messages.GetString(32820)));
          }
        } catch {
          Level = 1;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32870)) == null) {
            IsSupported = false;
          } else {
            IsSupported = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(32932)));
          }
        } catch {
          IsSupported = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(32994)) == null) {
            // IsReadOnly must be set before the KeyBytes choice below, because that choice depends
            // on it. Missing or bad values count as read-only.
            IsReadOnly = true;
          } else {
            IsReadOnly = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(33066)));
          }
        } catch {
          IsReadOnly = true;
        }

        if (IsReadOnly) {
          // When read-only, the key comes from a fresh KeyGenerator and no key value is read from
          // the entry.
          KeyBytes = new CsvDocument.KeyGenerator().GetKeyBytes();
        } else {
          // Runs without a try block, so a missing or non-Base64 value throws out of ParseFields.
          KeyBytes = Convert.FromBase64String((string)entry.GetValue(StringTable.Messages.GetString(33138)));
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(33186)) == null) {
            IsDraft = false;
          } else {
            IsDraft = Convert.ToBoolean(entry.GetValue(StringTable.Messages.GetString(33266)));
          }
        } catch {
          IsDraft = false;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(33346)) == null) {
            ItemCount = 1;
          } else {
            ItemCount = Convert.ToInt32(entry.GetValue(StringTable.Messages.GetString(33394)));
          }
        } catch {
          ItemCount = 1;
        }

        try {
          if (entry.GetValue(StringTable.Messages.GetString(33442)) == null) {
            GracePeriod = 5;
          } else {
            GracePeriod = Convert.ToInt32(entry.GetValue(StringTable.Messages.GetString(33500)));
          }
        } catch {
          GracePeriod = 5;
        }

        try {
          // A missing value leaves Edition null. Only a value that is not a string reaches the
          // catch and becomes "".
          Edition = (string)entry.GetValue(StringTable.Messages.GetString(33558));
        } catch {
          Edition = "";
        }

        try {
          // Payload is cleared first, so any failure below leaves it null rather than stale.
          Payload = null;
          if (entry.GetValue(StringTable.Messages.GetString(33602)) != null) {
            payloadText = (string)entry.GetValue(StringTable.Messages.GetString(33642));
            // The text holds one byte per three decimal digits: "072101" gives bytes 72 and 101.
            // Leftover characters beyond a multiple of three are ignored, and a group above 255
            // makes Convert.ToByte throw, leaving Payload null.
            payloadBytes = new byte[payloadText.Length / 3];
            for (index = 0; index < payloadBytes.Length; index++) {
              part = payloadText.Substring(index * 3, 3);
              payloadBytes[index] = Convert.ToByte(part);
            }
            payloadStream = new MemoryStream();
            payloadStream.Write(payloadBytes, 0, payloadBytes.Length);
            // The stream is rewound so the EncryptionContext reads from the first byte.
            payloadStream.Position = 0L;
            Payload = new CsvDocument.EncryptionContext((Stream)payloadStream);
          }
        } catch {
        }

        try {
          // Clearing first means a failure part-way through keeps only the pairs already added.
          Attributes.Clear();
          attributeText = (string)entry.GetValue(StringTable.Messages.GetString(33682));
          // Parts alternate key, value, key, value. "a|1|b|2|c" yields two pairs, and the unpaired
          // "c" is skipped. Each key and value then passes through the same two string
          // replacements.
          attributeParts = attributeText.Split(new char[] { '|' });
          for (pairIndex = 0; pairIndex < attributeParts.Length / 2; pairIndex++) {
            Attributes.Add(
              attributeParts[pairIndex * 2].Replace(StringTable.Messages.GetString(33740), StringTable.Messages.GetString(33756)).Replace(StringTable.Messages.GetString(33762), StringTable.Messages.GetString(33778)),
              attributeParts[pairIndex * 2 + 1].Replace(StringTable.Messages.GetString(33784), StringTable.Messages.GetString(33800)).Replace(StringTable.Messages.GetString(33806), StringTable.Messages.GetString(33822)));
          }
        } catch {
        }
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public void Decode(byte[] data) {
        MemoryStream input = new MemoryStream();
        input.Write(data, 0, data.Length);

        CsvDocument document = new CsvDocument();
        // Transform's result is cast to byte[]; a result of another type throws
        // InvalidCastException.
        byte[] decoded = (byte[])document.Transform(input, true);

        MemoryStream output = new MemoryStream(decoded.Length);
        output.Position = 0L;
        output.Write(decoded, 0, decoded.Length);
        // Rewinds after writing so the context reads the decoded bytes from the start.
        output.Position = 0L;

        CsvDocument.EncryptionContext context = new CsvDocument.EncryptionContext(output);
        output.Close();

        ReadLicense(context);
      }
    }
  }
}
