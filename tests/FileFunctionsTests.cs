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
		public void GetSubFolders_ReturnsNestedFolders_EachBeforeItsSubfolders()
		{
			string root = Path.Combine(Path.GetTempPath(), "metalib-" + Guid.NewGuid().ToString("N"));
			try
			{
				Directory.CreateDirectory(Path.Combine(root, "a", "b", "c"));
				Directory.CreateDirectory(Path.Combine(root, "d"));
				File.WriteAllText(Path.Combine(root, "a", "file.txt"), "x");

				// The Windows code joins with '\'; the Kernel32 stand-in accepts that.
				var found = FileFunctions.GetSubFolders(root, new ArrayList()).Cast<string>().ToList();

				string[] expected = { "a", @"a\b", @"a\b\c", "d" };
				Assert.Equal(expected.Select(s => root + @"\" + s).OrderBy(s => s), found.OrderBy(s => s));
				Assert.True(found.IndexOf(root + @"\a") < found.IndexOf(root + @"\a\b"));
				Assert.True(found.IndexOf(root + @"\a\b") < found.IndexOf(root + @"\a\b\c"));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}
