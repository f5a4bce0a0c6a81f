// Replaces iText 7's iText.Layout.Properties TextAlignment and VerticalAlignment: where ShowTextAligned puts the text against its point.
namespace iText.Layout.Properties
{
	public enum TextAlignment
	{
		CENTER
	}

	public enum VerticalAlignment
	{
		TOP
	}
}
