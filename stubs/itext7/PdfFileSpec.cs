// Replaces iText 7's iText.Kernel.Pdf.Filespec.PdfFileSpec: a file embedded in the stamped copy with iTextSharp.LGPLv2.Core's PdfFileSpecification.
using iText.Kernel.Pdf;

namespace iText.Kernel.Pdf.Filespec
{
	public class PdfFileSpec
	{
		internal iTextSharp.text.pdf.PdfFileSpecification spec;

		// mimeType, fileParameter and afRelationshipValue can only be null here
		public static PdfFileSpec CreateEmbeddedFileSpec (PdfDocument doc, byte[] fileStore, string description, string fileDisplay, PdfName mimeType, PdfDictionary fileParameter, PdfName afRelationshipValue)
		{
			PdfFileSpec fs = new PdfFileSpec ();
			// the port wants a path even when the bytes are given; it reads none then
			fs.spec = iTextSharp.text.pdf.PdfFileSpecification.FileEmbedded (doc.stamper.Writer, fileDisplay, fileDisplay, fileStore);
			if (description != null)
				fs.spec.AddDescription (description, true);
			return fs;
		}
	}
}
