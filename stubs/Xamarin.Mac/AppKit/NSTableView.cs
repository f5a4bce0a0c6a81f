// Stands in for the macOS host (Xamarin.Mac): AppKit.NSTableView and NSTableColumn; keeps the cell views its delegate gives, as AppKit does.
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public string Identifier { get; set; }
		public string Title { get; set; }
	}

	public class NSTableView : NSControl
	{
		// One shown row: its item (outline views), its depth and one cell view per column.
		internal class Row
		{
			public NSObject Item;
			public int Depth;
			public NSView[] Cells;
		}

		internal List<NSTableColumn> columns = new List<NSTableColumn> ();
		internal List<Row> rows = new List<Row> ();
		internal List<int> selection = new List<int> ();
		NSTableViewDataSource dataSource;
		NSTableViewDelegate tableDelegate;

		public NSTableViewDataSource DataSource
		{
			get { return dataSource; }
			set { dataSource = value; ReloadData (); }
		}

		public NSTableViewDelegate Delegate
		{
			get { return tableDelegate; }
			set { tableDelegate = value; ReloadData (); }
		}

		public NSIndexSet SelectedRows
		{
			get { return new NSIndexSet (selection); }
		}

		public NSTableColumn[] TableColumns ()
		{
			return columns.ToArray ();
		}

		public virtual void ReloadData ()
		{
			rows.Clear ();
			int count = dataSource == null ? 0 : (int)dataSource.GetRowCount (this);
			for (int i = 0; i < count; i++)
			{
				rows.Add (new Row { Cells = columns.Select (c => tableDelegate?.GetViewForItem (this, c, i)).ToArray () });
			}
			selection.RemoveAll (r => r >= rows.Count);
		}
	}
}
