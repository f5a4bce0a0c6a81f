// Replaces iText 7's iText.Kernel.Pdf.PdfWriter, WriterProperties and PdfVersion: the file the stamped copy is written to, and its PDF version.
using System.IO;

namespace iText.Kernel.Pdf
{
	public class PdfWriter
	{
		internal Stream stream;
		internal char version;

		public PdfWriter (string filename) : this (filename, new WriterProperties ())
		{
		}

		public PdfWriter (string filename, WriterProperties properties)
		{
			stream = new FileStream (filename, FileMode.Create);
			version = properties.version == null ? '\0' : properties.version.digit;
		}
	}

	public class WriterProperties
	{
		internal PdfVersion version;

		public WriterProperties SetPdfVersion (PdfVersion version)
		{
			this.version = version;
			return this;
		}
	}

	/// <summary>
	/// Only PDF_2_0 exists here, while iText 7 defines every PDF version.
	/// </summary>
	public class PdfVersion
	{
		// iTextSharp writes at most PDF 1.7 ("%PDF-1." and this digit), the nearest to 2.0 it has
		public static readonly PdfVersion PDF_2_0 = new PdfVersion ('7');

		internal char digit;

		PdfVersion (char digit)
		{
			this.digit = digit;
		}
	}
}
