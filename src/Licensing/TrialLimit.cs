namespace Licensing {
	/// <summary>
	/// Members take implicit values: Trial_Days is 0 and Runtime_Minutes is 1. Reordering them
	/// changes any stored numbers.
	/// </summary>
	internal enum TrialLimit {
		/// <summary>
		/// The trial is limited by a number of days.
		/// </summary>
		Trial_Days,
		/// <summary>
		/// The trial is limited by minutes of runtime.
		/// </summary>
		Runtime_Minutes
	}
}
