// Replaces Aspose.Email's MailMessage: a mail held as a MimeKit MimeMessage, saved as EML, Outlook MSG, HTML or MHT.
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
	public class MailMessage
	{
		internal MimeMessage Mime { get; }

		internal MailMessage (MimeMessage mime)
		{
			Mime = mime;
		}

		public MailAddressCollection From
		{
			get { return new MailAddressCollection (Mime.From); }
		}

		public MailAddressCollection To
		{
			get { return new MailAddressCollection (Mime.To); }
		}

		public MailAddressCollection CC
		{
			get { return new MailAddressCollection (Mime.Cc); }
		}

		// the regular attachments; inline parts (images the HTML body shows) are not among them
		public AttachmentCollection Attachments
		{
			get
			{
				AttachmentCollection attachments = new AttachmentCollection ();
				foreach (MimeEntity part in Mime.BodyParts)
				{
					if (part.IsAttachment)
					{
						attachments.Add (new Attachment (part));
					}
				}
				return attachments;
			}
		}

		// the charset of the text bodies; setting it re-encodes them in that charset
		public Encoding BodyEncoding
		{
			get
			{
				TextPart body = Mime.BodyParts.OfType<TextPart> ().FirstOrDefault (part => !part.IsAttachment);
				return body == null ? null : body.ContentType.CharsetEncoding;
			}
			set
			{
				foreach (TextPart part in Mime.BodyParts.OfType<TextPart> ().Where (part => !part.IsAttachment).ToList ())
				{
					part.SetText (value, part.Text);
				}
			}
		}

		public void Save (string path, SaveOptions options)
		{
			if (options is MsgSaveOptions msg)
			{
				MsgWriter.Save (Mime, path, msg.PreserveOriginalDates);
			}
			else if (options is HtmlSaveOptions html)
			{
				File.WriteAllText (path, HtmlWriter.Page (Mime, (html.HtmlFormatOptions & HtmlFormatOptions.WriteHeader) != 0), new UTF8Encoding (false));
			}
			else if (options is MhtSaveOptions mht)
			{
				HtmlWriter.SaveMht (Mime, path, (mht.MhtFormatOptions & MhtFormatOptions.WriteHeader) != 0, (mht.MhtFormatOptions & MhtFormatOptions.RenderInlineAttachments) != 0);
			}
			else
			{
				Mime.WriteTo (path);
			}
		}
	}
}
