// Stands in for the macOS host (Xamarin.Mac): AppKit.NSTableViewDataSource and NSTableViewDelegate, overridden by the app's tables.
using Foundation;

namespace AppKit
{
	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount (NSTableView tableView)
		{
			return 0;
		}
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			return null;
		}
	}
}
