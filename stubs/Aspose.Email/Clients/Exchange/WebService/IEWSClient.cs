// Stands in for Aspose.Email's IEWSClient: the calls the app makes on an Exchange mailbox (served here by the stand-in in EWSClient.cs).
using System.Collections.Generic;

namespace Aspose.Email.Clients.Exchange.WebService
{
	public interface IEWSClient
	{
		ExchangeMailboxInfo GetMailboxInfo ();

		bool FolderExists (string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo);

		ExchangeFolderInfo CreateFolder (string parentFolderUri, string folderName);

		List<ExchangeFolderInfo> ListSubFolders (string folderUri);

		void AppendMessage (string folderUri, MailMessage message);
	}
}
