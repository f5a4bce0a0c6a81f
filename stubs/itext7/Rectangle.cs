// Replaces iText 7's iText.Kernel.Geom.Rectangle: a page area (lower-left corner, width and height in points).
namespace iText.Kernel.Geom
{
	public class Rectangle
	{
		internal float x, y, width, height;

		/// <summary>
		/// Internal here, while iText 7's constructor is public.
		/// </summary>
		internal Rectangle (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
