using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PelneTec.MasterFiles;
namespace PelneTec {
	/// <summary>
	/// Used with MetaLib to access free MetaLib methods
	/// </summary>
	public interface MetaLibInterface {
		/// <summary>
		/// True if the symbol exists in the MetaStock Master File
		/// Symbol names are not case sensitive and must be a member of
		/// the open directory.
		/// </summary>
		/// <param name="securitySymbol">The security symbol</param>
		/// <returns>True if symbol found, false otherwise</returns>
		/// <seealso cref="OpenDirectory(string, System.IO.FileAccess)"/>
		/// <seealso cref="OpenSecurity(string, System.IO.FileAccess)"/>
		/// <seealso cref="DeleteSecurity(string)"/>
		bool SymbolExists(string securitySymbol);

		/// <summary>
		/// Returns one Security meta-data record.
		/// </summary>
		/// <param name="index">First index starts at zero</param>
		/// <returns>
		/// Returns a MasterRecord structure.  If index is invalid, an exception
		/// will be raised.
		/// </returns>
		/// <seealso cref="OpenDirectory(string,FileAccess)"/>
		/// <seealso cref="OpenSecurity(string,FileAccess)"/>
		Security GetSecurity(int index);

		/// <summary>
		/// Returns an IList of Securities for the current directory.
		/// </summary>
		/// <seealso cref="OpenDirectory(string,FileAccess)"/>
		/// <seealso cref="OpenSecurity(string,FileAccess)"/>
		IList<Security> Securities { get; }

		/// <summary>
		/// Returns the number of securities in the master file
		/// </summary>
		int NrSecurities { get; }

		/// <summary>
		/// Returns the number of price records left to read from a
		/// price record file.  0 means we're at the EOF.
		/// </summary>
		int PriceRecordsLeft { get; }

		/// <summary>
		/// Returns the master record for the currently open security.
		/// </summary>
		/// <seealso cref="OpenSecuritySymbol(string)"/>
		/// <seealso cref="OpenSecurity(string,FileAccess)"/>
		Security ActiveMasterRecord { get; }

		/// <summary>
		/// Returns the last MetaLib error message
		/// </summary>
		Error LastError { get; }

		/// <summary>
		/// Opens an existing MetaStock directory
		/// </summary>
		/// <param name="directoryName">should contain Master and Enn</param>
		/// <param name="access">Read, Write or ReadWrite</param>
		/// <returns>True if successful</returns>
		bool OpenDirectory(string directoryName, FileAccess access);

		/// <summary>
		/// Opens a MetaStock security file (price record) by security symbol
		/// Parameter example: "MSFT"
		/// </summary>
		/// <param name="securitySymbol">Symbol in master file</param>
		/// <returns>True if successful, False if security name not found in the MetaStock master file</returns>
		/// <remarks>OpenDirectory must be called first.  Access is defaulted to ReadWrite access.</remarks>
		/// <seealso cref="OpenSecurity(string,FileAccess)"/>
		bool OpenSecuritySymbol(string securitySymbol);

		/// <summary>
		/// Opens a MetaStock price-record file and reads the master record for that file
		/// </summary>
		/// <param name="securityFileName">Example: "MSFT.MWD"</param>
		/// <param name="access">Defines Read, Write or ReadWrite access</param>
		/// <returns>True if successful</returns>
		/// <remarks>The file and directory are separate parameters because the directory
		/// will be considered the root directory for all reading and writing operations</remarks>
		bool OpenSecurity(string securityFileName, FileAccess access);

		/// <summary>
		/// Raises an exception of the directory has not been opened yet or no security file is open
		/// </summary>
		bool OpenSecurity(Security masterRec);

		/// <summary>
		/// Adds a new security to the master file.  Call OpenDirectory
		/// before appending.
		/// </summary>
		/// <param name="symbol">A security ticker symbol</param>
		/// <param name="name">The actual security name used for intraday, weekly or monthly securities</param>
		/// <param name="periodicity">'D' -> Daily, 'W' -> Weekly, 'M' -> Monthly or 'I' for Intraday</param>
		/// <param name="interval">Valid for Intraday</param>
		/// <returns>True if successful, False if append failed; one of two scenarios<br />
		/// Security exists, Disk full or Invalid Arguments<br />
		/// Use <see cref="LastError"/> to find out the error<br />
		/// msErrAlreadyExists, msErrDiskFull, msErrInvalidArg, ...<br />
		/// </returns>
		/// <seealso cref="LastError"/>
		bool AppendSecurity(string symbol, string name, Periodicity periodicity, Interval interval);

		/// <summary>
		/// Adds a new Non-Intraday security to the master file.
		/// <seealso cref="OpenDirectory(string,System.IO.FileAccess)"/>
		/// <seealso cref="LastError"/>
		/// </summary>
		bool AppendSecurity(string symbol, string name, Periodicity periodicity);

