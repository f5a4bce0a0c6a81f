// Data source of the fileFolders table: the files and folders chosen on the first tab.
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class PathTableDataSource : NSTableViewDataSource
	{
		public List<SelectedPath> Paths = new List<SelectedPath>();

		public PathTableDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return Paths.Count;
		}
	}
}
