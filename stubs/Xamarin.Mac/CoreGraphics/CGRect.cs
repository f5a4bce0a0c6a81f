// Stands in for the macOS host (Xamarin.Mac): CoreGraphics.CGRect, a view's frame.
namespace CoreGraphics
{
	public struct CGRect
	{
		public static readonly CGRect Empty = new CGRect ();

		public CGRect (double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
	}
}
