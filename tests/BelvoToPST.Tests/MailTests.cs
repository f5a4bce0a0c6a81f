/*
 * Checks the upload export types, which send mail to servers and write no files. IMAP runs against
 * a dovecot instance started per test on port 10143. Office 365 must print its sign-in line and
 * leave messages under HOME/ExchangeMailbox. Gmail, given no reachable server, must fail as an
 * authentication error. Login fills the credential fields, and each test adds its own settings
 * before clicking Export.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace BelvoToPST.Tests
{
	// The upload jobs: IMAP against a dovecot started here, Office 365 signed in through the sign-in stand-in into the stand-in mailbox, Gmail unreachable.
	public class MailTests
	{
		/// <summary>
		/// Needs a dovecot binary, a dovecot user, and the right to chown the mail folder to that
		/// user. The template's DIR is replaced by a fresh temporary folder.
		/// </summary>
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
				// Polls the port up to 100 times, 100 ms apart. If dovecot never answers, the
				// constructor still returns and the test fails later.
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
				// In maildir form, delivered messages are the files under cur/ or new/. An empty
				// array means the user's mailbox was never created, as when nothing was uploaded.
				return Directory.Exists (box) ? Directory.GetFiles (box, "*", SearchOption.AllDirectories).Where (f => f.Contains ("/cur/") || f.Contains ("/new/")).ToArray () : new string[0];
			}

			public void Dispose ()
			{
				Run ("doveadm", "-c " + config + " stop");
			}
		}

		static void Login (App app, string type, string user, string password)
		{
			// Stops short of Export, so callers can set host and port first.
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
				// Dots separate the maildir folder levels: the export's BelvoTo_ folder, then the
				// container, then Inbox.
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
				app.WaitFor ("alert: Authentication failed");
				Assert.Contains ("button Next \"Export\"", app.Show ());
				// After the failed login the options tab stays open and the mailbox stays empty.
				Assert.Empty (dovecot.Mails ("bob"));
			}
		}

		[Fact]
		public void GmailUnreachableEndsInAuthenticationFailed ()
		{
			using (var app = new App ())
			{
				// No host is given here, so the connection cannot succeed and is reported as an
				// authentication failure.
				Login (app, "Gmail", "bob", "secret");
				app.Send ("click Export");
				app.WaitFor ("alert: Authentication failed");
				Assert.Contains ("button Next \"Export\"", app.Show ());
			}
		}

		[Fact]
		public void Office365SignsInAndUploadsIntoTheMailbox ()
		{
			using (var app = new App ())
			{
				app.ToOptions (app.Pst ("sample"));
				app.Send ("choose exportType Office 365");
				app.Send ("click Export");
				app.WaitFor ("sign in: https://outlook.office365.com/EWS.AccessAsUser.All");
				app.WaitFor ("alert: Conversion Completed");
				// One container uploaded out of one.
				Assert.Contains ("progress exportProgress \"1/1\"", app.Show ());
				string[] mails = App.Files (Path.Combine (app.Home, "ExchangeMailbox"), "*.eml");
				Assert.Contains (mails, m => m.Contains ("/Inbox/") && File.ReadAllText (m).Contains ("Subject: Welcome"));
				Assert.Contains (mails, m => m.Contains ("/Inbox/") && File.ReadAllText (m).Contains ("Subject: Quarterly report"));
				// Every uploaded message must sit under a BelvoTo_ folder in the mailbox.
				Assert.All (mails, m => Assert.Matches ("/ExchangeMailbox/BelvoTo_[^/]*/", m));
			}
		}
	}
}
