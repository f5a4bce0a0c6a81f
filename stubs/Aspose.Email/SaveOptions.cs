// Replaces Aspose.Email's save options: which file MailMessage.Save writes (EML, Outlook MSG, HTML, MHT) and how.
using System;

namespace Aspose.Email
{
	public class SaveOptions
	{
		internal SaveOptions ()
		{
		}

		// the MIME message as it is
		public static SaveOptions DefaultEml
		{
			get { return new SaveOptions (); }
		}
	}

	public enum MailMessageSaveType
	{
		OutlookMessageFormatUnicode
	}

	public class MsgSaveOptions : SaveOptions
	{
		public MsgSaveOptions (MailMessageSaveType saveType)
		{
		}

		// keep the mail's own sent date instead of the time of saving
		public bool PreserveOriginalDates { get; set; }
	}

	[Flags]
	public enum HtmlFormatOptions
	{
		WriteHeader = 1,
		RenderCalendarEvent = 2
	}

	public class HtmlSaveOptions : SaveOptions
	{
		public HtmlSaveOptions ()
		{
		}

		public HtmlFormatOptions HtmlFormatOptions { get; set; }
		// the page is always written as UTF-8 with a meta charset, whatever the mail's own charsets
		public bool CheckBodyContentEncoding { get; set; }
	}

	[Flags]
	public enum MhtFormatOptions
	{
		WriteHeader = 1,
		RenderInlineAttachments = 2
	}

	public class MhtSaveOptions : SaveOptions
	{
		public MhtSaveOptions ()
		{
		}

		public MhtFormatOptions MhtFormatOptions { get; set; }
		// the page is always written as UTF-8, whatever the mail's own charsets
		public bool CheckBodyContentEncoding { get; set; }
	}
}
