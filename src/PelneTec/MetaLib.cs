using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using PelneTec.MasterFiles;

namespace PelneTec
{
	/// <summary>
	/// Reads and writes one MetaStock directory: its securities (EMASTER and MASTER for F1 to F255,
	/// XMASTER for F256 and up) and the price records of the open security.
	/// </summary>
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public class MetaLib : MetaLibInterface
	{
		private string user;
		private string key;
		private Error lastError;
		private DirectoryInfo directoryInfo;
		private Master master;
		private EMaster emaster;
		private XMaster xmaster;
		private List<Security> securities = new List<Security>();
		private Security activeMasterRecord;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetaLib()
		{
			LicenseManager.Validate(typeof(MetaLib));
		}

		public string User					{ [MethodImpl(MethodImplOptions.NoInlining)] get { return user; } }
		public string Key					{ [MethodImpl(MethodImplOptions.NoInlining)] get { return key; } }
		public Error LastError				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return lastError; } }
		public IList<Security> Securities	{ [MethodImpl(MethodImplOptions.NoInlining)] get { return securities; } }
		public int NrSecurities				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return securities.Count; } }
		public Security ActiveMasterRecord	{ [MethodImpl(MethodImplOptions.NoInlining)] get { return activeMasterRecord; } }

		public int PriceRecordsLeft
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return activeMasterRecord == null ? 0 : (int)activeMasterRecord.PriceRecFile.PriceRecordsLeft; }
		}

		/// <summary>
		/// Keeps user and key. The product's key data is not part of these sources and no key may be
		/// made for it, so, as a licence server's stand-in does, the check refuses every key: the
		/// library runs in its evaluation period.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SetRegistrationInfo(string user, string key)
		{
			this.user = user;
			this.key = key;
			return false;
		}

		private bool Fail(string function, int errorNr)
		{
			lastError = new Error(function, errorNr);
			return false;
		}

		private bool Fail(string function, string message)
		{
			lastError = new Error(function, message);
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsMetaStockDirectory(string directoryName)
		{
			return File.Exists(directoryName.TrimEnd('\\', '/') + @"\EMASTER");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenDirectory(string directoryName, FileAccess access)
		{
			CloseDirectory();
			if (!IsMetaStockDirectory(directoryName))
				return Fail("OpenDirectory", Error.ML_INVALID_METASTOCK_DIRECTORY);
			try
			{
				directoryInfo = new DirectoryInfo(directoryName.TrimEnd('\\', '/'), access, FileShare.ReadWrite);
				emaster = new EMaster(directoryInfo);
				if (File.Exists(directoryInfo.DirectoryName + @"\MASTER"))
					master = new Master(directoryInfo);
				if (File.Exists(directoryInfo.DirectoryName + @"\XMASTER"))
					xmaster = new XMaster(directoryInfo);
			}
			catch (Exception e)
			{
				CloseDirectory();
				return Fail("OpenDirectory", e.Message);
			}
			ListSecurities();
			return true;
		}

		/// <summary>
		/// Each security once: EMASTER's, then XMASTER's. MASTER describes the same F1 to F255
		/// files as EMASTER.
		/// </summary>
		private void ListSecurities()
		{
			securities = new List<Security>(emaster.Records);
			if (xmaster != null)
				securities.AddRange(xmaster.Records);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CloseDirectory()
		{
			foreach (Security security in securities)
				security.PriceRecFile.Close();
			foreach (MasterFile masterFile in new MasterFile[] { master, emaster, xmaster })
				if (masterFile != null)
					masterFile.Close();
			master = null;
			emaster = null;
			xmaster = null;
			directoryInfo = null;
			activeMasterRecord = null;
			securities = new List<Security>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Security GetSecurity(int index)
		{
			return securities[index];
		}

		private Security FindSymbol(string securitySymbol)
		{
			return securities.Find(s => string.Equals(s.Symbol, securitySymbol, StringComparison.OrdinalIgnoreCase));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SymbolExists(string securitySymbol)
		{
			return FindSymbol(securitySymbol) != null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenSecuritySymbol(string securitySymbol)
		{
			if (directoryInfo == null)
				return Fail("OpenSecuritySymbol", Error.ML_NO_DIRECTORY_OPENED);
			Security security = FindSymbol(securitySymbol);
			if (security == null)
				return Fail("OpenSecuritySymbol", Error.ML_SECURITY_SYMBOL_NOT_FOUND);
			return OpenSecurity(security);
		}

		/// <summary>
		/// Opens the security whose price file has this name, F12.DAT say, with the access given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenSecurity(string securityFileName, FileAccess access)
		{
			if (directoryInfo == null)
				return Fail("OpenSecurity", Error.ML_NO_DIRECTORY_OPENED);
			Security security = securities.Find(s => string.Equals(FileFunctions.ParseFileName(s.FileName, false), securityFileName, StringComparison.OrdinalIgnoreCase));
			if (security == null)
				return Fail("OpenSecurity", Error.ML_FILE_NAME_NOT_FOUND);
			return Open(security, access);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenSecurity(Security masterRec)
		{
			if (directoryInfo == null)
				return Fail("OpenSecurity", Error.ML_NO_DIRECTORY_OPENED);
			return Open(masterRec, directoryInfo.FileAccess);
		}

		private bool Open(Security security, FileAccess access)
		{
			try
			{
				security.PriceRecFile.Open(access);
			}
			catch (FileNotFoundException)
			{
				return Fail("OpenSecurity", Error.ML_FILE_NAME_NOT_FOUND);
			}
			catch (Exception e)
			{
				return Fail("OpenSecurity", e.Message);
			}
			activeMasterRecord = security;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PriceRecord ReadPriceRecord()
		{
			return activeMasterRecord.PriceRecFile.ReadRecord();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Seek(int nrDays)
		{
			activeMasterRecord.PriceRecFile.Seek(nrDays, SeekOrigin.Current);
		}

		/// <summary>
		/// Leaves the position on the first record of that day, so that ReadPriceRecord returns
		/// it; when there is none, the position does not move.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool SeekForDate(MetaLibDate date)
		{
			PriceRecordFile file = activeMasterRecord.PriceRecFile;
			long position = file.Seek(0, SeekOrigin.Current);
			file.SeekToBegin();
			while (file.PriceRecordsLeft > 0)
			{
				if (file.ReadRecord().Date.MLDateInt == date.MLDateInt)
				{
					file.Seek(-1, SeekOrigin.Current);
					return true;
				}
			}
			file.Seek(position, SeekOrigin.Begin);
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SeekForLastRecord()
		{
			PriceRecordFile file = activeMasterRecord.PriceRecFile;
			if (file.Seek(0, SeekOrigin.End) > 0)
				file.Seek(-1, SeekOrigin.End);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AppendSecurity(string symbol, string name, Periodicity periodicity)
		{
			if (periodicity == Periodicity.Intraday)
				return Fail("AppendSecurity", Error.ML_NO_INTERVAL_SPECIFIED);
			return AppendSecurity(symbol, name, periodicity, PelneTec.Interval.None);
		}

		/// <summary>
		/// File numbers 1 to 255 go into EMASTER (and MASTER, where present) with F&lt;n&gt;.DAT; once
		/// those are taken, 256 and up go into XMASTER with F&lt;n&gt;.MWD.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AppendSecurity(string symbol, string name, Periodicity periodicity, Interval interval)
		{
			if (directoryInfo == null)
				return Fail("AppendSecurity", Error.ML_NO_DIRECTORY_OPENED);
			if (string.IsNullOrEmpty(symbol) || symbol.Trim().Length == 0)
				return Fail("AppendSecurity", Error.ML_INVALID_SYMBOL);
			if (string.IsNullOrEmpty(name) || name.Trim().Length == 0)
				return Fail("AppendSecurity", Error.ML_INVALID_SECURITY_NAME);
			if (SymbolExists(symbol))
				return Fail("AppendSecurity", "The symbol " + symbol + " already exists.");
			try
			{
				if (emaster.Records.Count < 255)
				{
					emaster.AppendSecurity(name, symbol, periodicity, interval);
					if (master != null)
						master.AppendSecurity(name, symbol, periodicity, interval);
				}
				else
				{
					if (xmaster == null)
					{
						XMaster.CreateFile(directoryInfo);
						xmaster = new XMaster(directoryInfo);
					}
					xmaster.AppendSecurity(name, symbol, periodicity, interval);
				}
			}
			catch (Exception e)
			{
				return Fail("AppendSecurity", e.Message);
			}
			ListSecurities();
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AppendPriceRecord(PriceRecord priceRecord)
		{
			return AppendPriceRecord(priceRecord, false);
		}

		/// <summary>
		/// Appends after the last record, or writes over it when overwriteLastRecord is true. A record
		/// dated (with its time) on or before the last one is refused unless it overwrites.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AppendPriceRecord(PriceRecord priceRecord, bool overwriteLastRecord)
		{
			if (activeMasterRecord == null)
				return Fail("AppendPriceRecord", "No security opened.");
			try
			{
				PriceRecordFile file = activeMasterRecord.PriceRecFile;
				if (file.Seek(0, SeekOrigin.End) > 0)
				{
					file.Seek(-1, SeekOrigin.End);
					PriceRecord last = file.ReadRecord();
					if (overwriteLastRecord)
						file.Seek(-1, SeekOrigin.End);
					else if (SortKey(priceRecord) <= SortKey(last))
						return Fail("AppendPriceRecord", "The record is not after the last price record.");
				}
				file.WriteRecord(priceRecord);
			}
			catch (Exception e)
			{
				return Fail("AppendPriceRecord", e.Message);
			}
			return true;
		}

		private static long SortKey(PriceRecord priceRecord)
		{
			return priceRecord.Date.MLDateInt * 1000000L + priceRecord.Time;
		}

		/// <summary>
		/// Writes open, high, low, close, volume and open interest into the first record of that
		/// day; its date and time stay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool ChangePriceFields(MetaLibDate date, PriceRecord newPriceRecord)
		{
			try
			{
				if (!SeekForDate(date))
					return Fail("ChangePriceFields", "No price record has that date.");
				PriceRecordFile file = activeMasterRecord.PriceRecFile;
				PriceRecord record = file.ReadRecord();
				file.Seek(-1, SeekOrigin.Current);
				file.WriteRecord(new PriceRecord(record.Date, record.Time, newPriceRecord.Open, newPriceRecord.High, newPriceRecord.Low, newPriceRecord.Close, newPriceRecord.Volume, newPriceRecord.OpenInterest));
			}
			catch (Exception e)
			{
				return Fail("ChangePriceFields", e.Message);
			}
			return true;
		}

		/// <summary>
		/// Deletes the security's records in the index files; its price files stay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool DeleteSecurity(string symbol)
		{
			if (directoryInfo == null)
				return Fail("DeleteSecurity", Error.ML_NO_DIRECTORY_OPENED);
			Security security = FindSymbol(symbol);
			if (security == null)
				return Fail("DeleteSecurity", Error.ML_SECURITY_SYMBOL_NOT_FOUND);
			try
			{
				security.PriceRecFile.Close();
				if (security == activeMasterRecord)
					activeMasterRecord = null;
				MasterFile owner = IndexFileOf(security);
				owner.DeleteSecurity(security, owner.Records.IndexOf(security));
				if (owner == emaster && master != null)
				{
					int position = IndexInMaster(security);
					if (position >= 0)
						master.DeleteSecurity(master.Records[position], position);
				}
			}
			catch (Exception e)
			{
				return Fail("DeleteSecurity", e.Message);
			}
			ListSecurities();
			return true;
		}

		private MasterFile IndexFileOf(Security security)
		{
			return xmaster != null && xmaster.Records.Contains(security) ? (MasterFile)xmaster : emaster;
		}

		/// <summary>
		/// The position of MASTER's record for the same price file as an EMASTER security.
		/// </summary>
		private int IndexInMaster(Security security)
		{
			return ((List<Security>)master.Records).FindIndex(s => string.Equals(s.FileName, security.FileName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Writes each security's first and last price record dates into its index records.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteFirstLastDateToMasterFiles()
		{
			try
			{
				foreach (Security security in securities)
					WriteFirstLastDate(security);
			}
			catch (Exception e)
			{
				Fail("WriteFirstLastDateToMasterFiles", e.Message);
			}
		}

		private void WriteFirstLastDate(Security security)
		{
			PriceRecordFile file = security.PriceRecFile;
			long position = file.Seek(0, SeekOrigin.Current);
			MetaLibDate first = new MetaLibDate(0);
			MetaLibDate last = first;
			if (file.Seek(0, SeekOrigin.End) > 0)
			{
				file.SeekToBegin();
				first = file.ReadRecord().Date;
				file.Seek(-1, SeekOrigin.End);
				last = file.ReadRecord().Date;
			}
			file.Seek(position, SeekOrigin.Begin);
			if (security != activeMasterRecord)
				file.Close();
			List<MasterFile> indexFiles = new List<MasterFile> { IndexFileOf(security) };
			if (indexFiles[0] == emaster && master != null)
				indexFiles.Add(master);
			foreach (MasterFile indexFile in indexFiles)
			{
				indexFile.SelectSecurity(security);
				indexFile.WriteFirstLastDate(first, last);
			}
		}

		/// <summary>
		/// Splits the open security's records from firstDate to lastDate with PriceRecord.Split and
		/// writes them back, then its first and last dates.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Split(float ratio, float ratio2, bool splitVolume, bool splitOpenInterest, MetaLibDate firstDate, MetaLibDate lastDate)
		{
			try
			{
				IList<PriceRecord> records = activeMasterRecord.PriceRecords;
				foreach (PriceRecord record in records)
					if (record.Date.MLDateInt >= firstDate.MLDateInt && record.Date.MLDateInt <= lastDate.MLDateInt)
						record.Split(ratio, ratio2, splitVolume, splitOpenInterest);
				activeMasterRecord.PriceRecFile.Rewrite(records);
				WriteFirstLastDate(activeMasterRecord);
			}
			catch (Exception)
			{
				return Fail("Split", Error.ML_FAILED_TO_SPLIT_PRICE_RECORDS);
			}
			return true;
		}

		/// <summary>
		/// Sorts the open security's records by date and time, keeping the first of equal ones when
		/// duplicates are removed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SortPriceRecords(bool removeDuplicateRecords)
		{
			// OrderBy is a stable sort, so equal records keep their order.
			List<PriceRecord> records = new List<PriceRecord>();
			foreach (PriceRecord record in System.Linq.Enumerable.OrderBy(activeMasterRecord.PriceRecords, SortKey))
				if (!removeDuplicateRecords || records.Count == 0 || SortKey(records[records.Count - 1]) != SortKey(record))
					records.Add(record);
			activeMasterRecord.PriceRecFile.Rewrite(records);
		}

		/// <summary>
		/// The securities of path, and with includeSubDirectories of every MetaStock directory under
		/// it, whose name or symbol is securityName, whatever its case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IList<Security> SearchForSecurity(string securityName, string path, bool includeSubDirectories)
		{
			List<Security> found = new List<Security>();
			ArrayList folders = new ArrayList();
			folders.Add(path);
			if (includeSubDirectories)
				FileFunctions.GetSubFolders(path, folders);
			foreach (string folder in folders)
			{
				MetaLib metaLib = new MetaLib();
				if (!metaLib.OpenDirectory(folder, FileAccess.Read))
					continue;
				found.AddRange(((List<Security>)metaLib.Securities).FindAll(s =>
					string.Equals(s.Name, securityName, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(s.Symbol, securityName, StringComparison.OrdinalIgnoreCase)));
				metaLib.CloseDirectory();
			}
			return found;
		}
	}
}
