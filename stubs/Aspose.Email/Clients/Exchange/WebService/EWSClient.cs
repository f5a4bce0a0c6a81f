// Stands in for Aspose.Email's EWSClient. Exchange Online can't be had here, so the "server" is a mailbox kept in a folder
// on this machine: ~/ExchangeMailbox (the user profile folder + "/ExchangeMailbox"). A folder of the mailbox is a directory
// there, its uri is its path, and each mail appended to it is a MIME file (1.eml, 2.eml, ...) in it. The url and the
// credentials are taken as they come: there is no server to check them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Aspose.Email.Clients.Exchange.WebService
{
	public static class EWSClient
	{
		public static IEWSClient GetEWSClient (string mailboxUri, NetworkCredential credentials)
		{
			return new LocalMailbox ();
		}

		public static IEWSClient GetEWSClient (string mailboxUri, string username, string password)
		{
			return new LocalMailbox ();
		}

		class LocalMailbox : IEWSClient
		{
			readonly string root = Environment.GetFolderPath (Environment.SpecialFolder.UserProfile) + "/ExchangeMailbox";

			public LocalMailbox ()
			{
				Directory.CreateDirectory (root);
			}

			public ExchangeMailboxInfo GetMailboxInfo ()
			{
				return new ExchangeMailboxInfo (root);
			}

			public bool FolderExists (string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo)
			{
				string path = Path.Combine (parentFolderUri, folderName);
				folderInfo = Directory.Exists (path) ? new ExchangeFolderInfo (path) : null;
				return folderInfo != null;
			}

			public ExchangeFolderInfo CreateFolder (string parentFolderUri, string folderName)
			{
				string path = Path.Combine (parentFolderUri, folderName);
				Directory.CreateDirectory (path);
				return new ExchangeFolderInfo (path);
			}

			public List<ExchangeFolderInfo> ListSubFolders (string folderUri)
			{
				List<ExchangeFolderInfo> folders = new List<ExchangeFolderInfo> ();
				string[] paths = Directory.GetDirectories (folderUri);
				Array.Sort (paths, StringComparer.Ordinal);
				foreach (string path in paths)
				{
					folders.Add (new ExchangeFolderInfo (path));
				}
				return folders;
			}

			public void AppendMessage (string folderUri, MailMessage message)
			{
				int number = Directory.GetFiles (folderUri, "*.eml").Length + 1;
				while (File.Exists (Path.Combine (folderUri, number + ".eml")))
				{
					number++;
				}
				message.Mime.WriteTo (Path.Combine (folderUri, number + ".eml"));
			}
		}
	}
}
