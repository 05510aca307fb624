using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelneTec.MasterFiles
{
    /// <summary>
    /// The EMASTER index file: 192-byte records for the securities in F1.DAT to F255.DAT.
    /// </summary>
    [LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
    public class EMaster : MasterFile
    {
        private const int RecordSize = 192;
        private List<Security> securities = new List<Security>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EMaster(DirectoryInfo directoryInfo)
        {
            LicenseManager.Validate(typeof(EMaster));
            this.directoryInfo = directoryInfo;
            Open(directoryInfo, "EMASTER");
            ReadData(RecordSize);
            records = BitConverter.ToUInt16(data, 0);
            for (int i = 0; i < records; i++)
            {
                int o = (i + 1) * RecordSize;
                string longName = GetText(data, o + 139, 52);
                securities.Add(CreateSecurity(data[o + 2], ".DAT", GetText(data, o + 11, 14),
                    longName.Trim('\0', ' ').Length > 0 ? longName : GetText(data, o + 32, 16),
                    (Periodicity)data[o + 60], BitConverter.ToUInt16(data, o + 62), data[o + 6],
                    new MetaLibDate(BitConverter.ToSingle(data, o + 64)), new MetaLibDate(BitConverter.ToSingle(data, o + 72))));
            }
        }

        public override IList<Security> Records
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return securities; }
        }

        /// <summary>
        /// Takes the lowest file number from 1 that no record uses and creates its F&lt;n&gt;.DAT.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Security AppendSecurity(string name, string symbol, Periodicity periodicity, Interval interval)
        {
            fileNumber = GetNextFreeFileNumber(directoryInfo, FirstUnusedFileNumber(1));
            if (fileNumber > 255)
                throw new InvalidOperationException("EMASTER has no free file number.");
            int fields = GetNumberOfDataFields(periodicity, interval);
            Security security = CreateSecurity(fileNumber, ".DAT", symbol, name, periodicity, (int)interval, fields, new MetaLibDate(0), new MetaLibDate(0));
            CreatePriceFile(security);

            byte[] record = new byte[RecordSize];
            record[0] = (byte)'6';
            record[1] = (byte)'6';
            record[2] = (byte)fileNumber;
            record[6] = (byte)fields;
            record[7] = FieldBitset(fields, periodicity);
            record[9] = (byte)' ';
            PutText(record, 11, 14, security.Symbol, 0);
            PutText(record, 32, 16, security.Name, 0);
            record[60] = (byte)periodicity;
            BitConverter.GetBytes((ushort)interval).CopyTo(record, 62);
            PutText(record, 139, 51, security.Name, 0);
            data = Splice(data, (records + 1) * RecordSize, 0, record);
            records++;
            BitConverter.GetBytes(records).CopyTo(data, 0);
            data[2] = Math.Max(data[2], (byte)fileNumber);
            WriteData();
            securities.Add(security);
            return security;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ChangeSecurity(int idx, string newSymbol, string newName, ref string errorMsg)
        {
            if (idx < 0 || idx >= records || string.IsNullOrEmpty(newSymbol) || string.IsNullOrEmpty(newName))
            {
                errorMsg = "The index, symbol or name is not valid.";
                return false;
            }
            int o = (idx + 1) * RecordSize;
            PutText(data, o + 11, 14, newSymbol, 0);
            PutText(data, o + 32, 16, newName, 0);
            PutText(data, o + 139, 51, newName, 0);
            WriteData();
            securities[idx].Symbol = newSymbol;
            securities[idx].Name = newName;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool DeleteSecurity(Security masterRec, int position)
        {
            if (position < 0 || position >= records)
                return false;
            data = Splice(data, (position + 1) * RecordSize, RecordSize, null);
            records--;
            BitConverter.GetBytes(records).CopyTo(data, 0);
            WriteData();
            securities.RemoveAt(position);
            return true;
        }

        /// <summary>
        /// Writes the dates of the record chosen by SelectSecurity or the last AppendSecurity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteFirstLastDate(MetaLibDate firstDate, MetaLibDate lastDate)
        {
            for (int i = 0; i < records; i++)
            {
                int o = (i + 1) * RecordSize;
                if (data[o + 2] != fileNumber)
                    continue;
                BitConverter.GetBytes(firstDate.MetaStockDate).CopyTo(data, o + 64);
                BitConverter.GetBytes(lastDate.MetaStockDate).CopyTo(data, o + 72);
                BitConverter.GetBytes(firstDate.MLDateInt).CopyTo(data, o + 126);
                WriteData();
                securities[i].StartDate = firstDate;
                securities[i].LastDate = lastDate;
                return;
            }
        }
    }
}
