using LicenseHolder;
using System.ComponentModel;
 
using System;
using System.Runtime.CompilerServices;
 
using PelneTec;
using System.IO;

namespace PelneTec.MasterFiles
{
    /// <summary>
    /// Definition for the handling of a Metastock master file (not the ascii or Xml output files).
    /// </summary>
    [LicenseProvider(typeof(BrowserLicenseProvider))]
    public abstract class MasterFile
    {
        public abstract System.Collections.Generic.IList<Security> Records
        {
            get;
        }

        protected DirectoryInfo directoryInfo;
        protected FileStream stream;
        /// <summary>
        /// Contains all the necessary data (that is, the making of the entire file).
        /// </summary>
        protected byte[] data;
        /// <summary>
        /// Contains the file header.
        /// </summary>
        protected byte[] fileHeader;
        
        /// <summary>
        /// Number of records in the master file.
        /// </summary>
        protected ushort records;

        /// <summary>
        /// Holds the file number of the security associated with this master file.
        /// </summary>
        protected ushort fileNumber;

        /// <summary>
        /// Delete the price files of a security.
        /// </summary>
        /// <param name="mr"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeletePriceFiles(Security mr)
        {
            // A missing file or directory is not treated as an error. If the first delete throws,
            // the second file is not attempted, and any other exception reaches the caller.
            try
            {
                File.Delete(mr.FileName);
                File.Delete(mr.MSSmartFileName);
            }
            catch (FileNotFoundException)
            {
            }
            catch (DirectoryNotFoundException)
            {
            }
        }

        /// <summary>
        /// Open the Metastock master file <code>masterName</code> for future use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Open(DirectoryInfo directoryInfo, string masterName)
        {
            // Open an existing master file.
            try
            {
                // The path is joined with a literal backslash, so DirectoryName is expected to
                // have no trailing separator. The access and share modes come from directoryInfo.
                stream = File.Open(
                    directoryInfo.DirectoryName + @"\" + masterName,
                    FileMode.Open,
                    directoryInfo.FileAccess,
                    directoryInfo.FileShare);
            }
            catch (UnauthorizedAccessException)
            {
                // This is necessary when the file contains the ReadOnly attribute.
                File.SetAttributes(directoryInfo.DirectoryName + @"\" + masterName, FileAttributes.Normal );                
                // This is a single retry after clearing the attributes. If it fails again, the
                // exception reaches the caller with the attributes already reset to Normal.
                stream = File.Open(
                    directoryInfo.DirectoryName + @"\" + masterName,
                    FileMode.Open,
                    directoryInfo.FileAccess,
                    directoryInfo.FileShare );
            }
            
            return;
        }

        /// <summary>
        /// Close the Metastock master file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            // Open must have succeeded first; otherwise stream is null and this throws
            // NullReferenceException.
            stream.Close();
        }

        /// <summary>
        /// Returns the number of fields for each record in the data file.
        /// </summary>
        /// <param name="periodicity"></param>
        /// <param name="interval"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected int GetNumberOfDataFields(Periodicity periodicity, Interval interval)
        {
            // Daily and longer periodicities always use 7 fields and ignore the interval. Only
            // intraday data distinguishes tick records (4 fields) from other intervals (8 fields).
            if (periodicity != Periodicity.Intraday)
                return 7;
            if (interval == Interval.Tick)
                return 4;
            else
                return 8;
        }

        /// <summary>
        /// Scans for next free file number for a price data file in a certain directory. If no price file
        /// exists for <code>newFileNumber</code>, that number is returned; otherwise the first free number
        /// is searched, starting at 1 (or at 256 when <code>newFileNumber</code> is above 255).
        /// </summary>
        /// <param name="directoryInfo"></param>
        /// <param name="newFileNumber"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ushort GetNextFreeFileNumber(DirectoryInfo directoryInfo, ushort newFileNumber)
        {
            ushort firstNonZeroFileNumber = 1;
            string mwd = ".mwd";

            // Numbers above 255 start the search at 256, so they never take a free slot in the
            // range 1 to 255.
            if (newFileNumber > 255)
            {
                mwd = ".mwd";
                firstNonZeroFileNumber = 256;
            }

            // A number whose F<n>.mwd file does not exist is returned unchanged, without being
            // checked against the search range below.
            if (!File.Exists(directoryInfo.DirectoryName + @"\F" + newFileNumber.ToString() + mwd))
                return newFileNumber;

            // The scan stops at 6000. If every number from the start value up to 6000 already has
            // a file, the loop ends without a break and the number passed in is returned.
            for (ushort n = firstNonZeroFileNumber; n <= 6000; n++)
            {
                if (n <= 255)
                    mwd = ".mwd";
                else
                    mwd = ".mwd";

                if (File.Exists(directoryInfo.DirectoryName + @"\F" + n.ToString() + mwd))
                    continue;

                // The first gap wins, so numbers freed by deleted securities are reused before
                // higher ones.
                newFileNumber = n;
                break;
            }
            
            return newFileNumber;
        }

