// Part of the Aspose.Email replacement: which MimeKit parts of a mail are its attachments (regular and inline), their names and bytes.
using System.IO;
using MimeKit;

namespace Aspose.Email
{
	internal static class MimeParts
	{
		// every leaf of the mail but its text and HTML bodies: attachments, inline images, attached mails
		internal static bool IsAttachmentPart (MimeEntity entity)
		{
			if (entity.IsAttachment || entity is MessagePart)
			{
				return true;
			}
			MimePart part = entity as MimePart;
			return part != null && !(part is TextPart && part.FileName == null);
		}

		internal static string Name (MimeEntity entity)
		{
			MimePart part = entity as MimePart;
			string name = part != null ? part.FileName : (entity.ContentDisposition?.FileName ?? entity.ContentType.Name);
			if (string.IsNullOrEmpty (name))
			{
				string extension;
				if (!MimeTypes.TryGetExtension (entity.ContentType.MimeType, out extension))
				{
					extension = "";
				}
				name = "attachment" + extension;
			}
			return name;
		}

		internal static void Save (MimeEntity entity, string path)
		{
			using (FileStream file = File.Create (path))
			{
				if (entity is MimePart part && part.Content != null)
				{
					part.Content.DecodeTo (file);
				}
				else if (entity is MessagePart message && message.Message != null)
				{
					message.Message.WriteTo (file);
				}
			}
		}
	}
}
