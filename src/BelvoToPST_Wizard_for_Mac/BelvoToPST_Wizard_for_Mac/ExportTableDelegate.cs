// Delegate of the ExportTable: the cell of each column (PST File, Emails, Contacts, Calendars, Tasks, Status) of a row.
using System;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class ExportTableDelegate : NSTableViewDelegate
	{
		/// <summary>
		/// The same object as the table's data source, so rows added to its ExportList show on the
		/// next reload.
		/// </summary>
		ExportTableDataSource DataSource;

		public ExportTableDelegate(ExportTableDataSource datasource)
		{
			DataSource = datasource;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// The row index comes from the table and must lie within ExportList.
			ExportTable item = DataSource.ExportList[(int)row];
			string text = "";
			// Columns are matched by their header title, so a column whose title matches none of
			// these gets empty cells.
			switch (tableColumn.Title)
			{
				case "PST File":
					text = item.PSTFile;
					break;
				case "Emails":
					text = item.Emails;
					break;
				case "Contacts":
					text = item.Contacts;
					break;
				case "Calendars":
					text = item.Calendars;
					break;
				case "Tasks":
					text = item.Tasks;
					break;
				case "Status":
					text = item.Status;
					break;
			}
			// A new read-only label is built for every call, and a null property shows as blank.
			NSTextField view = new NSTextField
			{
				Editable = false,
				Bordered = false,
				DrawsBackground = false,
				StringValue = text ?? ""
			};
			return view;
		}
	}
}
