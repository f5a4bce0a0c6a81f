// Stands in for Aspose.Email's ImapFolderInfo: one folder on the IMAP server, as ImapClient lists it.
namespace Aspose.Email.Clients.Imap
{
	public class ImapFolderInfo
	{
		// the folder's full name as a '/'-separated path, whatever the server's own separator
		public string Name { get; }

		internal ImapFolderInfo (string name)
		{
			Name = name;
		}
	}
}
