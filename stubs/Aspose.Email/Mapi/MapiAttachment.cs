// Replaces Aspose.Email's MapiAttachment and MapiAttachmentCollection: one attachment or inline part of a mail, from its MimeKit part.
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace Aspose.Email.Mapi
{
	public class MapiAttachment
	{
		readonly MimeEntity part;

		internal MapiAttachment (MimeEntity part)
		{
			this.part = part;
			string name = MimeParts.Name (part);
			LongFileName = name;
			FileName = name;
			DisplayName = name;
			string extension = Path.GetExtension (name);
			Extension = extension.Length > 0 ? extension : null;
			MimeTag = part.ContentType.MimeType;
			if (part.ContentId != null)
			{
				Properties.Add (MapiPropertyTag.PR_ATTACH_CONTENT_ID_W, new MapiProperty (part.ContentId));
			}
		}

		public string LongFileName { get; }
		public string FileName { get; }
		public string DisplayName { get; }
		// with its dot (".png"), null when the name has none
		public string Extension { get; }
		public string MimeTag { get; }
		public MapiPropertyCollection Properties { get; } = new MapiPropertyCollection ();

		public void Save (string path)
		{
			MimeParts.Save (part, path);
		}
	}

	public class MapiAttachmentCollection : List<MapiAttachment>
	{
	}
}
