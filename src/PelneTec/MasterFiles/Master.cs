using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelneTec.MasterFiles
{
    /// <summary>
    /// The MASTER index file: 53-byte records for the securities in F1.DAT to F255.DAT, the same
    /// securities as EMASTER describes. Dates are MBF floats.
    /// </summary>
    [LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
    public class Master : MasterFile
    {
        private const int RecordSize = 53;
        private List<Security> securities = new List<Security>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Master(DirectoryInfo directoryInfo)
        {
            LicenseManager.Validate(typeof(Master));
            ReadData(directoryInfo, "MASTER", RecordSize);
            records = data[0];
            for (int i = 0; i < records; i++)
            {
                int o = (i + 1) * RecordSize;
                securities.Add(CreateSecurity(data[o], ".DAT", GetText(data, o + 36, 14), GetText(data, o + 7, 16),
                    (Periodicity)data[o + 33], BitConverter.ToUInt16(data, o + 34), data[o + 4],
                    new MetaLibDate(PriceRecordFile.FromMbf(data, o + 25)), new MetaLibDate(PriceRecordFile.FromMbf(data, o + 29))));
            }
        }

        public override IList<Security> Records
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return securities; }
        }

        /// <summary>
        /// Takes the lowest file number from 1 that no record uses, as EMaster does, and writes only
        /// the record: EMaster creates the price file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Security AppendSecurity(string name, string symbol, Periodicity periodicity, Interval interval)
        {
            Security security = NewSecurity(1, ".DAT", name, symbol, periodicity, interval);
            if (fileNumber > 255)
                throw new InvalidOperationException("MASTER has no free file number.");
            int fields = security.NumberFields;

            byte[] record = new byte[RecordSize];
            record[0] = (byte)fileNumber;
            record[1] = 0x65;
            record[3] = (byte)(fields * 4);
            record[4] = (byte)fields;
            PutText(record, 7, 16, security.Name, (byte)' ');
            record[33] = (byte)periodicity;
            BitConverter.GetBytes((ushort)interval).CopyTo(record, 34);
            PutText(record, 36, 14, security.Symbol, (byte)' ');
            record[50] = (byte)' ';
            record[51] = (byte)' ';
            AddRecord(record, security);
            data[0] = (byte)records;
            data[2] = Math.Max(data[2], (byte)fileNumber);
            WriteData();
            return security;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ChangeSecurity(int idx, string newSymbol, string newName, ref string errorMsg)
        {
            if (!CanChange(idx, newSymbol, newName, ref errorMsg))
                return false;
            int o = (idx + 1) * RecordSize;
            PutText(data, o + 36, 14, newSymbol, (byte)' ');
            PutText(data, o + 7, 16, newName, (byte)' ');
            WriteData();
            securities[idx].Symbol = newSymbol;
            securities[idx].Name = newName;
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool DeleteSecurity(Security masterRec, int position)
        {
            if (!RemoveRecord(position, RecordSize))
                return false;
            data[0] = (byte)records;
            WriteData();
            return true;
        }

        /// <summary>
        /// Writes the dates of the record chosen by SelectSecurity or the last AppendSecurity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteFirstLastDate(MetaLibDate firstDate, MetaLibDate lastDate)
        {
            int i = SelectedPosition();
            if (i < 0)
                return;
            int o = (i + 1) * RecordSize;
            PriceRecordFile.ToMbf(firstDate.MetaStockDate, data, o + 25);
            PriceRecordFile.ToMbf(lastDate.MetaStockDate, data, o + 29);
            WriteData();
            securities[i].StartDate = firstDate;
            securities[i].LastDate = lastDate;
        }
    }
}
