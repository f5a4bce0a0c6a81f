// Stands in for the macOS host (Xamarin.Mac): AppKit.NSOutlineView with its data source and delegate; shows the children of expanded items.
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSOutlineViewDataSource : NSObject
	{
		public virtual nint GetChildrenCount (NSOutlineView outlineView, NSObject item)
		{
			return 0;
		}

		public virtual NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			return null;
		}

		public virtual bool ItemExpandable (NSOutlineView outlineView, NSObject item)
		{
			return false;
		}
	}

	public class NSOutlineViewDelegate : NSObject
	{
		public virtual NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			return null;
		}
	}

	public class NSOutlineView : NSTableView
	{
		HashSet<NSObject> expanded = new HashSet<NSObject> (ReferenceEqualityComparer.Instance);
		NSOutlineViewDataSource dataSource;
		NSOutlineViewDelegate outlineDelegate;

		public new NSOutlineViewDataSource DataSource
		{
			get { return dataSource; }
			set { dataSource = value; ReloadData (); }
		}

		public new NSOutlineViewDelegate Delegate
		{
			get { return outlineDelegate; }
			set { outlineDelegate = value; ReloadData (); }
		}

		public void ExpandItem (NSObject item)
		{
			if (item != null && dataSource != null && dataSource.ItemExpandable (this, item))
			{
				expanded.Add (item);
				// Expanding rebuilds all rows and their cells here; AppKit only inserts the item's
				// children.
				ReloadData ();
			}
		}

		public override void ReloadData ()
		{
			rows.Clear ();
			if (dataSource != null)
			{
				AddChildren (null, 0);
			}
			selection.RemoveAll (r => r >= rows.Count);
		}

		void AddChildren (NSObject item, int depth)
		{
			int count = (int)dataSource.GetChildrenCount (this, item);
			for (int i = 0; i < count; i++)
			{
				NSObject child = dataSource.GetChild (this, i, item);
				// Every row's cell views are made at once; AppKit asks only for rows it shows.
				rows.Add (new Row { Item = child, Depth = depth, Cells = columns.Select (c => outlineDelegate?.GetView (this, c, child)).ToArray () });
				if (expanded.Contains (child) && dataSource.ItemExpandable (this, child))
				{
					AddChildren (child, depth + 1);
				}
			}
		}
	}
}
