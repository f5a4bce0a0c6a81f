// Stands in for the macOS host (Xamarin.Mac): AppKit.NSPopUpButton and its NSMenuItem entries.
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
	public class NSMenuItem : NSObject
	{
		public string Title { get; set; }
	}

	public class NSPopUpButton : NSButton
	{
		internal List<NSMenuItem> items = new List<NSMenuItem> ();
		internal int selected = -1;

		public NSMenuItem SelectedItem
		{
			get { return selected >= 0 ? items[selected] : null; }
		}

		public nint IndexOfSelectedItem
		{
			get { return selected; }
		}

		public void RemoveAllItems ()
		{
			items.Clear ();
			selected = -1;
		}

		public void AddItem (string title)
		{
			// A duplicate title stays here; AppKit removes the older item first.
			items.Add (new NSMenuItem { Title = title });
			if (selected < 0)
			{
				selected = 0;
			}
		}
	}
}
