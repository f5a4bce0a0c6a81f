// Replaces iText 7's iText.IO.Font FontProgram/FontProgramFactory and iText.Kernel.Font PdfFont/PdfFontFactory: a font held as iTextSharp.LGPLv2.Core's BaseFont.
using iText.IO.Font;

namespace iText.IO.Font
{
	public class FontProgram
	{
		internal iTextSharp.text.pdf.BaseFont font;
	}

	public static class FontProgramFactory
	{
		// a standard PDF font name such as "Helvetica"
		public static FontProgram CreateFont (string fontProgram)
		{
			FontProgram program = new FontProgram ();
			program.font = iTextSharp.text.pdf.BaseFont.CreateFont (fontProgram, iTextSharp.text.pdf.BaseFont.CP1252, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
			return program;
		}
	}
}

namespace iText.Kernel.Font
{
	public class PdfFont
	{
		internal iTextSharp.text.pdf.BaseFont font;
	}

	public static class PdfFontFactory
	{
		public static PdfFont CreateFont (FontProgram fontProgram)
		{
			PdfFont pdfFont = new PdfFont ();
			pdfFont.font = fontProgram.font;
			return pdfFont;
		}
	}
}
