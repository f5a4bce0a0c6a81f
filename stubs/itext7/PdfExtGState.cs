// Replaces iText 7's iText.Kernel.Pdf.Extgstate.PdfExtGState: a graphics state (fill opacity) held as iTextSharp.LGPLv2.Core's PdfGState.
namespace iText.Kernel.Pdf.Extgstate
{
	public class PdfExtGState
	{
		internal iTextSharp.text.pdf.PdfGState state = new iTextSharp.text.pdf.PdfGState ();

		public PdfExtGState SetFillOpacity (float fillingOpacity)
		{
			state.FillOpacity = fillingOpacity;
			return this;
		}
	}
}
