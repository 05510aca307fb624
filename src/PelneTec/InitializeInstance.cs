namespace PelneTec
{
	// The other half of the partial classes whose constructors call InitializeInstance(this).
	public partial class DirectoryInfo
	{
		partial void InitializeInstance(DirectoryInfo instance);
	}

	public partial class Error
	{
		partial void InitializeInstance(Error instance);
	}

	public partial class Security
	{
		partial void InitializeInstance(Security instance);
	}
}
