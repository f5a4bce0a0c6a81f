// Replaces iText 7's iText.Layout.Document: the layout root over a PdfDocument; the app only creates it, adding nothing through it.
using iText.Kernel.Pdf;

namespace iText.Layout
{
	public class Document
	{
		public Document (PdfDocument pdfDoc)
		{
		}
	}
}
