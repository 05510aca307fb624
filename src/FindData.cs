using System.Runtime.InteropServices;
using FILETIME = System.Runtime.InteropServices.ComTypes.FILETIME;

// WIN32_FIND_DATA, as FileFunctions passes it to FindFirstFile/FindNextFile.
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class FindData
{
	public int fileAttributes;
	public FILETIME creationTime;
	public FILETIME lastAccessTime;
	public FILETIME lastWriteTime;
	public int fileSizeHigh;
	public int fileSizeLow;
	public int reserved0;
	public int reserved1;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
	public string fileName;
	[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
	public string alternateFileName;
}
