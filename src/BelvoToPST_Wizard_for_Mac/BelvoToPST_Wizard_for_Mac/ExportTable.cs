// One row of the ExportTable: a PST being exported, its counts and its status.
using System;

namespace DorlaNex
{
	public class ExportTable
	{
		public string PSTFile { get; set; }
		public string Emails { get; set; }
		public string Contacts { get; set; }
		public string Calendars { get; set; }
		public string Tasks { get; set; }
		public string Status { get; set; }

		public ExportTable(string pstFile, string emails, string contacts, string calendars, string tasks, string status)
		{
			PSTFile = pstFile;
			Emails = emails;
			Contacts = contacts;
			Calendars = calendars;
			Tasks = tasks;
			Status = status;
		}
	}
}
