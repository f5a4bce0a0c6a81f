// Part of the Aspose.Email replacement: the HTML page of a mail (header block above its body) and its MHTML form, built with MimeKit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email
{
	internal static class HtmlWriter
	{
		internal static string Page (MimeMessage mime, bool header)
		{
			string html = mime.HtmlBody;
			string styles = "";
			string content;
			if (html != null)
			{
				Match body = Regex.Match (html, @"<body[^>]*>(.*?)(</body>|$)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				content = body.Success ? body.Groups[1].Value : html;
				if (body.Success)
				{
					foreach (Match style in Regex.Matches (html.Substring (0, body.Index), @"<style[^>]*>.*?</style>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
					{
						styles += style.Value + "\n";
					}
				}
			}
			else
			{
				content = Encode (mime.TextBody ?? "").Replace ("\r\n", "\n").Replace ("\n", "<br>\n");
			}

			StringBuilder page = new StringBuilder ();
			page.Append ("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n");
			page.Append ("<title>" + Encode (mime.Subject ?? "") + "</title>\n");
			page.Append (styles);
			page.Append ("</head>\n<body>\n");
			if (header)
			{
				string sent = mime.Date == DateTimeOffset.MinValue ? "" : mime.Date.LocalDateTime.ToString ("dddd, MMMM d, yyyy h:mm tt", CultureInfo.InvariantCulture);
				page.Append ("<div style=\"font-family: Arial, sans-serif; font-size: 10pt;\">\n");
				page.Append ("<b>From:</b> " + Encode (Addresses (mime.From)) + "<br>\n");
				page.Append ("<b>Sent:</b> " + Encode (sent) + "<br>\n");
				page.Append ("<b>To:</b> " + Encode (Addresses (mime.To)) + "<br>\n");
				page.Append ("<b>Cc:</b> " + Encode (Addresses (mime.Cc)) + "<br>\n");
				page.Append ("<b>Subject:</b> " + Encode (mime.Subject ?? "") + "<br>\n");
				page.Append ("</div>\n<hr>\n");
			}
			page.Append (content);
			page.Append ("\n</body>\n</html>\n");
			return page.ToString ();
		}

		// multipart/related: the page first, then the parts it can show by Content-ID
		internal static void SaveMht (MimeMessage mime, string path, bool header, bool inlineParts)
		{
			TextPart root = new TextPart ("html");
			root.SetText (Encoding.UTF8, Page (mime, header));
			MultipartRelated related = new MultipartRelated ();
			related.Root = root;
			if (inlineParts)
			{
				foreach (MimeEntity part in mime.BodyParts)
				{
					if (part.ContentId != null && MimeParts.IsAttachmentPart (part))
					{
						related.Add (part);
					}
				}
			}

			MimeMessage mht = new MimeMessage ();
			mht.From.AddRange (mime.From);
			mht.To.AddRange (mime.To);
			mht.Cc.AddRange (mime.Cc);
			mht.Subject = mime.Subject ?? "";
			if (mime.Date != DateTimeOffset.MinValue)
			{
				mht.Date = mime.Date;
			}
			mht.Body = related;
			mht.WriteTo (path);
		}

		static string Addresses (InternetAddressList list)
		{
			return string.Join ("; ", list.Mailboxes.Select (mailbox => string.IsNullOrEmpty (mailbox.Name) ? mailbox.Address : mailbox.Name + " <" + mailbox.Address + ">"));
		}

		static string Encode (string text)
		{
			return text.Replace ("&", "&amp;").Replace ("<", "&lt;").Replace (">", "&gt;").Replace ("\"", "&quot;");
		}
	}
}
