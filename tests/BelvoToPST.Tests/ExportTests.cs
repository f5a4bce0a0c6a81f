/*
 * Runs each export type end to end: every test starts App in a fresh HOME, walks the console
 * gestures to convert a zipped sample folder, and opens what was written with a reader for that
 * format. The checks cover message counts, subjects, senders, attachments and the saving log.
 * App.Convert uses the default sample and returns the export folder under Out. Tests that need
 * other input build their own container with App.Pst and call ToOptions and Export themselves. The
 * PDF tests also need pdftotext and pdfdetach on PATH.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Aspose.Email.Storage.Pst;
using MimeKit;
using Xunit;

namespace BelvoToPST.Tests
{
	// Each export type, run through the program on the sample PST, its output read back with its usual reader.
	public class ExportTests
	{
		/// <summary>
		/// Name of the folder that the sample's mail folders are written under inside the export
		/// folder: the container's name without ".pst". For example, "Inbox/Attachments" sits at
		/// dest/sample/Inbox/Attachments.
		/// </summary>
		const string Folders = "sample";

		/// <summary>
		/// Reads all of standard output before waiting, so a tool that writes a lot never blocks on
		/// a full pipe. Standard error is not redirected. Process.Start throws if the program is
		/// not on PATH.
		/// </summary>
		static string Run (string program, string arguments)
		{
			var process = Process.Start (new ProcessStartInfo (program, arguments) { RedirectStandardOutput = true });
			string output = process.StandardOutput.ReadToEnd ();
			process.WaitForExit ();
			return output;
		}

		[Fact]
		public void Pst ()
		{
			using (var app = new App ())
			{
				string dest = app.Convert ("PST");
				// In the single combined PST, each source container is a top folder named after
				// its file, extension included.
				var pst = PersonalStorage.FromFile (Path.Combine (dest, "BelvoToConvertedPST.pst"));
				FolderInfo top = pst.RootFolder.GetSubFolder ("sample.pst");
				// Inbox holds two items and Sent one, as SeparatePst checks. That makes the three
				// files the per-message exports expect.
				Assert.Equal (2, top.GetSubFolder ("Inbox").ContentCount);
				// The first Contacts item is cast to MapiContact, so the cast throws if it is any
				// other kind of item.
				Assert.Equal ("John Doe", ((Aspose.Email.Mapi.MapiContact)pst.ExtractMessage (top.GetSubFolder ("Contacts").GetContents ()[0]).ToMapiMessageItem ()).NameInfo.DisplayName);
				// The saving log is written on the Desktop of the fresh HOME, so each test reads
				// only its own run.
				Assert.Contains ("Conversion completed successfully", File.ReadAllText (Path.Combine (app.Desktop, "BelvoTo/PSTWizard/SavingLog.txt")));
			}
		}

		[Fact]
		public void SeparatePst ()
		{
			using (var app = new App ())
			{
				// Sent after the destination and before Export. Each source gets its own PST named
				// after it, and its top folder loses the ".pst" that the combined PST keeps.
				string dest = app.Convert ("PST", "click sepPst");
				var pst = PersonalStorage.FromFile (Path.Combine (dest, "sample.pst"));
				Assert.Equal (1, pst.RootFolder.GetSubFolder ("sample").GetSubFolder ("Sent").ContentCount);
			}
		}

		[Fact]
		public void EmlAndTheEndOfTheExport ()
		{
			using (var app = new App ())
			{
				string dest = app.Convert ("EML");
				string[] files = App.Files (dest, "*.eml");
				// Three files: the two Inbox mails plus the one in Sent.
				Assert.Equal (3, files.Length);
				// File names carry the subject. Single fails when no file matches or more than one
				// does.
				MimeMessage report = MimeMessage.Load (files.Single (f => f.Contains ("Quarterly report")));
				Assert.Equal ("figures.txt", report.Attachments.Single ().ContentDisposition.FileName);
				// Show after the end of the export reads the finished tab: Back, View Report and
				// the per-container summary row.
				List<string> shown = app.Show ();
				Assert.Contains ("button Back \"Back\"", shown);
				Assert.Contains ("button viewReport \"View Report\"", shown);
				// One container exported, even though it held three mails.
				Assert.Contains ("label totalFiles \"Total file(s) exported : 1\"", shown);
				Assert.Contains (shown, l => l.EndsWith ("sample.pst | 3 | 0 | 0 | 0 | Completed"));
				string log = File.ReadAllText (Path.Combine (app.Desktop, "BelvoTo/PSTWizard/SavingLog.txt"));
				Assert.Contains ("Saving Type : EML", log);
				Assert.Contains ("Converted Count : 2", log);
			}
		}

		[Fact]
		public void Emlx ()
		{
			using (var app = new App ())
			{
				string[] files = App.Files (app.Convert ("EMLx"), "*.emlx");
				Assert.Equal (3, files.Length);
				// Each .emlx file must still parse as a MIME message; the Sent mail is the reply.
				Assert.Contains (files, f => MimeMessage.Load (f).Subject == "Re: Welcome");
			}
		}

		[Fact]
		public void Msg ()
		{
			using (var app = new App ())
			{
				string[] files = App.Files (app.Convert ("MSG"), "*.msg");
				Assert.Equal (3, files.Length);
				// MsgReader opens the Outlook compound file. The attachment must be an Attachment,
				// not an embedded message, to match by file name.
				using (var msg = new MsgReader.Outlook.Storage.Message (files.Single (f => f.Contains ("Quarterly report"))))
				{
					Assert.Equal ("Quarterly report", msg.Subject);
					Assert.Equal ("alice@example.com", msg.Sender.Email);
					Assert.Contains (msg.Attachments, a => a is MsgReader.Outlook.Storage.Attachment attachment && attachment.FileName == "figures.txt");
				}
			}
		}

		[Fact]
		public void Html ()
		{
			using (var app = new App ())
			{
				string dest = app.Convert ("HTML");
				string page = File.ReadAllText (App.Files (dest, "*.html").Single (f => f.Contains ("Quarterly report")));
				Assert.Contains ("alice@example.com", page);
				Assert.Contains ("The figures are attached.", page);
				// HTML keeps attachments out of the page, in an Attachments folder beside the
				// folder's pages.
				Assert.True (File.Exists (Path.Combine (dest, Folders, "Inbox/Attachments/figures.txt")));
			}
		}

		[Fact]
		public void Mht ()
		{
			using (var app = new App ())
			{
				string file = App.Files (app.Convert ("MHT"), "*.mht").Single (f => f.Contains ("Quarterly report"));
				// The cast fails unless the file is multipart/related. Its root must be the text
				// part, and the inline image is found by its Content-Id.
				var related = (MultipartRelated)MimeEntity.Load (file);
				Assert.Contains ("The figures are attached.", ((TextPart)related.Root).Text);
				Assert.Contains (related, part => part.ContentId == "logo@example.com");
			}
		}

		[Fact]
		public void Csv ()
		{
			using (var app = new App ())
			{
				string dest = app.Convert ("CSV");
				// One CSV per folder, named after it, with quoted fields. Attachment names close
				// the Body field with "; " before its closing quote.
				string csv = File.ReadAllText (Path.Combine (dest, Folders, "Inbox/Inbox.csv"));
				Assert.StartsWith ("\"Date\",\"Subject\",\"Body\"", csv);
				Assert.Contains ("\"Welcome\",\"Hello Bob, welcome to the team.", csv);
				Assert.Contains ("\"Quarterly report\"", csv);
				Assert.Contains ("figures.txt; \"", csv);
				Assert.True (File.Exists (Path.Combine (dest, Folders, "Inbox/Attachments/figures.txt")));
			}
		}

		[Fact]
		public void VCard ()
		{
			using (var app = new App ())
			{
				// Exactly one .vcf in the whole export folder, since the sample has one contact.
				string file = App.Files (app.Convert ("vCard"), "*.vcf").Single ();
				var card = FolkerKinzel.VCards.Vcf.Load (file).Single ();
				Assert.Equal ("John Doe", card.DisplayNames.First ().Value);
			}
		}

		[Fact]
		public void Ics ()
		{
			using (var app = new App ())
			{
				string file = App.Files (app.Convert ("ICS"), "*.ics").Single ();
				// Exactly one .ics file holding exactly one event.
				var calendar = Ical.Net.Calendar.Load (File.ReadAllText (file));
				Assert.Equal ("Planning meeting", calendar.Events.Single ().Summary);
			}
		}

		[Fact]
		public void Mbox ()
		{
			using (var app = new App ())
			{
				string file = Path.Combine (app.Convert ("MBOX"), Folders, "Inbox/Inbox.mbox");
				using (var stream = File.OpenRead (file))
				{
					// One mbox per folder. The parser reads messages until the stream ends, and
					// the subjects are compared sorted because the order is not fixed.
					var parser = new MimeParser (stream, MimeFormat.Mbox);
					var subjects = new List<string> ();
					while (!parser.IsEndOfStream)
					{
						subjects.Add (parser.ParseMessage ().Subject);
					}
					Assert.Equal (new[] { "Quarterly report", "Welcome" }, subjects.OrderBy (s => s));
				}
			}
		}

		[Fact]
		public void ThunderbirdProfileIsFoundAndFilled ()
		{
			// The profile and profiles.ini are made before the program starts. Default is a path
			// relative to the Thunderbird folder.
			using (var app = new App (home =>
			{
				Directory.CreateDirectory (Path.Combine (home, "Library/Thunderbird/Profiles/ab12.default/Mail/Local Folders"));
				File.WriteAllText (Path.Combine (home, "Library/Thunderbird/profiles.ini"), "[Profile0]\nDefault=Profiles/ab12.default\n");
			}))
			{
				string local = Path.Combine (app.Home, "Library/Thunderbird/Profiles/ab12.default/Mail/Local Folders");
				app.ToOptions (app.Pst ("sample"));
				app.Send ("choose exportType Thunderbird");
				// No destPath is typed. Choosing Thunderbird must fill in the profile's "Local
				// Folders" by itself.
				Assert.Contains ("field destPath \"" + local + "\"", app.Show ());
				app.Send ("click Export");
				app.WaitFor ("alert: Conversion Completed");
				string inbox = App.Files (local, "Inbox").Single ();
				// The Inbox file has no extension and is in mbox form. Each "From " separator line
				// starts one message, so two lines mean the two Inbox mails.
				Assert.Equal (2, File.ReadAllLines (inbox).Count (l => l.StartsWith ("From ")));
			}
		}

		[Fact]
		public void PdfWithEmbeddedAttachmentsAndTheDemoWatermark ()
		{
			using (var app = new App ())
			{
				string file = App.Files (app.Convert ("PDF"), "*.pdf").Single (f => f.Contains ("Quarterly report"));
				// "-" makes pdftotext write to stdout. The watermark text must be present
				// alongside the body.
				string text = Run ("pdftotext", "\"" + file + "\" -");
				Assert.Contains ("The figures are attached.", text);
				Assert.Contains ("BelvoTo Demo Version", text);
				// pdfdetach -list names the files embedded in the PDF.
				Assert.Contains ("figures.txt", Run ("pdfdetach", "-list \"" + file + "\""));
			}
		}

		[Fact]
		public void PdfWithExtractedAttachments ()
		{
			using (var app = new App ())
			{
				// With extractAttach, the attachment is written beside the PDF instead of being
				// embedded in it.
				string dest = app.Convert ("PDF", "click extractAttach");
				string file = App.Files (dest, "*.pdf").Single (f => f.Contains ("Quarterly report"));
				Assert.DoesNotContain ("figures.txt", Run ("pdfdetach", "-list \"" + file + "\""));
				Assert.True (File.Exists (Path.Combine (dest, Folders, "Inbox/Attachments/figures.txt")));
			}
		}

		[Fact]
		public void Doc ()
		{
			using (var app = new App ())
			{
				// The .doc output is RTF text. The file is found by a name holding the subject and
				// a suffix.
				string document = File.ReadAllText (App.Files (app.Convert ("DOC"), "*.doc").Single (f => f.Contains ("Welcome-02")));
				Assert.StartsWith ("{\\rtf", document);
				Assert.Contains ("Hello Bob, welcome to the team.", document);
			}
		}

		[Fact]
		public void Txt ()
		{
			using (var app = new App ())
			{
				string text = File.ReadAllText (App.Files (app.Convert ("TXT"), "*.txt").Single (f => f.Contains ("Quarterly report")));
				Assert.Contains ("Quarterly report", text);
				Assert.Contains ("alice@example.com", text);
				Assert.Contains ("The figures are attached.", text);
			}
		}

		[Fact]
		public void Olm ()
		{
			using (var app = new App ())
			{
				// A non-ASCII container name, checked in the archive path below. The zip is opened
				// in Update mode to add one more message. Both usings close before ToOptions, so
				// the entry is on disk when the program reads it.
				string pst = app.Pst ("Boîte");
				using (var zip = ZipFile.Open (pst, ZipArchiveMode.Update))
				using (var writer = new StreamWriter (zip.CreateEntry ("Inbox/fish.eml").Open ()))
				{
					// Ampersands in header and body test XML escaping. The subject must appear
					// escaped in the raw XML, and the body must read back unescaped.
					writer.Write ("From: Tom & Jerry <tom@example.com>\nSubject: Fish & chips\n\nSalt & vinegar\n");
				}
				app.ToOptions (pst);
				string dest = app.Export ("OLM");
				using (var archive = ZipFile.OpenRead (App.Files (dest, "*.olm").Single ()))
				{
					string[] messages = archive.Entries.Where (e => e.Name.StartsWith ("message_")).Select (e => new StreamReader (e.Open ()).ReadToEnd ()).ToArray ();
					// Four messages: the three sample mails plus the added one.
					Assert.Equal (4, messages.Length);
					Assert.Contains (archive.Entries, e => e.FullName == "Local/com.microsoft.__Messages/Boîte/Inbox/message_0.xml");
					Assert.Contains ("Salt & vinegar", System.Xml.Linq.XDocument.Parse (messages.Single (m => m.Contains ("Fish &amp; chips"))).Descendants ("OPFMessageCopyBody").Single ().Value);
					Assert.Contains (archive.Entries, e => e.Name == "AllCalendars.ics");
					var report = System.Xml.Linq.XDocument.Parse (messages.Single (m => m.Contains ("Quarterly report")));
					Assert.Contains ("alice@example.com", report.ToString ());
					Assert.Contains ("bob@example.com", report.ToString ());
					Assert.Contains (archive.Entries, e => e.Name == "figures.txt");
					var contacts = System.Xml.Linq.XDocument.Parse (new StreamReader (archive.Entries.Single (e => e.Name == "Contacts.xml").Open ()).ReadToEnd ());
					Assert.Contains ("John", contacts.ToString ());
					Assert.Equal ("Greater London", contacts.Descendants ("OPFContactCopyBusinessState").Single ().Value);
				}
			}
		}

		[Fact]
		public void DemoStopsAtTwentyFiveMailsAFolder ()
		{
			using (var app = new App ())
			{
				string sample = Path.Combine (app.Home, "big/Inbox");
				Directory.CreateDirectory (sample);
				// Thirty mails in one folder, five more than the cap, so a cap of 25 shows in the
				// count.
				for (int i = 0; i < 30; i++)
				{
					File.WriteAllText (Path.Combine (sample, i + ".eml"), "From: a@example.com\nSubject: Mail " + i + "\nDate: Mon, 02 Mar 2026 09:15:00 +0000\n\nBody " + i + "\n");
				}
				// The second argument zips the "big" folder instead of the sample, so its Inbox
				// becomes the only folder.
				app.ToOptions (app.Pst ("big", Path.Combine (app.Home, "big")));
				Assert.Equal (25, App.Files (app.Export ("EML", "choose fileNames Auto Increment"), "*.eml").Length);
			}
		}

		[Fact]
		public void EmptyDestinationAlertsAndWritesNothing ()
		{
			using (var app = new App ())
			{
				app.ToOptions (app.Pst ("sample"));
				app.Send ("choose exportType EML");
				// The trailing space types an empty path into the field.
				app.Send ("type destPath ");
				app.Send ("click Export");
				app.WaitFor ("alert: You have not selected destination path.");
				// The alert must come with nothing written to Out, and the options tab must still
				// show Export.
				Assert.Empty (Directory.GetFileSystemEntries (app.Out));
				Assert.Contains ("button Next \"Export\"", app.Show ());
			}
		}

		[Fact]
		public void StopDuringTheExportEndsItAborted ()
		{
			using (var app = new App ())
			{
				// 24 folders of 25 mails each make 600 PDFs if the run finished. With 25 per
				// folder, the demo cap never cuts a folder short, so fewer than 600 files proves
				// Stop took effect.
				for (int folder = 0; folder < 24; folder++)
				{
					string sample = Path.Combine (app.Home, "big/Folder" + folder);
					Directory.CreateDirectory (sample);
					for (int i = 0; i < 25; i++)
					{
						File.WriteAllText (Path.Combine (sample, i + ".eml"), "From: a@example.com\nSubject: Mail " + i + "\n\nBody\n");
					}
				}
				app.ToOptions (app.Pst ("big", Path.Combine (app.Home, "big")));
				app.Send ("choose exportType PDF");
				app.Send ("type destPath " + app.Out);
				app.Send ("click Export");
				// Stop is sent at once after Export, while the run is still going.
				app.Send ("click Stop");
				app.WaitFor ("alert: Aborted | Are you sure");
				// WaitFor resumes after the first alert, so this second alert must come after the
				// confirmation.
				app.WaitFor ("alert: Aborted | Conversion process is aborted.");
				Assert.Contains ("button Back \"Back\"", app.Show ());
				Assert.True (App.Files (app.Out, "*.pdf").Length < 600);
				Assert.Contains ("Conversion aborted.", File.ReadAllText (Path.Combine (app.Desktop, "BelvoTo/PSTWizard/SavingLog.txt")));
			}
		}
	}
}
