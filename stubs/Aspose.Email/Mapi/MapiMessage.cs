// Replaces Aspose.Email's MapiMessage: one item of the PST stand-in, a mail (its MIME message, read with MimeKit), a contact (vCard) or an appointment (iCalendar).
using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using System.Net;
using System.Text.RegularExpressions;

namespace Aspose.Email.Mapi
{
	public class MapiMessage
	{
		readonly MimeMessage mime;
		// the item's stored bytes, null for a mail made from a MailMessage
		readonly byte[] data;
		MapiAttachmentCollection attachments;

		// ".eml", ".vcf" or ".ics": the kind of item and its entry's extension in the container
		internal string ItemExtension { get; }

		internal MapiMessage (byte[] data, string extension)
		{
			this.data = data;
			ItemExtension = extension.ToLowerInvariant ();
			if (ItemExtension == ".eml")
			{
				mime = MimeMessage.Load (new MemoryStream (data));
			}
			else
			{
				// a contact or appointment travels as a mail whose body is its vCard or iCalendar text
				mime = new MimeMessage ();
				mime.Headers.Remove (HeaderId.Date);
				mime.Subject = ReadSubject (ItemExtension, data);
				TextPart body = new TextPart (ItemExtension == ".vcf" ? "vcard" : "calendar");
				body.SetText (Encoding.UTF8, Encoding.UTF8.GetString (data));
				mime.Body = body;
			}
		}

		MapiMessage (MimeMessage mime)
		{
			this.mime = mime;
			ItemExtension = ".eml";
		}

		// the subject of a stored item without reading all of it: a mail's Subject header, a contact's display name, an appointment's summary
		internal static string ReadSubject (string extension, byte[] data)
		{
			switch (extension.ToLowerInvariant ())
			{
			case ".eml":
				return HeaderList.Load (new MemoryStream (data))[HeaderId.Subject] ?? "";
			case ".vcf":
				FolkerKinzel.VCards.VCard card = FolkerKinzel.VCards.Vcf.Parse (Encoding.UTF8.GetString (data)).FirstOrDefault ();
				return card?.DisplayNames?.FirstOrDefault (name => name != null)?.Value ?? "";
			default:
				Ical.Net.CalendarComponents.CalendarEvent appointment = Ical.Net.Calendar.Load (Encoding.UTF8.GetString (data))?.Events.FirstOrDefault ();
				return appointment?.Summary ?? "";
			}
		}

		// the bytes AddMessage stores: the item as it was read, or the mail's MIME
		internal byte[] GetData ()
		{
			if (data != null)
			{
				return data;
			}
			using (MemoryStream stream = new MemoryStream ())
			{
				mime.WriteTo (stream);
				return stream.ToArray ();
			}
		}

		public string Subject
		{
			get { return mime.Subject ?? ""; }
		}

		public string Body
		{
			get
			{
				if (mime.TextBody != null)
				{
					return mime.TextBody;
				}
				if (mime.HtmlBody == null)
				{
					return "";
				}
				// the HTML body's text: head, scripts and styles dropped, line breaks kept, tags stripped
				string text = Regex.Replace (mime.HtmlBody, @"<(head|script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				text = Regex.Replace (text, @"<br[^>]*>|</(p|div|tr|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
				return WebUtility.HtmlDecode (Regex.Replace (text, "<[^>]*>", "")).Trim ();
			}
		}

		public string BodyHtml
		{
			get { return mime.HtmlBody ?? ""; }
		}

		public BodyContentType BodyType
		{
			get { return mime.HtmlBody != null ? BodyContentType.Html : BodyContentType.PlainText; }
		}

		// the Date header in local time
		public DateTime DeliveryTime
		{
			get { return mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : mime.Date.LocalDateTime; }
		}

		public string SenderEmailAddress
		{
			get { return SenderSmtpAddress; }
		}

		public string SenderSmtpAddress
		{
			get
			{
				MailboxAddress sender = mime.From.Mailboxes.FirstOrDefault () ?? mime.Sender;
				return sender == null ? null : sender.Address;
			}
		}

		public string DisplayTo
		{
			get { return Display (mime.To); }
		}

		public string DisplayCc
		{
			get { return Display (mime.Cc); }
		}

		// attachments and inline parts alike
		public MapiAttachmentCollection Attachments
		{
			get
			{
				if (attachments == null)
				{
					attachments = new MapiAttachmentCollection ();
					foreach (MimeEntity part in mime.BodyParts)
					{
						if (MimeParts.IsAttachmentPart (part))
						{
							attachments.Add (new MapiAttachment (part));
						}
					}
				}
				return attachments;
			}
		}

		public MailMessage ToMailMessage (MailConversionOptions options)
		{
			return new MailMessage (mime);
		}

		public static MapiMessage FromMailMessage (MailMessage message, MapiConversionOptions options)
		{
			return new MapiMessage (message.Mime);
		}

		// a MapiContact for a contact, a MapiCalendar for an appointment, the message itself for a mail
		public object ToMapiMessageItem ()
		{
			if (ItemExtension == ".vcf")
			{
				return new MapiContact (Encoding.UTF8.GetString (data));
			}
			if (ItemExtension == ".ics")
			{
				return new MapiCalendar (Encoding.UTF8.GetString (data));
			}
			return this;
		}

		static string Display (InternetAddressList list)
		{
			return string.Join ("; ", list.Mailboxes.Select (mailbox => string.IsNullOrEmpty (mailbox.Name) ? mailbox.Address : mailbox.Name));
		}
	}
}
