/*
 * Hashes every file under the folder given on the command line with MD5 and writes each relative
 * path and its lowercase hex hash as quoted "path":"hash" entries inside braces to files.md5 in
 * that folder, printing the elapsed hashing time.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CheckFiles
{
	class Program
	{
		static void Main(string[] args)
		{
			if (args.Length == 0)
			{
				Console.Error.WriteLine("Usage: CheckFiles <folder>");
				Environment.ExitCode = 1;
				return;
			}
			// Removes every double quote from the argument, so a path passed with surrounding
			// quotes still resolves.
			var directory = args[0].Replace("\"", "");
			HashFiles(directory);
		}

		private static void HashFiles(string directory)
		{
			var filenames = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);

			var text = "{ \n";

			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			watch.Start();

			foreach (var filename in filenames)
			{
				var name = Path.GetRelativePath(directory, filename);
				// Only the top-level files.md5 matches; one in a subfolder has a folder prefix and
				// is hashed.
				if (name == "files.md5")
				{
					continue;
				}
				var hash = MD5(filename);
				text = $"{text}\t{GetLine(name, hash)}\n";
			}

			watch.Stop();
			Console.WriteLine(watch.Elapsed);

			text += "} ";

			File.WriteAllText(Path.Combine(directory, "files.md5"), text);
		}

		private static string GetLine(string filename, string md5)
		{
			// Backslashes are escaped before quotes so the quote escapes aren't doubled: a\b"c
			// becomes a\\b\"c.
			filename = filename.Replace("\\", "\\\\").Replace("\"", "\\\"");
			var line = "\"" + filename + "\":\"" + md5 + $"\",";
			return line;
		}

		private static string MD5(string s)
		{
			string result;
			using (var md5 = System.Security.Cryptography.MD5.Create())
			{
				using (var stream = File.OpenRead(s))
				{
					var hash = md5.ComputeHash(stream);
					// BitConverter gives "AB-CD-…"; dropping dashes and lowercasing yields 32 hex
					// characters.
					result = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
			}
			return result;

		}
	}
}
