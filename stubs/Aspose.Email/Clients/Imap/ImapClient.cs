// Stands in for Aspose.Email's ImapClient: hands the IMAP work on to MailKit's ImapClient, which connects and logs in on first use.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using MailKit;
using MailKit.Security;

namespace Aspose.Email.Clients.Imap
{
	public class ImapClient
	{
		readonly string host;
		readonly int port;
		readonly string username;
		readonly string password;
		readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient ();

		public ImapClient (string host, int port, string username, string password)
		{
			this.host = host;
			this.port = port;
			this.username = username;
			this.password = password;
		}

		// milliseconds, for connecting and for each network read or write
		public int Timeout
		{
			get { return client.Timeout; }
			set { client.Timeout = value; }
		}

		/// <summary>
		/// This stub stores the value but never reads it: Run always connects with MailKit's
		/// SecureSocketOptions.Auto, whereas Aspose's ImapClient uses this setting to decide how
		/// the connection is secured.
		/// </summary>
		public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;

		public List<ImapFolderInfo> ListFolders ()
		{
			return Run (() => ToInfos (client.GetFolder (client.PersonalNamespaces[0]).GetSubfolders (false)));
		}

		public List<ImapFolderInfo> ListFolders (string parentFolderName)
		{
			return Run (() => ToInfos (client.GetFolder (ToServerName (parentFolderName)).GetSubfolders (false)));
		}

		public bool ExistFolder (string folderName, out ImapFolderInfo folderInfo)
		{
			IMailFolder folder = Run (() => FindFolder (ToServerName (folderName)));
			folderInfo = folder == null ? null : ToInfo (folder);
			return folder != null;
		}

		// a '/'-separated path creates each missing folder along it
		public void CreateFolder (string folderName)
		{
			Run (() =>
			{
				IMailFolder parent = client.GetFolder (client.PersonalNamespaces[0]);
				string fullName = "";
				foreach (string part in folderName.Split ('/'))
				{
					fullName = fullName.Length == 0 ? part : fullName + Separator + part;
					IMailFolder folder = FindFolder (fullName);
					if (folder == null)
					{
						folder = parent.Create (part, true);
					}
					parent = folder;
				}
				return parent;
			});
		}

		public void SelectFolder (string folderName)
		{
			Run (() => client.GetFolder (ToServerName (folderName)).Open (FolderAccess.ReadWrite));
		}

		public void AppendMessage (string folderName, MailMessage message)
		{
			Run (() => client.GetFolder (ToServerName (folderName)).Append (message.Mime));
		}

		char Separator
		{
			get { return client.PersonalNamespaces[0].DirectorySeparator; }
		}

		string ToServerName (string folderName)
		{
			return folderName.Replace ('/', Separator);
		}

		IMailFolder FindFolder (string serverName)
		{
			try
			{
				return client.GetFolder (serverName);
			}
			catch (FolderNotFoundException)
			{
				return null;
			}
		}

		ImapFolderInfo ToInfo (IMailFolder folder)
		{
			return new ImapFolderInfo (folder.FullName.Replace (folder.DirectorySeparator, '/'));
		}

		List<ImapFolderInfo> ToInfos (IList<IMailFolder> folders)
		{
			List<ImapFolderInfo> infos = new List<ImapFolderInfo> ();
			foreach (IMailFolder folder in folders)
			{
				infos.Add (ToInfo (folder));
			}
			return infos;
		}

		// logs in on first use; a refused login throws MailKit's AuthenticationException with the server's own text,
		// a timeout throws a TimeoutException whose message says so (the app's alerts look for "TimeoutException")
		T Run<T> (Func<T> work)
		{
			try
			{
				if (!client.IsConnected)
				{
					client.Connect (host, port, SecureSocketOptions.Auto);
				}
				if (!client.IsAuthenticated)
				{
					client.Authenticate (username, password);
				}
				return work ();
			}
			catch (Exception e) when (IsTimeout (e))
			{
				throw new TimeoutException ("TimeoutException: " + e.Message, e);
			}
		}

		static bool IsTimeout (Exception e)
		{
			for (; e != null; e = e.InnerException)
			{
				if (e is TimeoutException || (e is SocketException && ((SocketException)e).SocketErrorCode == SocketError.TimedOut))
				{
					return true;
				}
			}
			return false;
		}
	}
}
