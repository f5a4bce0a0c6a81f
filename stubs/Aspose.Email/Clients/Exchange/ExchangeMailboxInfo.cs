// Stands in for Aspose.Email's ExchangeMailboxInfo: the mailbox of the Exchange stand-in (see WebService/EWSClient.cs).
namespace Aspose.Email.Clients.Exchange
{
	public class ExchangeMailboxInfo
	{
		// the mailbox's top folder: its path on this machine
		public string RootUri { get; }

		internal ExchangeMailboxInfo (string rootUri)
		{
			RootUri = rootUri;
		}
	}
}
