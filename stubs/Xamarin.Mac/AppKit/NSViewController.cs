// Stands in for the macOS host (Xamarin.Mac): AppKit.NSViewController; its sheets are shown by the console host.
using System;
using Foundation;

namespace AppKit
{
	public class NSViewController : NSResponder
	{
		public NSViewController ()
		{
		}

		public NSViewController (IntPtr handle)
		{
		}

		public NSView View { get; set; }

		public virtual NSObject RepresentedObject { get; set; }

		public virtual void ViewDidLoad ()
		{
		}

		public virtual void ViewWillAppear ()
		{
		}

		public virtual void ViewDidAppear ()
		{
		}

		public virtual void ViewWillDisappear ()
		{
		}

		public virtual void PrepareForSegue (NSStoryboardSegue segue, NSObject sender)
		{
		}

		public void DismissViewController (NSViewController viewController)
		{
			ConsoleHost.DismissSheet (viewController);
		}
	}
}
