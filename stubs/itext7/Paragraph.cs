// Replaces iText 7's iText.Layout.Element.Paragraph: a line of text with its font and size.
using iText.Kernel.Font;

namespace iText.Layout.Element
{
	public class Paragraph
	{
		internal string text;
		internal PdfFont font;
		internal float fontSize = 12;

		public Paragraph (string text)
		{
			this.text = text;
		}

		public Paragraph SetFont (PdfFont font)
		{
			this.font = font;
			return this;
		}

		public Paragraph SetFontSize (float fontSize)
		{
			this.fontSize = fontSize;
			return this;
		}
	}
}
