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
            ReadData(directoryInfo, "EMASTER", RecordSize);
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
            Security security = NewSecurity(1, ".DAT", name, symbol, periodicity, interval);
            if (fileNumber > 255)
                throw new InvalidOperationException("EMASTER has no free file number.");
            int fields = security.NumberFields;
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
            AddRecord(record, security);
            BitConverter.GetBytes(records).CopyTo(data, 0);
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
            if (!RemoveRecord(position, RecordSize))
                return false;
            BitConverter.GetBytes(records).CopyTo(data, 0);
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
            BitConverter.GetBytes(firstDate.MetaStockDate).CopyTo(data, o + 64);
            BitConverter.GetBytes(lastDate.MetaStockDate).CopyTo(data, o + 72);
            BitConverter.GetBytes(firstDate.MLDateInt).CopyTo(data, o + 126);
            WriteData();
            securities[i].StartDate = firstDate;
            securities[i].LastDate = lastDate;
        }
    }
}
