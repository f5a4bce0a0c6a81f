// Replaces Aspose.Email's MailConversionOptions and MapiConversionOptions: the options of MapiMessage's conversions to and from MailMessage.
namespace Aspose.Email.Mapi
{
	public class MailConversionOptions
	{
		// TNEF (winmail.dat) output is not written here: the MIME message is always handed on as it is
		public bool ConvertAsTnef { get; set; }
	}

	public class MapiConversionOptions
	{
		MapiConversionOptions ()
		{
		}

		public static MapiConversionOptions UnicodeFormat
		{
			get { return new MapiConversionOptions (); }
		}
	}
}
