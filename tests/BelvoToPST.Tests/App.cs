using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace BelvoToPST.Tests
{
	// Starts the built program as a user would, in a fresh HOME, and talks to it through its console gestures.
	public sealed class App : IDisposable
	{
		public static readonly string Root = FindRoot ();
		public readonly string Home = Directory.CreateTempSubdirectory ("belvoto").FullName;
		public string Desktop => Path.Combine (Home, "Desktop");
		public string Out => Path.Combine (Home, "out");
		readonly List<string> output = new List<string> ();
		int mark;
		Process process;

		/// <summary>
		/// prepareHome runs on the fresh HOME before the program starts. Environment entries are
		/// set after HOME and BROWSER, so they can override either.
		/// </summary>
		public App (Action<string> prepareHome = null, Dictionary<string, string> environment = null)
		{
			Directory.CreateDirectory (Desktop);
			Directory.CreateDirectory (Out);
			prepareHome?.Invoke (Home);
			// From the test binaries' folder, e.g. .../bin/Debug/net10.0/, this gives "Debug", so
			// the program is run from the same build configuration as the tests.
			string config = Path.GetFileName (Path.GetDirectoryName (AppContext.BaseDirectory.TrimEnd ('/')));
			string dll = Path.Combine (Root, "src/BelvoToPST_Wizard_for_Mac/BelvoToPST_Wizard_for_Mac/bin", config, "net10.0/BelvoToPST_Wizard_for_Mac.dll");
			var info = new ProcessStartInfo ("dotnet", "\"" + dll + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			// HOME points at the temp folder, so the Desktop log and any Thunderbird profile
			// belong to this test alone.
			info.Environment["HOME"] = Home;
			// BROWSER names the true command, so anything opened through it does nothing.
			info.Environment["BROWSER"] = "true";
			foreach (var pair in environment ?? new Dictionary<string, string> ())
			{
				info.Environment[pair.Key] = pair.Value;
			}
			process = Process.Start (info);
			// Only stdout lines wake WaitFor. Stderr lines are kept with a prefix and are seen at
			// its next half-second poll.
			process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) { output.Add (e.Data); Monitor.PulseAll (output); } };
			process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) { output.Add ("stderr: " + e.Data); } };
			process.BeginOutputReadLine ();
			process.BeginErrorReadLine ();
		}

		/// <summary>
		/// Walks up from the test binaries to the first folder holding stubs, and takes that folder
		/// as the repository root.
		/// </summary>
		static string FindRoot ()
		{
			string dir = AppContext.BaseDirectory;
			while (!Directory.Exists (Path.Combine (dir, "stubs")))
			{
				dir = Path.GetDirectoryName (dir.TrimEnd ('/'));
			}
			return dir;
		}

		// Zips a folder of tests/data (or any folder) into a PST stand-in container in HOME.
		public string Pst (string name, string sample = null)
		{
			string path = Path.Combine (Home, name + ".pst");
			ZipFile.CreateFromDirectory (sample ?? Path.Combine (Root, "tests/data/sample"), path);
			return path;
		}

		public void Send (string line)
		{
			process.StandardInput.WriteLine (line);
			process.StandardInput.Flush ();
		}

		// Waits for a line holding text that the program printed since the last wait, and returns it.
		public string WaitFor (string text, int seconds = 180, bool whole = false)
		{
			DateTime end = DateTime.Now.AddSeconds (seconds);
			lock (output)
			{
				while (true)
				{
					for (; mark < output.Count; mark++)
					{
						if (whole ? output[mark] == text : output[mark].Contains (text))
						{
							// mark moves past the match, so the next wait sees only later lines.
							// Unmatched lines scanned before it are passed over too.
							return output[mark++];
						}
					}
					// This is checked after the scan, so lines printed just before the program
					// exits are still found.
					if (DateTime.Now > end || process.HasExited)
					{
						throw new Xunit.Sdk.XunitException ("No \"" + text + "\" in:\n" + string.Join ("\n", output));
					}
					Monitor.Wait (output, 500);
				}
			}
		}

		public List<string> Show ()
		{
			int start;
			lock (output)
			{
				// Lines before this count are left out of the result.
				start = output.Count;
			}
			Send ("show");
			WaitFor ("end", 180, true);
			lock (output)
			{
				// Covers the lines from the send up to and including the "end" line that WaitFor
				// has just passed.
				return output.Skip (start).Take (mark - start).ToList ();
			}
		}

		// Shows the window again and again until a line of it is line, as a user looks until it is there.
		public List<string> ShowUntil (string line, int seconds = 180)
		{
			DateTime end = DateTime.Now.AddSeconds (seconds);
			while (true)
			{
				List<string> shown = Show ();
				if (shown.Any (l => l.Trim () == line) || DateTime.Now > end)
				{
					// On timeout this fails, reporting the last window shown.
					Assert.Contains (shown, l => l.Trim () == line);
					return shown;
				}
				Send ("wait 0.3");
			}
		}

		public void AddFiles (params string[] paths)
		{
			Send ("click Add Files");
			// The paths are sent only once the open panel is up, and several are joined with ';'.
			WaitFor ("open panel:");
			Send (string.Join (";", paths));
		}

		// Adds the PSTs, scans them and moves on to the options tab.
		public void ToOptions (params string[] psts)
		{
			AddFiles (psts);
			Send ("click Next");
			ShowUntil ("button Next \"Next\"");
			// The first Next leads to a window whose button is still Next. The second leads to
			// Export.
			Send ("click Next");
			ShowUntil ("button Next \"Export\"");
		}

		// Chooses an export type and a destination, exports and waits for the end; returns the BelvoTo_<date> folder.
		public string Export (string type, params string[] options)
		{
			Send ("choose exportType " + type);
			Send ("type destPath " + Out);
			foreach (string option in options)
			{
				Send (option);
			}
			Send ("click Export");
			WaitFor ("alert: Conversion Completed");
			Show ();
			// The shortest directory name under Out is taken as the export folder.
			return Directory.GetDirectories (Out).OrderBy (d => d.Length).First ();
		}

		public string Convert (string type, params string[] options)
		{
			ToOptions (Pst ("sample"));
			return Export (type, options);
		}

		public static string[] Files (string dir, string pattern)
		{
			return Directory.GetFiles (dir, pattern, SearchOption.AllDirectories).OrderBy (f => f).ToArray ();
		}

		public void Dispose ()
		{
			try
			{
				Send ("quit");
				// Kills the whole process tree if quit takes over ten seconds. Failures are
				// swallowed so that HOME is still deleted.
				if (!process.WaitForExit (10000))
				{
					process.Kill (true);
				}
			}
			catch
			{
			}
			try
			{
				Directory.Delete (Home, true);
			}
			catch
			{
			}
		}
	}
}
