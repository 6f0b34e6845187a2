/*
 * Runs the CheckFiles entry point on a temporary directory tree and compares the manifest file it
 * writes with an exact expected text.
 */
using System.IO;
using System.Reflection;
using Xunit;

namespace CheckFiles.Tests
{
	public class ProgramTests
	{
		[Fact]
		public void ListsEachFileUnderItsRelativeNameButNotTheManifest()
		{
			var directory = Directory.CreateTempSubdirectory().FullName;
			// The folder name holds a quote and a backslash, which the expected text must show
			// escaped as \" and \\.
			Directory.CreateDirectory(Path.Combine(directory, "sub", "a\"b\\c"));
			File.WriteAllText(Path.Combine(directory, "a.txt"), "abc");
			File.WriteAllText(Path.Combine(directory, "sub", "empty"), "");
			File.WriteAllText(Path.Combine(directory, "sub", "a\"b\\c", "d"), "");
			var main = Assembly.Load("CheckFiles").EntryPoint;

			// The path goes in quoted and with a trailing separator, and then bare on the next
			// run.
			main.Invoke(null, new object[] { new[] { "\"" + directory + Path.DirectorySeparatorChar + "\"" } });
			main.Invoke(null, new object[] { new[] { directory } });

			// This text has no files.md5 entry, though the second run scans after the first has
			// written the manifest.
			var expected = "{ \n\t\"a.txt\":\"900150983cd24fb0d6963f7d28e17f72\",\n\t\"" + Path.Combine("sub", "empty") + "\":\"d41d8cd98f00b204e9800998ecf8427e\",\n\t\"sub/a\\\"b\\\\c/d\":\"d41d8cd98f00b204e9800998ecf8427e\",\n} ";
			Assert.Equal(expected, File.ReadAllText(Path.Combine(directory, "files.md5")));
			Directory.Delete(directory, true);
		}
	}
}
