// Stands in for the macOS host (Xamarin.Mac): AppKit.NSView, a view with subviews in document order.
using System.Collections.Generic;
using CoreGraphics;

namespace AppKit
{
	public class NSView : NSResponder
	{
		List<NSView> subviews = new List<NSView> ();
		internal NSWindow window;

		public NSView ()
		{
		}

		public NSView (CGRect frameRect)
		{
			Frame = frameRect;
		}

		public CGRect Frame { get; set; }

		public bool Hidden { get; set; }

		public NSView Superview { get; private set; }

		public NSView[] Subviews
		{
			get { return subviews.ToArray (); }
		}

		public NSWindow Window
		{
			get { return window ?? Superview?.Window; }
		}

		public void AddSubview (NSView aView)
		{
			aView.RemoveFromSuperview ();
			aView.Superview = this;
			subviews.Add (aView);
		}

		public void RemoveFromSuperview ()
		{
			if (Superview != null)
			{
				Superview.subviews.Remove (this);
				Superview = null;
			}
		}
	}
}
