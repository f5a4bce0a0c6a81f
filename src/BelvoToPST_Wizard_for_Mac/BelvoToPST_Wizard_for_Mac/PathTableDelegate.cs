// Delegate of the fileFolders table: each row shows the path of one chosen file or folder.
using System;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class PathTableDelegate : NSTableViewDelegate
	{
		PathTableDataSource DataSource;

		public PathTableDelegate(PathTableDataSource datasource)
		{
			DataSource = datasource;
		}

		/// <summary>
		/// Builds a new label on every call, with no view reuse; row must index DataSource.Paths,
		/// or this throws.
		/// </summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSTextField view = new NSTextField
			{
				Editable = false,
				Bordered = false,
				DrawsBackground = false,
				StringValue = DataSource.Paths[(int)row].FullPath
			};
			return view;
		}
	}
}
