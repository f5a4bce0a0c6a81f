// Stands in for iText 7's iText.Kernel.Pdf PdfName and PdfDictionary, only as the types of CreateEmbeddedFileSpec's optional arguments (the app passes null).
namespace iText.Kernel.Pdf
{
	public class PdfName
	{
		PdfName ()
		{
		}
	}

	public class PdfDictionary
	{
		PdfDictionary ()
		{
		}
	}
}
