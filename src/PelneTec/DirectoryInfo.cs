/*
 * Holds a directory name together with the FileAccess and FileShare settings to use with it, as
 * plain read-write properties. Both constructors first check for a license and call
 * InitializeInstance, and only the parameterised one then stores caller values. Nothing is
 * validated when the values are assigned.
 */
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;

namespace PelneTec
{
	[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
	public partial class DirectoryInfo
	{

		private string			directoryName;
		private FileAccess		fileAccess;
		private FileShare		fileShare;

		public FileShare FileShare		{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return fileShare; } [MethodImplAttribute(MethodImplOptions.NoInlining)] set { fileShare = value; } }
		public FileAccess FileAccess		{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return fileAccess; } [MethodImplAttribute(MethodImplOptions.NoInlining)] set { fileAccess = value; } }
		public string DirectoryName							{ [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return directoryName; } [MethodImplAttribute(MethodImplOptions.NoInlining)] set { directoryName = value; } }

		/// <summary>
		/// Nothing in this constructor assigns the three fields, so they must be set through the
		/// properties after construction.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]public DirectoryInfo()
		{
			// LicenseManager.Validate throws a LicenseException when the provider named in the
			// class attribute grants no license, so construction stops before any state is set.
			LicenseManager.Validate(typeof(DirectoryInfo));
			InitializeInstance(this);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]public DirectoryInfo(string directoryName, FileAccess fileAccess, FileShare fileShare)
		{
			LicenseManager.Validate(typeof(DirectoryInfo));
			InitializeInstance(this);

			// Constructor.
			this.directoryName = directoryName;
			// These assignments follow InitializeInstance, so the arguments are the values the
			// instance holds when construction returns.
			this.fileAccess = fileAccess;
			this.fileShare = fileShare;
		}
    }
}
