// Replaces Aspose.Email's Attachment and AttachmentCollection: a MailMessage's regular (non-inline) MimeKit attachment parts.
using System.Collections.Generic;
using MimeKit;

namespace Aspose.Email
{
	public class Attachment
	{
		readonly MimeEntity part;

		/// <summary>
		/// Internal only here; Aspose.Email's Attachment has public constructors.
		/// </summary>
		internal Attachment (MimeEntity part)
		{
			this.part = part;
		}

		public string Name
		{
			get { return MimeParts.Name (part); }
		}

		public System.Net.Mime.ContentType ContentType
		{
			get { return new System.Net.Mime.ContentType (part.ContentType.MimeType); }
		}

		public void Save (string path)
		{
			MimeParts.Save (part, path);
		}
	}

	public class AttachmentCollection : List<Attachment>
	{
	}
}
