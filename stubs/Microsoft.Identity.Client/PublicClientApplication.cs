// Stands in for Microsoft's sign-in service (Microsoft.Identity.Client): IPublicClientApplication, its interactive token request
// and AuthenticationResult. ExecuteAsync stands for the user signing in in the browser: it prints "sign in: <scopes>" and answers
// an access token made from the client id, tenant and scopes it was given. No browser, no network, nothing checked.
using System;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
	public interface IPublicClientApplication
	{
		AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive (string[] scopes);
	}

	class PublicClientApplication : IPublicClientApplication
	{
		readonly string clientId;
		readonly string tenant;

		public PublicClientApplication (string clientId, string tenant)
		{
			this.clientId = clientId;
			this.tenant = tenant;
		}

		public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive (string[] scopes)
		{
			return new AcquireTokenInteractiveParameterBuilder (clientId, tenant, scopes);
		}
	}

	public class AcquireTokenInteractiveParameterBuilder
	{
		readonly string clientId;
		readonly string tenant;
		readonly string[] scopes;

		internal AcquireTokenInteractiveParameterBuilder (string clientId, string tenant, string[] scopes)
		{
			this.clientId = clientId;
			this.tenant = tenant;
			this.scopes = scopes;
		}

		public Task<AuthenticationResult> ExecuteAsync ()
		{
			Console.Out.Write ("sign in: " + string.Join (" ", scopes) + "\n");
			string token = Convert.ToBase64String (Encoding.UTF8.GetBytes (clientId + "|" + tenant + "|" + string.Join (" ", scopes)));
			return Task.FromResult (new AuthenticationResult (token));
		}
	}

	public class AuthenticationResult
	{
		internal AuthenticationResult (string accessToken)
		{
			AccessToken = accessToken;
		}

		public string AccessToken { get; }
	}
}
