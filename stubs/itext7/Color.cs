// Replaces iText 7's iText.Kernel.Colors Color and ColorConstants: a colour held as iTextSharp.LGPLv2.Core's BaseColor.
namespace iText.Kernel.Colors
{
	public class Color
	{
		internal iTextSharp.text.BaseColor color;

		internal Color (iTextSharp.text.BaseColor color)
		{
			this.color = color;
		}
	}

	public static class ColorConstants
	{
		public static readonly Color RED = new Color (iTextSharp.text.BaseColor.Red);
	}
}
