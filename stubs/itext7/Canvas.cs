// Replaces iText 7's iText.Layout.Canvas: text placed at a point on a PdfCanvas, drawn with iTextSharp.LGPLv2.Core's ColumnText.
using System;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace iText.Layout
{
	public class Canvas
	{
		PdfCanvas canvas;

		public Canvas (PdfCanvas pdfCanvas, PdfDocument pdfDocument, Rectangle rootArea)
		{
			canvas = pdfCanvas;
		}

		// draws on the page of this canvas (pageNumber only matters to iText's Document); centred on x, its top at y,
		// turned by radAngle, in the canvas' fill colour and graphics state
		public Canvas ShowTextAligned (Paragraph p, float x, float y, int pageNumber, TextAlignment textAlign, VerticalAlignment vertAlign, float radAngle)
		{
			iTextSharp.text.pdf.BaseFont font = p.font == null ? iTextSharp.text.pdf.BaseFont.CreateFont () : p.font.font;
			float ascent = font.GetFontDescriptor (iTextSharp.text.pdf.BaseFont.ASCENT, p.fontSize);
			double sin = Math.Sin (radAngle), cos = Math.Cos (radAngle);
			float baseX = x + (float)(ascent * sin);
			float baseY = y - (float)(ascent * cos);
			iTextSharp.text.Phrase phrase = new iTextSharp.text.Phrase (p.text, new iTextSharp.text.Font (font, p.fontSize));
			iTextSharp.text.pdf.ColumnText.ShowTextAligned (canvas.Content, iTextSharp.text.Element.ALIGN_CENTER, phrase, baseX, baseY, (float)(radAngle * 180 / Math.PI));
			return this;
		}
	}
}
