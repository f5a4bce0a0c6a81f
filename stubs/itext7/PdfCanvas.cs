// Replaces iText 7's iText.Kernel.Pdf.Canvas.PdfCanvas: drawing over (or, from a stream made before the content, under) a page of the stamped copy with iTextSharp.LGPLv2.Core's PdfContentByte.
using iText.Kernel.Colors;
using iText.Kernel.Pdf.Extgstate;

namespace iText.Kernel.Pdf.Canvas
{
	public class PdfCanvas
	{
		PdfPage page;
		bool under;
		iTextSharp.text.pdf.PdfContentByte content;

		public PdfCanvas (PdfPage page)
		{
			this.page = page;
		}

		public PdfCanvas (PdfStream contentStream, PdfResources resources, PdfDocument document)
		{
			page = contentStream.page;
			under = true;
		}

		// taken when first drawn on, so a canvas never drawn on leaves the page as it was
		internal iTextSharp.text.pdf.PdfContentByte Content
		{
			get
			{
				if (content == null)
				{
					iTextSharp.text.pdf.PdfStamper stamper = page.document.stamper;
					content = under ? stamper.GetUnderContent (page.number) : stamper.GetOverContent (page.number);
				}
				return content;
			}
		}

		public PdfCanvas SetFillColor (Color color)
		{
			Content.SetColorFill (color.color);
			return this;
		}

		public PdfCanvas SaveState ()
		{
			Content.SaveState ();
			return this;
		}

		public PdfCanvas RestoreState ()
		{
			Content.RestoreState ();
			return this;
		}

		public PdfCanvas SetExtGState (PdfExtGState extGState)
		{
			Content.SetGState (extGState.state);
			return this;
		}
	}
}
