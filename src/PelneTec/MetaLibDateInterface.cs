using System;
namespace PelneTec {
	/// <summary>
	/// Allows a client to use all "date" features in MetaLibCL.
	/// </summary>
	public interface MetaLibDateInterface {
		/// <summary>
		/// Returns the Date as a MetaStock (Float) Date.
		/// </summary>
		float MetaStockDate { get; }
		/// <summary>
		/// Returns the Date as MetaStock Date and MetaLib Date.  It looks almost
		/// the same as the integer version.
		/// </summary>
		string MLDate { get; }
		/// <summary>
		/// Returns the date as Date and MetaLib Dates,
		/// but as an integer.
		/// </summary>
		int MLDateInt { get; }
		/// <summary>
		/// Returns a .NET Framework DateTime structure which will be
		/// used to make DateTime comparisons.
		/// </summary>
		DateTime Date { get; }
		/// <summary>
		/// Returns the day portion
		/// </summary>
		int Day { get; }
		/// <summary>
		/// Returns the month portion
		/// </summary>
		int Month { get; }
		/// <summary>
		/// Returns the year portion
		/// </summary>
		int Year { get; }
	}
}
