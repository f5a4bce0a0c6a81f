// Replaces Aspose.Email's MailAddress and MailAddressCollection: the mailboxes of a MimeKit address list.
using System.Collections.Generic;
using MimeKit;

namespace Aspose.Email
{
	public class MailAddress
	{
		// the display name ("" when the address has none)
		public string User { get; }
		public string Address { get; }

		internal MailAddress (MailboxAddress mailbox)
		{
			User = mailbox.Name ?? "";
			Address = mailbox.Address;
		}
	}

	public class MailAddressCollection : List<MailAddress>
	{
		internal MailAddressCollection (InternetAddressList list)
		{
			foreach (MailboxAddress mailbox in list.Mailboxes)
			{
				Add (new MailAddress (mailbox));
			}
		}
	}
}
