using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PelneTec
{
	/// <summary>
	/// A calendar date as MetaStock stores it. An empty date (0 in the files) has Date equal to
	/// DateTime.MinValue and MLDateInt and MetaStockDate equal to 0.
	/// </summary>
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public class MetaLibDate : MetaLibDateInterface
	{
		private int mlDateInt;

		/// <summary>
		/// Takes the date part only; DateTime.MinValue gives the empty date.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetaLibDate(DateTime date)
		{
			LicenseManager.Validate(typeof(MetaLibDate));
			mlDateInt = date == DateTime.MinValue ? 0 : date.Year * 10000 + date.Month * 100 + date.Day;
		}

		/// <summary>
		/// Takes a MetaStock date float, YYYMMDD: (year - 1900) * 10000 + month * 100 + day.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetaLibDate(float metaStockDate)
		{
			LicenseManager.Validate(typeof(MetaLibDate));
			int value = (int)metaStockDate;
			mlDateInt = value == 0 ? 0 : value + 19000000;
		}

		/// <summary>
		/// Takes a full date as an integer, YYYYMMDD.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MetaLibDate(int mlDateInt)
		{
			LicenseManager.Validate(typeof(MetaLibDate));
			this.mlDateInt = mlDateInt;
		}

		public float MetaStockDate	{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt == 0 ? 0f : mlDateInt - 19000000; } }
		public string MLDate		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt.ToString(); } }
		public int MLDateInt		{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt; } }
		public int Day				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt % 100; } }
		public int Month			{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt / 100 % 100; } }
		public int Year				{ [MethodImpl(MethodImplOptions.NoInlining)] get { return mlDateInt / 10000; } }

		public DateTime Date
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return mlDateInt == 0 ? DateTime.MinValue : new DateTime(Year, Month, Day); }
		}
	}
}
