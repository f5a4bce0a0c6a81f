// Data source of the ExportTable: one row for each PST of the running export.
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class ExportTableDataSource : NSTableViewDataSource
	{
		public List<ExportTable> ExportList = new List<ExportTable>();

		public ExportTableDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return ExportList.Count;
		}
	}
}
