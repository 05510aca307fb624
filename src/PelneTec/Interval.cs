namespace PelneTec {
	/// <summary>
	/// Contains all possible Intervals
	/// </summary>
	public enum Interval {
		/// <summary>
		/// Not applicable
		/// </summary>
		None = 0,
		/// <summary>
		/// Every tick
		/// </summary>
		Tick = 0,
		/// <summary>
		/// 1 minute
		/// </summary>
		Minute1 = 1,
		/// <summary>
		/// 2 minutes
		/// </summary>
		Minute2 = 2,
		/// <summary>
		/// 3 minutes
		/// </summary>
		Minute3 = 3,
		/// <summary>
		/// 5 minutes
		/// </summary>
		Minute5 = 5,
		/// <summary>
		/// 6 minutes
		/// </summary>
		Minute6 = 6,
		/// <summary>
		/// 10 minutes
		/// </summary>
		Minute10 = 10,
		/// <summary>
		/// 15 minutes
		/// </summary>
		Minute15 = 15,
		/// <summary>
		/// 20 minutes
		/// </summary>
		Minute20 = 20,
		/// <summary>
		/// 30 minutes
		/// </summary>
		Minute30 = 30,
		/// <summary>
		/// 60 minutes
		/// </summary>
		Minute60 = 60,
		/// <summary>
		/// 120 minutes
		/// </summary>
		Minute120 = 120,
		/// <summary>
		/// 240 minutes
		/// </summary>
		Minute240 = 240,
		/// <summary>
		/// 480 minutes
		/// </summary>
		Minute480 = 480
	}
}
