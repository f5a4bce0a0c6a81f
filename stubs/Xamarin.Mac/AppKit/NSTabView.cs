// Stands in for the macOS host (Xamarin.Mac): AppKit.NSTabView and NSTabViewItem; only the selected item's view is shown.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSTabViewItem : NSObject
	{
		public string Label { get; set; }
		public NSView View { get; set; }
	}

	public class NSTabView : NSView
	{
		List<NSTabViewItem> items = new List<NSTabViewItem> ();

		public NSTabViewItem[] Items
		{
			get { return items.ToArray (); }
		}

		public NSTabViewItem Selected { get; private set; }

		public void Add (NSTabViewItem tabViewItem)
		{
			items.Add (tabViewItem);
			if (Selected == null)
			{
				Select (tabViewItem);
			}
		}

		public void Select (NSTabViewItem tabViewItem)
		{
			if (Selected?.View != null)
			{
				Selected.View.RemoveFromSuperview ();
			}
			Selected = tabViewItem;
			if (Selected.View != null)
			{
				AddSubview (Selected.View);
			}
		}
	}
}
