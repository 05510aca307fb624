using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using System.ComponentModel;

[LicenseProvider(typeof(LicenseHolder.BrowserLicenseProvider))]
public class FileFunctions {
	[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
	public static extern IntPtr FindFirstFile(string fileName,[In, Out] FindData findFileData);

	[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
	public static extern bool FindNextFile(IntPtr handle,[In, Out] FindData findFileData);

	[DllImport("Kernel32.dll", CharSet=CharSet.Auto)]
	public static extern bool FindClose(IntPtr handle);

	// ====================================================================================================
	//	Gets all sub folders of a folder
	//
	//	Example: 
	//			FileFunctions.GetSubFolders("c:/", aSubFolders);
	//			foreach (string strFolder in aSubFolders)
	//				System.Diagnostics.Debug.WriteLine(strFolder);
	// ====================================================================================================
	public static ArrayList GetSubFolders(string strRootDir, ArrayList aSubFolders)
	{
		// Remove a redundant trailing char
		if (strRootDir.Substring(strRootDir.Length - 1, 1) == "\\")
			strRootDir = strRootDir.Substring(0, strRootDir.Length - 1);

		FindData fd = new FindData();
		IntPtr handle = FindFirstFile(strRootDir + "\\*.*", fd);
		bool res = (handle.ToInt32() != -1); // INVALID_HANDLE_VALUE: if res is false, it fails
		while (res)
		{
			// Every entry with the Directory flag is collected, whatever other flags (hidden,
			// read-only, archive) it carries.
			if ( ((fd.fileAttributes & (int)FileAttributes.Directory) != 0) && (fd.fileName != ".") && (fd.fileName != "..") )
			{
				aSubFolders.Add(strRootDir + "\\" + fd.fileName) ;

				// The same list is filled by every level, so each folder appears before its own
				// subfolders.
				GetSubFolders(strRootDir + "\\" + fd.fileName, aSubFolders); 
			}

			res=FindNextFile(handle, fd);
		}

		if (handle.ToInt32() != -1)
			FindClose(handle);

		return aSubFolders;
	}

	// ====================================================================================================
	// Parse a file name: get path from a file name
	// ====================================================================================================
	public static string ParsePath(string strFileName)
	{
		// Takes the text before the last backslash, so "C:\Pics\a.gif" gives "C:\Pics". With no
		// backslash past index 1 it gives "".
		for (int i=strFileName.Length - 1; i > 1; i--)
		{
			if (strFileName[i] == '\\')
				return strFileName.Substring(0, i);
		}

		return "";
	}

	// ====================================================================================================
	// Parse a file name: get file extension from a file name
	// ====================================================================================================
	public static string ParseFileExt(string strFileName)
	{
		// "a.GIF" gives "gif". A name with no dot past index 1 gives "".
		for (int i=strFileName.Length - 1; i > 1; i--)
		{
			if (strFileName[i] == '.')
			{
				string res;
				res = strFileName.Substring(i + 1);
				res = res.ToLower();
				return res;
			}
		}

		return "";
	}

	// ====================================================================================================
	// Remove file extension: from a file name
	// ====================================================================================================
	public static string TrimFileExtension(string strFileName)
	{
		// "MyPic.gif" becomes "MyPic." here, and the trailing dot is dropped below.
		strFileName = strFileName.Substring(0, strFileName.Length - ParseFileExt(strFileName).Length);

		if (strFileName.Substring(strFileName.Length - 1, 1) == ".")
			strFileName = strFileName.Substring(0, strFileName.Length - 1);

		return strFileName;
	}

	// ====================================================================================================
	// Parse a file name: get file name from a path
	//
	// Param:
	//	strFileName: An input string. Full path name which you want to cut the path out.
	//	bTrimFileExt: Is trimming the file extension.
	//
	// For example:
	//	Input:	strFileName = "C:\My Documents\Pictures\MyPic.gif", bTrimFileExt = false
	//	Output: MyPic.gif
	//	
	//	Input:	strFileName = "C:\My Documents\Pictures\MyPic.gif", bTrimFileExt = true
	//	Output: MyPic
	// ====================================================================================================
	public static string ParseFileName(string strFileName, bool bTrimFileExt)
	{
		string res;

		int pos;
		// IndexOf searches forward from i, so the first hit while i counts down is the last
		// backslash. A backslash only at index 0 or 1 is never found, and the whole string is
		// returned.
		for (int i=strFileName.Length; i > 1; i--)
		{
			pos = strFileName.IndexOf(@"\", i);

			if (pos != -1)
			{
				res = strFileName.Substring(pos + 1);

				if (bTrimFileExt)
				{
					res = res.Substring(0, res.Length - ParseFileExt(res).Length);

					if (res.Substring(res.Length - 1, 1) == ".")
						res = res.Substring(0, res.Length - 1);
				}

				return res;
			}
		}

		return strFileName;
	}

	// ====================================================================================================
	// Remove a part of content from a file
	//
	// Param:
	//			fileName: A string which specifies filename of a file to remove content from
	//			position: The position in the file at which to begin deleting
	//			bytesToDelete: The number of bytes to delete, starting at position
	//
	// Note: It will use streaming, so you may consider try...catch...
	// ====================================================================================================
	public static bool DeleteFromFile(string fileName, int position, int bytesToDelete)
	{
		// Open a new FileStream for the specified file
		FileStream fs;
		fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite);

		bool hasContentAfter;
		hasContentAfter = false;

		byte[] temp;
		byte[] tempAfter;

		// The stream is closed in finally, so a failed read leaves the file unlocked.
		try
		{
			temp = new byte[position];
			// Both kept parts are held in memory. Position plus bytesToDelete must not exceed the file
			// length, or this size goes negative and throws.
			tempAfter = new byte[fs.Length - position - bytesToDelete];

			// Before specified position
			// Copy content from 0 -> specified position
			fs.Read(temp, 0, position);

			// When the range reaches the end of the file there is nothing after it to keep.
			if (position + bytesToDelete != fs.Length)
			{
				// After specified position
				fs.Seek(bytesToDelete, SeekOrigin.Current);
				fs.Read(tempAfter, 0, (int)fs.Length - position - bytesToDelete);

				hasContentAfter = true;
			}
		}
		finally
		{
			fs.Close();
		}

		// Re-write everything!
		fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
		try
		{
			fs.Write(temp, 0, temp.Length);

			if (hasContentAfter)
				fs.Write(tempAfter, 0, tempAfter.Length);
		}
		finally
		{
			fs.Close();
		}

		// Failures surface as exceptions; this never returns false.
		return true;
	}
}
