// Stands in for the macOS host (Xamarin.Mac): AppKit.NSWindow, the window (or sheet) a controller's view sits in.
namespace AppKit
{
	public enum NSWindowButton
	{
		CloseButton = 0
	}

	public class NSWindow : NSResponder
	{
		NSButton closeButton = new NSButton ();

		public string Title { get; set; }

		public NSButton StandardWindowButton (NSWindowButton b)
		{
			return closeButton;
		}
	}
}
