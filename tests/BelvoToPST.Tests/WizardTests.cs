/*
 * Drives the running wizard through the App helper, which takes text commands such as "click Next"
 * or "type licenseKey ...", waits for alerts and returns the shown window as lines. The tests
 * cover the file list, the scanned folder tree, unchecking folders before an EML export, the
 * empty-selection alerts, the About dialog and a refused activation against a local HTTP listener.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace BelvoToPST.Tests
{
	// The wizard's pages, tables and dialogs, driven through the program.
	public class WizardTests
	{
		[Fact]
		public void AddedFilesAreListedAndRemoveSelectedRemovesTheChosenRow ()
		{
			using (var app = new App ())
			{
				Assert.Contains ("table fileFolders \"Path\"", app.Show ());
				string first = app.Pst ("first"), second = app.Pst ("second");
				app.AddFiles (first, second);
				List<string> shown = app.Show ();
				Assert.Contains ("  row 0: " + first, shown);
				Assert.Contains ("  row 1: " + second, shown);

				// With no row selected, Remove Selected only alerts; after row 0 is selected and
				// removed, the second file moves up to row 0.
				app.Send ("click Remove Selected");
				app.WaitFor ("alert: You have not selected any files or folders to remove");
				app.Send ("select fileFolders 0");
				app.Send ("click Remove Selected");
				shown = app.Show ();
				Assert.Contains (shown, line => line.StartsWith ("  row 0") && line.EndsWith (": " + second));
				Assert.DoesNotContain (shown, line => line.Contains (first));
			}
		}

		[Fact]
		public void ScannedTreeShowsEachFolderWithItsItemCount ()
		{
			using (var app = new App ())
			{
				string damaged = Path.Combine (app.Home, "damaged.pst");
				// A file holding plain text cannot be read as a PST, so the scan alerts for it by
				// path, yet the sample's folders still appear checked with their item counts.
				File.WriteAllText (damaged, "not a PST");
				app.AddFiles (damaged, app.Pst ("sample"));
				app.Send ("click Next");
				app.WaitFor ("alert: Unable to read PST/OST file | " + damaged);
				List<string> shown = app.ShowUntil ("button Next \"Next\"");
				foreach (string folder in new[] { "Inbox (2)", "Sent (1)", "Contacts (1)", "Calendar (1)" })
				{
					Assert.Contains (shown, line => line.Trim ().EndsWith ("[x] " + folder));
				}
			}
		}

		[Fact]
		public void UncheckedFolderIsLeftOutOfTheExport ()
		{
			using (var app = new App ())
			{
				app.AddFiles (app.Pst ("sample"));
				app.Send ("click Next");
				app.ShowUntil ("button Next \"Next\"");
				// Clicking a folder's label unticks its box, and the export then writes two .eml
				// files and makes no sample/Sent directory.
				app.Send ("click Sent (1)");
				Assert.Contains (app.Show (), line => line.Trim ().EndsWith ("[ ] Sent (1)"));
				app.Send ("click Next");
				string dest = app.Export ("EML");
				Assert.Equal (2, App.Files (dest, "*.eml").Length);
				Assert.False (Directory.Exists (Path.Combine (dest, "sample/Sent")));
			}
		}

		[Fact]
		public void NextWithEveryFolderUncheckedAlerts ()
		{
			using (var app = new App ())
			{
				string pst = app.Pst ("sample");
				app.AddFiles (pst);
				app.Send ("click Next");
				app.ShowUntil ("button Next \"Next\"");
				// Clicking the PST's own node unchecks every folder under it, so Next alerts and
				// the Folders outline stays shown.
				app.Send ("click " + pst);
				app.Send ("click Next");
				app.WaitFor ("alert: No PST/OST Found");
				Assert.Contains ("outline Tab2Table \"Folders\"", app.Show ());
			}
		}

		[Fact]
		public void NextWithNoFileAlerts ()
		{
			using (var app = new App ())
			{
				app.Send ("click Next");
				app.WaitFor ("alert: You have not selected any files or folders");
			}
		}

		[Fact]
		public void AboutOpensWithTheProductNameAndCloses ()
		{
			using (var app = new App ())
			{
				app.Send ("click About");
				// The About dialog shows the demo product name, and Close returns to the file list
				// page.
				Assert.Contains ("label productName \"BelvoTo PST Wizard - Demo Version\"", app.Show ());
				app.Send ("click Close");
				Assert.Contains ("table fileFolders \"Path\"", app.Show ());
			}
		}

		[Fact]
		public void ActivationRefusedByTheServiceLeavesTheDemo ()
		{
			using (var server = new HttpListener ())
			{
				// A listener on a fixed local port answers the first request with 403, and the
				// environment variable points the app's activation at it.
				server.Prefixes.Add ("http://127.0.0.1:18467/");
				server.Start ();
				Task.Run (() =>
				{
					var context = server.GetContext ();
					context.Response.StatusCode = 403;
					context.Response.Close ();
				});
				var environment = new Dictionary<string, string> { ["BELVOTO_ACTIVATION_URL"] = "http://127.0.0.1:18467/activate" };
				using (var app = new App (null, environment))
				{
					app.Send ("click Activate License");
					app.Send ("type licenseKey ABCD-1234");
					app.Send ("click Activate");
					app.WaitFor ("alert: Activation failed");
					app.Send ("click Cancel");
					// After the refusal and Cancel, the title still says Demo Version, the
					// Activate License button remains and no .BelvoTo directory appears in the
					// app's home.
					List<string> shown = app.Show ();
					Assert.Contains ("window: BelvoTo PST Wizard - Demo Version", shown);
					Assert.Contains (shown, line => line.StartsWith ("button ActLic \"Activate License\""));
					Assert.False (Directory.Exists (Path.Combine (app.Home, ".BelvoTo")));
				}
			}
		}
	}
}
