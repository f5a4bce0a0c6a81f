/*
 * Tests three rules the jobs rest on: the CRC-32 routine, reading an entry from an encrypted
 * product config with its fallbacks, and building export file names for each naming choice. Two
 * tests set static fields on variables, so the last one resets nameType to 0.
 */
using System;
using System.IO;
using System.Text;
using DorlaNex;
using Xunit;

namespace BelvoToPST.Tests
{
	// The rules the jobs rest on, called in the program's own classes.
	public class RuleTests
	{
		[Fact]
		public void Crc32OfTheCheckString ()
		{
			// The nine ASCII digits give the well-known CRC-32 check value, so any change in the
			// checksum fails here.
			Assert.Equal (0xCBF43926u, Crc32.CountCrc (Encoding.ASCII.GetBytes ("123456789")));
		}

		[Fact]
		public void ProductTypeIsReadFromTheEncryptedConfigAndFallsBackToDemo ()
		{
			string dir = Directory.CreateTempSubdirectory ("belvoto-config").FullName;
			variables.configfilepath = dir;
			var controller = new ViewController (IntPtr.Zero);
			// A missing file yields "1", and so do a readable ProType:1 line and a file with no
			// readable line.
			Assert.Equal ("1", controller.ReadEntryFromConfigFile ("missing.cfg", "ProType:"));

			File.WriteAllText (Path.Combine (dir, "product.cfg"), Security.Encrypt ("Name:x", variables.encdeckey) + "\n" + Security.Encrypt ("ProType:1", variables.encdeckey) + "\n");
			Assert.Equal ("1", controller.ReadEntryFromConfigFile ("product.cfg", "ProType:"));

			File.WriteAllText (Path.Combine (dir, "broken.cfg"), "not a config line\n");
			// The alert is written to Console.Out, so the output is captured here and restored in
			// finally for later tests.
			var output = new StringWriter ();
			TextWriter console = Console.Out;
			Console.SetOut (output);
			try
			{
				Assert.Equal ("1", controller.ReadEntryFromConfigFile ("broken.cfg", "ProType:"));
			}
			finally
			{
				Console.SetOut (console);
			}
			Assert.Contains ("alert: Error in reading product config file.", output.ToString ());
		}

		[Fact]
		public void EachFileNameChoiceNamesTheMail ()
		{
			var date = new DateTime (2026, 3, 2, 14, 5, 9);
			string[] expected =
			{
				"Welcome-02-03-2026",
				"alice@example.com-Welcome-2026-03-02",
				"alice@example.com-Welcome-02-03-2026",
				"02-03-2026-alice@example.com-Welcome",
				"2026-03-02 02:05:09-alice@example.com-Welcome",
				"2026-03-02-0205",
				"alice@example.com-2026-03-02-0205",
				"03-02-2026-Welcome-alice@example.com",
				"2026-03-02-alice@example.com-Welcome",
				"",
			};
			for (int nameType = 0; nameType < expected.Length; nameType++)
			{
				variables.nameType = nameType;
				// Index 9 gives an empty name, and the date 14:05:09 shows its hour as 02 in
				// choices 4 to 6.
				Assert.Equal (expected[nameType], Export.get_email_file_name ("alice@example.com", "Welcome", date, 20, 8, 0));
			}
			variables.nameType = 0;
			// A 300-character subject is cut to 231 characters, and the 11-character "-02-03-2026"
			// follows, making 242 in all.
			Assert.Equal (new string ('s', 231) + "-02-03-2026", Export.get_email_file_name ("a@b", new string ('s', 300), date, 20, 8, 0));
			variables.nameType = 2;
			// With 240 as the fourth argument, choice 2 drops the subject and leaves its two
			// dashes.
			Assert.Equal ("alice@example.com--02-03-2026", Export.get_email_file_name ("alice@example.com", "Welcome", date, 240, 8, 0));
			variables.nameType = 0;
		}
	}
}
