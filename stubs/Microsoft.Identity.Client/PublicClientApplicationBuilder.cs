// Stands in for Microsoft's sign-in service (Microsoft.Identity.Client): PublicClientApplicationBuilder and AzureCloudInstance.
// The service can't be reached here, so the application it builds signs in without a browser or a network (PublicClientApplication.cs).
namespace Microsoft.Identity.Client
{
	public enum AzureCloudInstance
	{
		AzurePublic
	}

	public class PublicClientApplicationBuilder
	{
		readonly string clientId;
		string tenant = "common";

		PublicClientApplicationBuilder (string clientId)
		{
			this.clientId = clientId;
		}

		public static PublicClientApplicationBuilder Create (string clientId)
		{
			return new PublicClientApplicationBuilder (clientId);
		}

		public PublicClientApplicationBuilder WithRedirectUri (string redirectUri)
		{
			return this;
		}

		public PublicClientApplicationBuilder WithAuthority (AzureCloudInstance azureCloudInstance, string tenant)
		{
			this.tenant = tenant;
			return this;
		}

		public IPublicClientApplication Build ()
		{
			return new PublicClientApplication (clientId, tenant);
		}
	}
}
