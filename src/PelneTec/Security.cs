/*
 * Holds one security's descriptive record (file name, symbol, name, periodicity, interval, dates
 * and times) and reads its price data through a PriceRecordFile that the constructor creates and
 * PriceRecFile can replace. The constructor validates the license before anything else runs. The
 * Symbol and Name setters clean their input, and the derived display and file-name strings are
 * built from those cleaned values plus strings from StringResources.Lookup. Both record readers
 * return an empty list when fileName is null. Otherwise they rewind the shared reader and read
 * until no records are left, so reads on one instance must not run at the same time.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace PelneTec
{
    [Guid("DE2F2392-2FDA-477d-A9B7-208D97CE50FD")]
    [ComVisible(true)]
    [LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
    public partial class Security : MasterFiles.MasterRecInterface
    {
        /// <summary>
        /// Null marks a security with no data file, and both record readers then return an empty
        /// list instead of touching the reader.
        /// </summary>
        private string fileName;
        private short numberFields;
        private string name;
        private string symbol;
        private PriceRecordFile priceRecordFile;
        private Periodicity periodicity;
        private int interval;
        private MetaLibDate startDate;
        private MetaLibDate lastDate;
        private long startTime;
        private long endTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
		public Security()
        {
            // LicenseManager.Validate throws a LicenseException when no valid license is granted,
            // so no instance gets initialized without one.
            LicenseManager.Validate(typeof(Security));
            InitializeInstance(this);
            // Created here so the record readers find a reader even if PriceRecFile is never set.
            priceRecordFile = new PriceRecordFile();
        }

        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.fileName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.fileName = value;
            }
        }

        public string MSSmartFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Joins the directory part of fileName, a looked-up string, the parsed file name
                // without its first character, and another looked-up string. Substring(1) throws
                // if the parsed name is empty.
                return FileFunctions.ParsePath(this.fileName) + StringResources.Lookup.GetString(26) + FileFunctions.ParseFileName(this.fileName, true).Substring(1) + StringResources.Lookup.GetString(50);
            }
        }

        public bool IsXMasterRec
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // String == is an ordinal, case-sensitive comparison, so an extension that differs
                // only in letter case gives false.
                return FileFunctions.ParseFileExt(this.fileName) == StringResources.Lookup.GetString(62);
            }
        }

        public short NumberFields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.numberFields;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.numberFields = value;
            }
        }

        public PriceRecordFile PriceRecFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.priceRecordFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.priceRecordFile = value;
            }
        }

        public string SymbolSQLSafe
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Applies ten replacements in order, two of which delete their match, and then
                // upper-cases the result. Each replacement works on the output of the previous
                // one, so reordering them can change the result. A null symbol throws here.
                string text = this.symbol;
                text = text.Replace(StringResources.Lookup.GetString(72), StringResources.Lookup.GetString(78));
                text = text.Replace(StringResources.Lookup.GetString(84), "");
                text = text.Replace(StringResources.Lookup.GetString(90), "");
                text = text.Replace(StringResources.Lookup.GetString(96), StringResources.Lookup.GetString(102));
                text = text.Replace(StringResources.Lookup.GetString(108), StringResources.Lookup.GetString(114));
                text = text.Replace(StringResources.Lookup.GetString(120), StringResources.Lookup.GetString(126));
                text = text.Replace(StringResources.Lookup.GetString(132), StringResources.Lookup.GetString(138));
                text = text.Replace(StringResources.Lookup.GetString(144), StringResources.Lookup.GetString(150));
                text = text.Replace(StringResources.Lookup.GetString(156), StringResources.Lookup.GetString(162));
                text = text.Replace(StringResources.Lookup.GetString(168), StringResources.Lookup.GetString(174));
                return text.ToUpper();
            }
        }

        public string SymbolName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built from the properties rather than the fields, but both return the already
                // cleaned values.
                return this.Symbol + StringResources.Lookup.GetString(180) + this.Name + StringResources.Lookup.GetString(188);
            }
        }

        public string NameSymbol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.Name + StringResources.Lookup.GetString(194) + this.Symbol + StringResources.Lookup.GetString(202);
            }
        }

        public string Symbol
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.symbol;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				// Cuts the text at the first NUL so that zero-padded fixed-width text keeps only
				// its content, then trims it. For example, "AB\0\0x " becomes "AB". A null value
				// throws at IndexOf.
				this.symbol = value;
				int num = this.symbol.IndexOf('\0');
				if (num != -1)
				{
					this.symbol = this.symbol.Substring(0, num);
				}
				this.symbol = this.symbol.Trim();
            }
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.name;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same cleanup as Symbol: truncate at the first NUL, then trim whitespace.
                this.name = value;
                int num = this.name.IndexOf('\0');
                if (num != -1)
                {
                    this.name = this.name.Substring(0, num);
                }
                this.name = this.name.Trim();
            }
        }

        public Periodicity Periodicity
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.periodicity;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.periodicity = value;
            }
        }

        public int Interval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.interval;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.interval = value;
            }
        }

        public MetaLibDate StartDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.startDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.startDate = value;
            }
        }

        public MetaLibDate LastDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.lastDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.lastDate = value;
            }
        }

        public long StartTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.startTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.startTime = value;
            }
        }

        public long EndTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.endTime;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.endTime = value;
            }
        }

        public IList<PriceRecord> PriceRecords
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty list, never null, comes back when no file name is set.
                IList<PriceRecord> list = new List<PriceRecord>();
                if (this.fileName == null)
                {
                    return list;
                }
                // Rewinds first so every call returns the whole file, wherever an earlier read
                // left the position. The loop ends when PriceRecordsLeft reaches zero.
                this.priceRecordFile.SeekToBegin();
                while (this.priceRecordFile.PriceRecordsLeft > 0L)
                {
                    list.Add(this.priceRecordFile.ReadRecord());
                }
                return list;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public IList<PriceRecord> GetPriceRecords(DateTime startDate)
        {
            IList<PriceRecord> list = new List<PriceRecord>();
            if (this.fileName == null)
            {
                return list;
            }
            try
            {
                // The reader is shared with PriceRecords, so the scan starts by rewinding.
                this.priceRecordFile.SeekToBegin();
                while (this.priceRecordFile.PriceRecordsLeft > 0L)
                {
                    PriceRecord priceRecord = this.priceRecordFile.ReadRecord();
                    // Only the date part of the record is compared, but startDate keeps its time.
                    // With startDate at 10:00 on some day, a record from 15:00 that day has
                    // Date.Date at midnight and is left out. Every record is read, so the file
                    // order does not matter.
                    if (priceRecord.Date.Date >= startDate)
                    {
                        list.Add(priceRecord);
                    }
                }
            }
            finally
            {
                // Closes the file once the scan finishes, or when a read throws.
                this.priceRecordFile.Close();
            }
            // The list keeps the records in the order they were read from the file.
            return list;
        }
    }
}
