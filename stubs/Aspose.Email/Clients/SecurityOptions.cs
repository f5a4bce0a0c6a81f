// Stands in for Aspose.Email's SecurityOptions: how ImapClient secures its connection, handed on to MailKit's SecureSocketOptions.
namespace Aspose.Email.Clients
{
	public enum SecurityOptions
	{
		// MailKit's SecureSocketOptions.Auto: TLS on port 993, STARTTLS when the server offers it elsewhere
		Auto
	}
}
