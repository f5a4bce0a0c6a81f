// Replaces Aspose.Email's MboxrdStorageReader: reads the mails of an mboxrd stream one by one with MimeKit's MimeParser,
// taking one '>' off every line that matches ^>+From .
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
	public class MboxrdStorageReader : IDisposable
	{
		readonly Stream stream;
		readonly bool leaveOpen;
		readonly MimeParser parser;

		public MboxrdStorageReader (Stream stream, bool leaveOpen)
		{
			this.stream = stream;
			this.leaveOpen = leaveOpen;
			parser = new MimeParser (stream, MimeFormat.Mbox);
		}

		// the next mail, null at the end
		public MailMessage ReadNextMessage ()
		{
			if (parser.IsEndOfStream)
			{
				return null;
			}
			MimeMessage mime;
			try
			{
				mime = parser.ParseMessage ();
			}
			catch (FormatException)
			{
				if (parser.IsEndOfStream)
				{
					return null;
				}
				throw;
			}
			return new MailMessage (Unquote (mime));
		}

		static MimeMessage Unquote (MimeMessage mime)
		{
			byte[] data;
			using (MemoryStream text = new MemoryStream ())
			{
				mime.WriteTo (text);
				data = text.ToArray ();
			}
			MemoryStream unquoted = new MemoryStream ();
			bool quoted = false;
			int start = 0;
			while (start < data.Length)
			{
				int end = Array.IndexOf (data, (byte)'\n', start);
				if (end < 0)
				{
					end = data.Length - 1;
				}
				int skip = 0;
				if (data[start] == '>' && MboxrdStorageWriter.IsFromLine (data, start))
				{
					skip = 1;
					quoted = true;
				}
				unquoted.Write (data, start + skip, end - start + 1 - skip);
				start = end + 1;
			}
			if (!quoted)
			{
				return mime;
			}
			unquoted.Position = 0;
			return MimeMessage.Load (unquoted);
		}

		public void Dispose ()
		{
			if (!leaveOpen)
			{
				stream.Dispose ();
			}
		}
	}
}
