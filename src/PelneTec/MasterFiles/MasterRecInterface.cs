namespace PelneTec.MasterFiles {
	/// <summary>
	/// Allows you to work with MasterRec structures.
	/// </summary>
	/// <seealso cref="PelneTec.MasterFiles.MasterRec"/>
	public interface MasterRecInterface {
		/// <summary>
		/// The file name that contains the price records and the intraday extension.
		/// Example: "MSFT.MWD"
		/// </summary>
		string FileName { get; set; }

		/// <summary>
		/// Returns the "SmartFileName"<br/>
		/// a MetaStock field used to sort security files by intraday
		/// association, symbol and interval.<br/>
		/// Swaps the symbol and intraday extension.
		/// </summary>
		string MSSmartFileName { get; }

		/// <summary>
		/// Returns true if the security is intraday, weekly, or monthly "X" files.
		/// Returns false if the security is daily ("emastr").
		/// </summary>
		bool IsXMasterRec { get; }

		/// <summary>
		/// Returns the number of fields in this security master record.
		/// Minimum number of fields needed for a price record is seven(7) and that is what is returned.
		/// Other supporting data files may have more than seven(7).
		/// </summary>
		short NumberFields { get; set; }

		/// <summary>
		/// Returns PriceRecordFile containing "MSFT" if this security file is named MSFT.emaster or MSFT.eweek.
		/// </summary>
		PriceRecordFile PriceRecFile { get; set; }

		/// <summary>
		/// Returns the security symbol in SQL-Safe form
		/// </summary>
		/// <remarks>Not used by MetaLib</remarks>
		string SymbolSQLSafe { get; }
		/// <summary>
		/// Returns the security symbol MSFT
		/// </summary>
		string Symbol { get; set; }
		/// <summary>
		/// Returns the security name "Microsoft Corporation"
		/// </summary>
		string Name { get; set; }
		/// <summary>
		/// Returns the char value of 'D','W', 'M', or 'I'
		/// </summary>
		Periodicity Periodicity { get; set; }
		/// <summary>
		/// Returns the intraday minutes value
		/// </summary>
		int Interval { get; set; }
		/// <summary>
		/// Returns the start date
		/// </summary>
		MetaLibDate StartDate { get; set; }
		/// <summary>
		/// Returns the last date
		/// </summary>
		MetaLibDate LastDate { get; set; }
		/// <summary>
		/// Returns the intraday start time
		/// </summary>
		long StartTime { get; set; }
		/// <summary>
		/// Returns the intraday end time
		/// </summary>
		long EndTime { get; set; }
	}
}