        /// <summary>
        /// Makes the security with this price file number the one that WriteFirstLastDate writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectSecurity(Security security)
        {
            fileNumber = FileNumberOf(security);
        }

        /// <summary>
        /// The n of a security's F&lt;n&gt;.DAT or F&lt;n&gt;.MWD price file.
        /// </summary>
        protected static ushort FileNumberOf(Security security)
        {
            return ushort.Parse(FileFunctions.ParseFileName(security.FileName, true).Substring(1));
        }

        /// <summary>
        /// The lowest file number from <code>first</code> on that no record of this file uses.
        /// </summary>
        protected ushort FirstUnusedFileNumber(ushort first)
        {
            System.Collections.Generic.HashSet<ushort> used = new System.Collections.Generic.HashSet<ushort>();
            foreach (Security security in Records)
                used.Add(FileNumberOf(security));
            ushort n = first;
            while (used.Contains(n))
                n++;
            return n;
        }

        /// <summary>
        /// Opens the master file and reads it whole into data, its first record into fileHeader.
        /// </summary>
        protected void ReadData(DirectoryInfo directoryInfo, string masterName, int recordSize)
        {
            this.directoryInfo = directoryInfo;
            Open(directoryInfo, masterName);
            data = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(data, 0, data.Length);
            fileHeader = new byte[recordSize];
            Array.Copy(data, fileHeader, Math.Min(recordSize, data.Length));
        }

        /// <summary>
        /// Writes data over the whole file.
        /// </summary>
        protected void WriteData()
        {
            stream.Position = 0;
            stream.Write(data, 0, data.Length);
            stream.SetLength(data.Length);
            stream.Flush();
        }

        /// <summary>
        /// Adds a record after the last one, with its security.
        /// </summary>
        protected void AddRecord(byte[] record, Security security)
        {
            data = Splice(data, (records + 1) * record.Length, 0, record);
            records++;
            Records.Add(security);
        }

        /// <summary>
        /// Removes the record at <code>position</code>, with its security; false if there is none.
        /// </summary>
        protected bool RemoveRecord(int position, int recordSize)
        {
            if (position < 0 || position >= records)
                return false;
            data = Splice(data, (position + 1) * recordSize, recordSize, null);
            records--;
            Records.RemoveAt(position);
            return true;
        }

        /// <summary>
        /// Checks the arguments of ChangeSecurity; errorMsg says why they are refused.
        /// </summary>
        protected bool CanChange(int idx, string newSymbol, string newName, ref string errorMsg)
        {
            if (idx >= 0 && idx < records && !string.IsNullOrEmpty(newSymbol) && !string.IsNullOrEmpty(newName))
                return true;
            errorMsg = "The index, symbol or name is not valid.";
            return false;
        }

        /// <summary>
        /// The position of the record with the selected file number, or -1.
        /// </summary>
        protected int SelectedPosition()
        {
            for (int i = 0; i < Records.Count; i++)
                if (FileNumberOf(Records[i]) == fileNumber)
                    return i;
            return -1;
        }

        /// <summary>
        /// Returns data with <code>size</code> bytes removed at <code>offset</code>, or inserted there
        /// when <code>insert</code> is given.
        /// </summary>
        protected static byte[] Splice(byte[] bytes, int offset, int size, byte[] insert)
        {
            byte[] result = new byte[bytes.Length - size + (insert == null ? 0 : insert.Length)];
            Array.Copy(bytes, result, offset);
            if (insert != null)
                insert.CopyTo(result, offset);
            Array.Copy(bytes, offset + size, result, result.Length - (bytes.Length - offset - size), bytes.Length - offset - size);
            return result;
        }

