// Replaces Aspose.Email's BodyContentType: which body a message item carries.
namespace Aspose.Email.Mapi
{
	public enum BodyContentType
	{
		PlainText,
		Html,
		Rtf
	}
}
