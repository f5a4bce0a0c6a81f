// Stands in for the macOS host (Xamarin.Mac): AppKit.NSApplication and NSApplicationDelegate; Main runs the console host.
using Foundation;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		public virtual void DidFinishLaunching (NSNotification notification)
		{
		}

		public virtual void WillTerminate (NSNotification notification)
		{
		}
	}

	public class NSApplication : NSResponder
	{
		public static NSApplication SharedApplication { get; } = new NSApplication ();

		public NSApplicationDelegate Delegate { get; set; }

		public static void Init ()
		{
		}

		public static void Main (string[] args)
		{
			ConsoleHost.Run ();
		}

		public void ActivateIgnoringOtherApps (bool flag)
		{
		}
	}
}