        /// <summary>
        /// A security of this directory with its price file F&lt;n&gt; plus <code>extension</code>.
        /// </summary>
        protected Security CreateSecurity(ushort number, string extension, string symbol, string name, Periodicity periodicity, int interval, int numberFields, MetaLibDate startDate, MetaLibDate lastDate)
        {
            Security security = new Security();
            security.FileName = directoryInfo.DirectoryName + @"\F" + number.ToString() + extension;
            security.Symbol = symbol;
            security.Name = name;
            security.Periodicity = periodicity;
            security.Interval = interval;
            security.NumberFields = (short)numberFields;
            security.StartDate = startDate;
            security.LastDate = lastDate;
            security.PriceRecFile = new PriceRecordFile(security, directoryInfo.FileAccess, directoryInfo.FileShare);
            return security;
        }

        /// <summary>
        /// A new security on the first free file number from <code>first</code> on, which becomes
        /// the selected file number.
        /// </summary>
        protected Security NewSecurity(ushort first, string extension, string name, string symbol, Periodicity periodicity, Interval interval)
        {
            fileNumber = GetNextFreeFileNumber(directoryInfo, FirstUnusedFileNumber(first));
            MetaLibDate none = new MetaLibDate(0);
            return CreateSecurity(fileNumber, extension, symbol, name, periodicity, (int)interval, GetNumberOfDataFields(periodicity, interval), none, none);
        }

        /// <summary>
        /// Creates the empty price file of a new security, removing any file left at its number.
        /// </summary>
        protected void CreatePriceFile(Security security)
        {
            DeletePriceFiles(security);
            security.PriceRecFile.Rewrite(new System.Collections.Generic.List<PriceRecord>());
            security.PriceRecFile.Close();
        }

        /// <summary>
        /// The field bitset of EMASTER and XMASTER for a field count, in the price files' layouts.
        /// </summary>
        protected static byte FieldBitset(int numberFields, Periodicity periodicity)
        {
            switch (numberFields)
            {
                case 4: return 0x99;
                case 5: return 0x1F;
                case 6: return 0x3F;
                case 7: return (byte)(periodicity == Periodicity.Intraday ? 0xBF : 0x7F);
                default: return 0xFF;
            }
        }

        /// <summary>
        /// ASCII text of a fixed-width field; Security's setters cut it at the first NUL and trim it.
        /// </summary>
        protected static string GetText(byte[] bytes, int offset, int length)
        {
            return System.Text.Encoding.ASCII.GetString(bytes, offset, length);
        }

        /// <summary>
        /// Writes text into a fixed-width field, cut to the field and padded with <code>pad</code>.
        /// </summary>
        protected static void PutText(byte[] bytes, int offset, int length, string text, byte pad)
        {
            for (int i = 0; i < length; i++)
                bytes[offset + i] = i < text.Length ? (byte)text[i] : pad;
        }

        /// <summary>
        /// Override this for implementing the appending of a security to the specific
        /// master file.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="symbol"></param>
        /// <param name="periodicity"></param>
        /// <param name="interval"></param>
        public abstract Security AppendSecurity(string name, string symbol, Periodicity periodicity, Interval interval);

        /// <summary>
        /// Override this for implementing the editing of symbol and name of a security in the specific
        /// master file.
        /// </summary>
        public abstract bool ChangeSecurity(int idx, string newSymbol, string newName, ref string errorMsg);

        /// <summary>
        /// Override for implementing the deletion of a security from the specific master file.
        /// </summary>
        /// <param name="masterRec"></param>
        /// <param name="position"></param>
        public abstract bool DeleteSecurity(Security masterRec, int position);

        /// <summary>
        /// Override this for implementing the write first and last date to the specific
        /// master file.
        /// </summary>
        /// <param name="firstDate"></param>
        /// <param name="lastDate"></param>
        public abstract void WriteFirstLastDate(MetaLibDate firstDate, MetaLibDate lastDate);
    }
}
