// Replaces iText 7's iText.Kernel.Pdf.PdfDocument opened on a reader and a writer: a stamped copy made with iTextSharp.LGPLv2.Core's PdfStamper.
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Filespec;

namespace iText.Kernel.Pdf
{
	public class PdfDocument
	{
		internal iTextSharp.text.pdf.PdfReader reader;
		internal iTextSharp.text.pdf.PdfStamper stamper;

		public PdfDocument (PdfReader reader, PdfWriter writer)
		{
			this.reader = reader.reader;
			stamper = new iTextSharp.text.pdf.PdfStamper (this.reader, writer.stream, writer.version);
		}

		public int GetNumberOfPages ()
		{
			return reader.NumberOfPages;
		}

		public PdfPage GetPage (int pageNum)
		{
			return new PdfPage (this, pageNum);
		}

		public PdfPage GetFirstPage ()
		{
			return GetPage (1);
		}

		// the size of the first page, which is the size the copied pages have
		public Rectangle GetDefaultPageSize ()
		{
			iTextSharp.text.Rectangle size = reader.GetPageSize (1);
			return new Rectangle (size.Left, size.Bottom, size.Width, size.Height);
		}

		public void AddFileAttachment (string key, PdfFileSpec fs)
		{
			stamper.AddFileAttachment (key, fs.spec);
		}

		public void Close ()
		{
			stamper.Close ();
			reader.Close ();
		}
	}
}
