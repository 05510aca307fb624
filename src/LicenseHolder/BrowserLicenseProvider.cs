using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Licensing2;

namespace LicenseHolder
{
	/// <summary>
	/// Grants a licence to every guarded type for an evaluation period of 30 days
	/// (Licensing.TrialLimit.Trial_Days) from the first check on this machine. The date of that
	/// check is kept in a settings document in the user's local application-data folder.
	/// </summary>
	public class BrowserLicenseProvider : LicenseProvider
	{
		private const int TrialDays = 30;
		private const string Section = "Evaluation";
		private const string FirstCheckField = "FirstCheck";
		private static DateTime readStamp;
		private static DateTime firstCheck;

		/// <summary>
		/// The file that keeps the first check's date; its place is fixed.
		/// </summary>
		internal static string TrialFile
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MetaLib"), "evaluation.ini"); }
		}

		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			DateTime first = ReadFirstCheck();
			TimeSpan elapsed = DateTime.UtcNow - first;
			if (elapsed >= TimeSpan.Zero && elapsed < TimeSpan.FromDays(TrialDays))
				return new EvaluationLicense(type.FullName);
			if (allowExceptions)
				throw new LicenseException(type, instance, "The evaluation period of " + TrialDays + " days is over.");
			return null;
		}

		/// <summary>
		/// Writes now as the first check when there is no file yet. A file that cannot be read
		/// gives DateTime.MinValue, so the period counts as over.
		/// </summary>
		private static DateTime ReadFirstCheck()
		{
			lock (typeof(BrowserLicenseProvider))
			{
				if (!File.Exists(TrialFile))
				{
					CsvDocument.EncryptionContext document = new CsvDocument.EncryptionContext();
					CsvDocument.FieldEntry entry = new CsvDocument.FieldEntry(Section);
					entry.AddField(FirstCheckField, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture), "The evaluation period starts here.");
					document.GetEntries().Add(entry);
					Directory.CreateDirectory(Path.GetDirectoryName(TrialFile));
					using (StreamWriter writer = new StreamWriter(TrialFile))
						document.WriteTo(writer);
				}
				// Every guarded constructor checks, so the file is parsed again only once it changes.
				DateTime stamp = File.GetLastWriteTimeUtc(TrialFile);
				if (stamp == readStamp)
					return firstCheck;
				readStamp = stamp;
				try
				{
					using (FileStream stream = File.OpenRead(TrialFile))
					{
						CsvDocument.FieldEntry entry = new CsvDocument.EncryptionContext(stream).GetSections().Find(Section);
						firstCheck = DateTime.ParseExact(entry.GetText(FirstCheckField), "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToUniversalTime();
					}
				}
				catch (Exception)
				{
					firstCheck = DateTime.MinValue;
				}
				return firstCheck;
			}
		}

		private sealed class EvaluationLicense : License
		{
			private readonly string key;

			public EvaluationLicense(string key)
			{
				this.key = key;
			}

			public override string LicenseKey
			{
				get { return key; }
			}

			public override void Dispose()
			{
			}
		}
	}
}
