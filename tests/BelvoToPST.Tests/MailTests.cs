using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Storage.Pst;
using DorlaNex;
using Xunit;

namespace BelvoToPST.Tests
{
	// The upload jobs: IMAP against a dovecot started here, Office 365 against the stand-in mailbox, Gmail unreachable.
	public class MailTests
	{
		sealed class Dovecot : IDisposable
		{
			public readonly string Dir = Directory.CreateTempSubdirectory ("dovecot").FullName;
			readonly string config;

			public Dovecot ()
			{
				config = Path.Combine (Dir, "dovecot.conf");
				File.WriteAllText (config, File.ReadAllText (Path.Combine (App.Root, "tests/BelvoToPST.Tests/dovecot.conf")).Replace ("DIR", Dir));
				Directory.CreateDirectory (Path.Combine (Dir, "mail"));
				Run ("chmod", "755 " + Dir);
				Run ("chown", "dovecot " + Path.Combine (Dir, "mail"));
				Run ("dovecot", "-c " + config);
				for (int i = 0; i < 100; i++)
				{
					try
					{
						new TcpClient ("127.0.0.1", 10143).Dispose ();
						return;
					}
					catch (SocketException)
					{
						Thread.Sleep (100);
					}
				}
			}

			static void Run (string program, string arguments)
			{
				Process.Start (program, arguments).WaitForExit ();
			}

			public string[] Mails (string user)
			{
				string box = Path.Combine (Dir, "mail", user);
				return Directory.Exists (box) ? Directory.GetFiles (box, "*", SearchOption.AllDirectories).Where (f => f.Contains ("/cur/") || f.Contains ("/new/")).ToArray () : new string[0];
			}

			public void Dispose ()
			{
				Run ("doveadm", "-c " + config + " stop");
			}
		}

		static void Login (App app, string type, string user, string password)
		{
			app.ToOptions (app.Pst ("sample"));
			app.Send ("choose exportType " + type);
			app.Send ("type emailAddress " + user);
			app.Send ("type passWord " + password);
		}

		[Fact]
		public void ImapUploadsEveryCheckedMailIntoThePstFolders ()
		{
			using (var dovecot = new Dovecot ())
			using (var app = new App ())
			{
				Login (app, "IMAP", "bob", "secret");
				app.Send ("type imapHost 127.0.0.1");
				app.Send ("type imapPort 10143");
				app.Send ("click Export");
				app.WaitFor ("alert: Conversion Completed");
				string[] mails = dovecot.Mails ("bob");
				Assert.Equal (3, mails.Length);
				string inbox = mails.Single (m => File.ReadAllText (m).Contains ("Subject: Welcome"));
				Assert.Matches ("/\\.BelvoTo_[^/]*\\.sample\\.Inbox/", inbox);
			}
		}

		[Fact]
		public void ImapWithAWrongPasswordUploadsNothing ()
		{
			using (var dovecot = new Dovecot ())
			using (var app = new App ())
			{
				Login (app, "IMAP", "bob", "wrong");
				app.Send ("type imapHost 127.0.0.1");
				app.Send ("type imapPort 10143");
				app.Send ("click Export");
				app.WaitFor ("alert: ");
				Assert.Empty (dovecot.Mails ("bob"));
			}
		}

		[Fact]
		public void GmailUnreachableEndsInAuthenticationFailed ()
		{
			using (var app = new App ())
			{
				Login (app, "Gmail", "bob", "secret");
				app.Send ("click Export");
				app.WaitFor ("alert: Authentication failed");
				Assert.Contains ("button Next \"Export\"", app.Show ());
			}
		}

		[Fact]
		public void Office365ExportMakesTheFoldersAndFilesInTheMailbox ()
		{
			string home = Environment.GetEnvironmentVariable ("HOME");
			string test = Directory.CreateTempSubdirectory ("belvoto-o365").FullName;
			Environment.SetEnvironmentVariable ("HOME", test);
			try
			{
				string pst = Path.Combine (test, "sample.pst");
				ZipFile.CreateFromDirectory (Path.Combine (App.Root, "tests/data/sample"), pst);
				variables.selectedFiles.Clear ();
				foreach (FolderInfo folder in PersonalStorage.FromFile (pst).RootFolder.GetSubFolders ())
				{
					variables.selectedFiles.Add (new Node (folder.DisplayName, "sample\\" + folder.DisplayName, folder.RetrieveFullPath (), folder.ContentCount, "pstdir", pst, folder.ContainerClass));
				}
				variables.selectedPST = new List<string> { pst };
				variables.exportType = "Office 365";
				variables.rootname = "BelvoTo_test";
				variables.backupeWSClient = EWSClient.GetEWSClient ("https://outlook.office365.com/ews/exchange.asmx", new OAuthNetworkCredential ("token"));
				Export.savetoo365 ();
				string[] mails = Directory.GetFiles (Path.Combine (test, "ExchangeMailbox"), "*.eml", SearchOption.AllDirectories);
				Assert.Contains (mails, m => m.Contains ("/BelvoTo_test/Inbox/") && File.ReadAllText (m).Contains ("Subject: Welcome"));
				Assert.Contains (mails, m => m.Contains ("/BelvoTo_test/Sent/") && File.ReadAllText (m).Contains ("Subject: Re: Welcome"));
			}
			finally
			{
				Environment.SetEnvironmentVariable ("HOME", home);
				variables.selectedFiles.Clear ();
			}
		}
	}
}
