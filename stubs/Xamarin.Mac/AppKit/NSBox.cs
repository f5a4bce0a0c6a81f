// Stands in for the macOS host (Xamarin.Mac): AppKit.NSBox, a titled group of controls.
namespace AppKit
{
	public class NSBox : NSView
	{
		public string Title { get; set; }
	}
}
