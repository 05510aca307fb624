using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace PelneTec.MasterFiles
{
    /// <summary>
    /// The XMASTER index file: 150-byte records for the securities in F256.MWD and up. Dates are
    /// YYYYMMDD integers.
    /// </summary>
    [LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
    public class XMaster : MasterFile
    {
        private const int RecordSize = 150;
        private List<Security> securities = new List<Security>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XMaster(DirectoryInfo directoryInfo)
        {
            LicenseManager.Validate(typeof(XMaster));
            ReadData(directoryInfo, "XMASTER", RecordSize);
            records = BitConverter.ToUInt16(data, 10);
            for (int i = 0; i < records; i++)
            {
                int o = (i + 1) * RecordSize;
                int fields = 0;
                for (int bits = data[o + 70]; bits != 0; bits >>= 1)
                    fields += bits & 1;
                securities.Add(CreateSecurity(BitConverter.ToUInt16(data, o + 65), ".MWD", GetText(data, o + 1, 15), GetText(data, o + 16, 46),
                    (Periodicity)data[o + 62], BitConverter.ToUInt16(data, o + 63), fields,
                    new MetaLibDate(BitConverter.ToInt32(data, o + 108)), new MetaLibDate(BitConverter.ToInt32(data, o + 116))));
            }
        }

        /// <summary>
        /// Writes an XMASTER file with a header and no records, for a directory that has none.
        /// </summary>
        internal static void CreateFile(DirectoryInfo directoryInfo)
        {
            byte[] header = new byte[RecordSize];
            new byte[] { 0x5D, 0xFE, 0x58, 0x4D }.CopyTo(header, 0);
            BitConverter.GetBytes((ushort)256).CopyTo(header, 18);
            File.WriteAllBytes(directoryInfo.DirectoryName + @"\XMASTER", header);
        }

        public override IList<Security> Records
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return securities; }
        }

        /// <summary>
        /// Takes the header's next free file number (256 at least) and creates its F&lt;n&gt;.MWD.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Security AppendSecurity(string name, string symbol, Periodicity periodicity, Interval interval)
        {
            Security security = NewSecurity(Math.Max((ushort)256, BitConverter.ToUInt16(data, 18)), ".MWD", name, symbol, periodicity, interval);
            int fields = security.NumberFields;
            CreatePriceFile(security);

            byte[] record = new byte[RecordSize];
            record[0] = 0x01;
            PutText(record, 1, 14, security.Symbol, 0);
            PutText(record, 16, 45, security.Name, 0);
            record[62] = (byte)periodicity;
            BitConverter.GetBytes((ushort)interval).CopyTo(record, 63);
            BitConverter.GetBytes(fileNumber).CopyTo(record, 65);
            record[70] = FieldBitset(fields, periodicity);
            AddRecord(record, security);
            WriteCounts();
            BitConverter.GetBytes((ushort)Math.Max(BitConverter.ToUInt16(data, 18), fileNumber + 1)).CopyTo(data, 18);
            WriteData();
            return security;
        }

        private void WriteCounts()
        {
            BitConverter.GetBytes(records).CopyTo(data, 10);
            BitConverter.GetBytes(records).CopyTo(data, 14);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ChangeSecurity(int idx, string newSymbol, string newName, ref string errorMsg)
        {
            if (!CanChange(idx, newSymbol, newName, ref errorMsg))
                return false;
            int o = (idx + 1) * RecordSize;
            PutText(data, o + 1, 15, newSymbol.Length > 14 ? newSymbol.Substring(0, 14) : newSymbol, 0);
            PutText(data, o + 16, 46, newName.Length > 45 ? newName.Substring(0, 45) : newName, 0);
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
            WriteCounts();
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
            BitConverter.GetBytes(firstDate.MLDateInt).CopyTo(data, o + 104);
            BitConverter.GetBytes(firstDate.MLDateInt).CopyTo(data, o + 108);
            BitConverter.GetBytes(lastDate.MLDateInt).CopyTo(data, o + 116);
            WriteData();
            securities[i].StartDate = firstDate;
            securities[i].LastDate = lastDate;
        }
    }
}
