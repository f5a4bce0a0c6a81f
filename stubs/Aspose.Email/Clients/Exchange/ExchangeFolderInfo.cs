// Stands in for Aspose.Email's ExchangeFolderInfo: one folder of the Exchange stand-in's mailbox (see WebService/EWSClient.cs).
namespace Aspose.Email.Clients.Exchange
{
	public class ExchangeFolderInfo
	{
		// the folder's path on this machine
		public string Uri { get; }

		internal ExchangeFolderInfo (string uri)
		{
			Uri = uri;
		}
	}
}
