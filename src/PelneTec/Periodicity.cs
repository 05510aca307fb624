namespace PelneTec {
	/// <summary>
	/// Contains all possible MetaStock periodicity values.
	/// </summary>
	/// <seealso cref="PelneTec.MasterFiles.MasterRecInterface.Periodicity"/>
	public enum Periodicity {
		/// <summary>
		/// Daily
		/// </summary>
		Daily = 68,
		/// <summary>
		/// Weekly
		/// </summary>
		Weekly = 87,
		/// <summary>
		/// Monthly
		/// </summary>
		Monthly = 77,
		/// <summary>
		/// Intraday
		/// </summary>
		Intraday = 73
	}
}
