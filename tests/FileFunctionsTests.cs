using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace MetaLib.Tests
{
	public class FileFunctionsTests
	{
		[Fact]
		public void PathPartsOfABackslashPath_AndDeleteFromFileInTheMiddleAndAtTheEnd()
		{
			const string path = @"C:\data\ms\F12.DAT";
			Assert.Equal(@"C:\data\ms", FileFunctions.ParsePath(path));
			Assert.Equal("dat", FileFunctions.ParseFileExt(path));
			Assert.Equal(@"C:\data\ms\F12", FileFunctions.TrimFileExtension(path));
			Assert.Equal("F12.DAT", FileFunctions.ParseFileName(path, false));
			Assert.Equal("F12", FileFunctions.ParseFileName(path, true));

			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(file, new byte[] { 0, 1, 2, 3, 4, 5, 6, 7 });
				Assert.True(FileFunctions.DeleteFromFile(file, 2, 3));
				Assert.Equal(new byte[] { 0, 1, 5, 6, 7 }, File.ReadAllBytes(file));
				Assert.True(FileFunctions.DeleteFromFile(file, 3, 2));
				Assert.Equal(new byte[] { 0, 1, 5 }, File.ReadAllBytes(file));
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void GetSubFolders_ReturnsNestedFolders_EachBeforeItsSubfolders()
		{
			string root = Path.Combine(Path.GetTempPath(), "metalib-" + Guid.NewGuid().ToString("N"));
			try
			{
				Directory.CreateDirectory(Path.Combine(root, "a", "b", "c"));
				Directory.CreateDirectory(Path.Combine(root, "d", ".hidden", "e"));
				File.WriteAllText(Path.Combine(root, "a", "file.txt"), "x");

				// The Windows code joins with '\'; the Kernel32 stand-in accepts that.
				var found = FileFunctions.GetSubFolders(root, new ArrayList()).Cast<string>().ToList();

				string[] expected = { "a", @"a\b", @"a\b\c", "d", @"d\.hidden", @"d\.hidden\e" };
				Assert.Equal(expected.Select(s => root + @"\" + s).OrderBy(s => s), found.OrderBy(s => s));
				Assert.True(found.IndexOf(root + @"\a") < found.IndexOf(root + @"\a\b"));
				Assert.True(found.IndexOf(root + @"\a\b") < found.IndexOf(root + @"\a\b\c"));

				// A trailing backslash on the root is dropped, not doubled.
				Assert.Equal(found, FileFunctions.GetSubFolders(root + @"\", new ArrayList()).Cast<string>().ToList());
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}
