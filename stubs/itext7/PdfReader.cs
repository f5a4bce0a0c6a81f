// Replaces iText 7's iText.Kernel.Pdf.PdfReader: the source PDF, read whole into memory by iTextSharp.LGPLv2.Core's PdfReader so the file may be replaced afterwards.
using System.IO;

namespace iText.Kernel.Pdf
{
	public class PdfReader
	{
		internal iTextSharp.text.pdf.PdfReader reader;

		public PdfReader (string filename)
		{
			reader = new iTextSharp.text.pdf.PdfReader (File.ReadAllBytes (filename));
		}
	}
}
