// Replaces iText 7's iText.Kernel.Pdf PdfPage, PdfStream and PdfResources: a page of the stamped copy and a content stream drawn under its content.
namespace iText.Kernel.Pdf
{
	public class PdfPage
	{
		internal PdfDocument document;
		internal int number;

		internal PdfPage (PdfDocument document, int number)
		{
			this.document = document;
			this.number = number;
		}

		public PdfStream NewContentStreamBefore ()
		{
			return new PdfStream (this);
		}
	}

	public class PdfStream
	{
		internal PdfPage page;

		internal PdfStream (PdfPage page)
		{
			this.page = page;
		}
	}

	// iTextSharp keeps the page's resources itself
	public class PdfResources
	{
	}
}
