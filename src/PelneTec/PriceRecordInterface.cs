namespace PelneTec {
	/// <summary>
	/// Allows a client to read and write use price fields.  MetaLibCL provides the
	/// Default implementation: PriceRecord, which is a structure.
	/// </summary>
	public interface PriceRecordInterface {
		/// <summary>
		/// The date of the price record
		/// </summary>
		MetaLibDate Date { get; set; }
		/// <summary>
		/// Only used for intraday securities
		/// </summary>
		int Time { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float Open { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float High { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float Low { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float Close { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float Volume { get; set; }
		/// <summary>
		/// Price Fields
		/// </summary>
		float OpenInterest { get; set; }

		/// <summary>
		/// Splits the price record and sets values
		/// </summary>
		/// <param name="ratio">
		/// Ratio to multiply price fields by.
		/// </param>
		/// <param name="ratio2">
		/// A number to divide by.
		/// </param>
		/// <param name="splitVolume">
		/// If true, will include volume in the split calculation<br />
		/// If false, volume will not be split
		/// </param>
		/// <param name="splitOpenInterest">
		/// If true, will include OpenInt in the split calculation<br />
		/// If false, OpenInt will not be split.
		/// </param>
		void Split(float ratio, float ratio2, bool splitVolume, bool splitOpenInterest);
	}
}
