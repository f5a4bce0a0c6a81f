// Stands in for Aspose.Email's OAuthNetworkCredential: a NetworkCredential that carries an OAuth access token.
using System.Net;

namespace Aspose.Email.Clients
{
	public class OAuthNetworkCredential : NetworkCredential
	{
		public OAuthNetworkCredential (string accessToken) : base (string.Empty, accessToken)
		{
		}
	}
}
