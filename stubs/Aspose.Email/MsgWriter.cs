// Part of the Aspose.Email replacement: an Outlook .msg of a mail, written with MsgKit.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email
{
	internal static class MsgWriter
	{
		internal static void Save (MimeMessage mime, string path, bool preserveDates)
		{
			MailboxAddress from = mime.From.Mailboxes.FirstOrDefault ();
			MsgKit.Sender sender = new MsgKit.Sender (from == null ? "" : from.Address, from == null ? "" : (from.Name ?? ""));
			using (MsgKit.Email email = new MsgKit.Email (sender, mime.Subject ?? ""))
			{
				foreach (MailboxAddress to in mime.To.Mailboxes)
				{
					email.Recipients.AddTo (to.Address, to.Name ?? "");
				}
				foreach (MailboxAddress cc in mime.Cc.Mailboxes)
				{
					email.Recipients.AddCc (cc.Address, cc.Name ?? "");
				}
				email.BodyText = mime.TextBody;
				email.BodyHtml = mime.HtmlBody;
				if (preserveDates && mime.Date != DateTimeOffset.MinValue)
				{
					email.SentOn = mime.Date.UtcDateTime;
					email.ReceivedOn = mime.Date.UtcDateTime;
				}
				else
				{
					email.SentOn = DateTime.UtcNow;
				}
				foreach (MimeEntity part in mime.BodyParts)
				{
					if (MimeParts.IsAttachmentPart (part))
					{
						MemoryStream data = new MemoryStream ();
						if (part is MimePart mimePart && mimePart.Content != null)
						{
							mimePart.Content.DecodeTo (data);
						}
						else if (part is MessagePart message && message.Message != null)
						{
							message.Message.WriteTo (data);
						}
						data.Position = 0;
						bool inline = !part.IsAttachment && part.ContentId != null;
						email.Attachments.Add (data, MimeParts.Name (part), -1, inline, inline ? part.ContentId : "");
					}
				}
				email.Save (path);
			}
		}
	}
}