		/// <summary>
		/// Appends a price record to the end of a price file
		/// </summary>
		/// <param name="priceRecord">Used to retrieve price data for the record</param>
		/// <param name="overwriteLastRecord">True to overwrite the last record</param>
		/// <returns>
		/// True if successful, otherwise false. It could be false if the 
		/// date parameter is before or equal the last price record date when
		/// overwriteLastRecord is false.
		/// </returns>
		bool AppendPriceRecord(PriceRecord priceRecord, bool overwriteLastRecord);

		/// <summary>
		/// Overload of AppendPriceRecord(PriceRecord, bool) without the overwrite flag. Whether it
		/// overwrites is not stated here, so a caller that needs a set outcome when the record's
		/// date is on or before the last stored date should call the two-argument form. That form
		/// returns false in that case unless overwriteLastRecord is true.
		/// </summary>
		bool AppendPriceRecord(PriceRecord priceRecord);

		/// <summary>
		/// Writes the price fields in a price record
		/// </summary>
		/// <param name="date">Lookup key used to find the price record to change</param>
		/// <param name="newPriceRecord">The record that contains the new fields values</param>
		/// <returns>True if successful, otherwise false</returns>
		bool ChangePriceFields(MetaLibDate date, PriceRecord newPriceRecord);

		/// <summary>
		/// Reads the next price record. Before calling this method you should
		/// use one of these methods to position the price file pointer
		/// Seek,  SeekForDate or SeekForLastRecord.
		/// </summary>
		/// <returns>Price record structure</returns>
		/// <remarks>May raise an exception if EOF is read</remarks>
		PriceRecord ReadPriceRecord();

		/// <summary>
		/// Moves the price file pointer forward or backward
		/// </summary>
		/// <param name="nrDays">The amount in the forward or backward direction.  May cause exceptions</param>
		void Seek(int nrDays);

		/// <summary>
		/// Positions the price record file pointer to the DateTime you pass in
		/// just like the C fseek function
		/// </summary>
		/// <param name="date">The price record date to find in file.</param>
		/// <returns>True if found, false otherwise.</returns>
		bool SeekForDate(MetaLibDate date);

		/// <summary>
		/// Moves the price file pointer to the last price record in the file
		/// </summary>
		void SeekForLastRecord();
		/// <summary>
		/// Deletes a security from the master file.  Does not delete the actual file.
		/// </summary>
		/// <param name="symbol">The symbol in master file (not case sensitive)</param>
		/// <returns>True if successful, otherwise false</returns>
		bool DeleteSecurity(string symbol);

		/// <summary>
		/// Closes all open files opened by an OpenDirectory call.
		/// Call this method when finished with that directory.
		/// </summary>
		void CloseDirectory();

		/// <summary>
		/// Returns true if the directoryName provided contains an
		/// EMASTER file.
		/// </summary>
		/// <param name="directoryName">Directory to check</param>
		/// <returns>True if directory is a MetaStock directory</returns>
		bool IsMetaStockDirectory(string directoryName);

		/// <summary>
		/// Writes the first and last date in each security written to
		/// the master file
		/// </summary>
		void WriteFirstLastDateToMasterFiles();

		/// <summary>
		/// Splits the file and changes the first and last date
		/// in the master record.
		/// </summary>
		/// <returns>True if successful</returns>
		/// <param name="ratio" >
		/// The amount to multiply all (OHLC,Volume,OpenInterest) price fields by.
		/// </param>
		/// <param name="ratio2">
		/// Divide by this number.
		/// </param>
		/// <param name="splitVolume">True to also split volume; however, if "splitVolume" is true and
		/// you also pass a firstDate and lastDate, the volume will not be split.</param>
		/// <param name="splitOpenInterest">
		/// True to split Open Interest. This field will not be split if want to split volume.
		/// </param>
		/// <param name="firstDate">
		/// The first date, which will be set along with low, high, open and close.
		/// </param>
		/// <param name="lastDate">
		/// The last date, which will be set along with low, high, open and close.
		/// Volume will not be split if want to alter the volume fields.
		/// </param>
		bool Split(float ratio, float ratio2, bool splitVolume, bool splitOpenInterest, MetaLibDate firstDate, MetaLibDate lastDate);

		/// <summary>
		/// Sorts the price file for the open security by DTYYYYMMDD with
		/// an option to remove duplicates.
		/// </summary>
		/// <param name="removeDuplicateRecords">
		/// True to sort and remove duplicate records.
		/// </param>
		void SortPriceRecords(bool removeDuplicateRecords);

		/// <summary>
		/// Searches a path for a security name or symbol
		/// </summary>
		/// <param name="securityName">The security name or symbol to find</param>
		/// <param name="path">The directory to search</param>
		/// <param name="includeSubDirectories">True to also search sub directories</param>
		IList<Security> SearchForSecurity(string securityName, string path, bool includeSubDirectories);

		/// <summary>
		/// Must call this method at least once before the evaluation period expires
		/// </summary>
		/// <param name="user">The user name code</param>
		/// <param name="key">The user name key</param>
		/// <returns>True if successful, false if the user and key codes don't work</returns>
		bool SetRegistrationInfo(string user, string key);
	}
}
