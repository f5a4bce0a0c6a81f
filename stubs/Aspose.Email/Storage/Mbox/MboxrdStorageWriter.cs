// Replaces Aspose.Email's MboxrdStorageWriter: writes mails to an mboxrd stream, a "From " separator line before each
// and a '>' more before every line that matches ^>*From .
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
	public class MboxrdStorageWriter : IDisposable
	{
		readonly Stream stream;
		readonly bool leaveOpen;

		public MboxrdStorageWriter (Stream stream, bool leaveOpen)
		{
			this.stream = stream;
			this.leaveOpen = leaveOpen;
		}

		public void WriteMessage (MailMessage message)
		{
			MimeMessage mime = message.Mime;
			MailboxAddress sender = mime.From.Mailboxes.FirstOrDefault () ?? mime.Sender;
			string address = sender == null || string.IsNullOrEmpty (sender.Address) ? "MAILER-DAEMON" : sender.Address.Replace (" ", "");
			DateTime date = (mime.Date == DateTimeOffset.MinValue ? DateTimeOffset.UtcNow : mime.Date).UtcDateTime;
			string separator = "From " + address + " " + date.ToString ("ddd MMM ", CultureInfo.InvariantCulture) + date.Day.ToString ().PadLeft (2) + date.ToString (" HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n";
			byte[] line = Encoding.ASCII.GetBytes (separator);
			stream.Write (line, 0, line.Length);

			FormatOptions format = FormatOptions.Default.Clone ();
			format.NewLineFormat = NewLineFormat.Unix;
			byte[] data;
			using (MemoryStream text = new MemoryStream ())
			{
				mime.WriteTo (format, text);
				data = text.ToArray ();
			}
			int start = 0;
			while (start < data.Length)
			{
				int end = Array.IndexOf (data, (byte)'\n', start);
				if (end < 0)
				{
					end = data.Length - 1;
				}
				if (IsFromLine (data, start))
				{
					stream.WriteByte ((byte)'>');
				}
				stream.Write (data, start, end - start + 1);
				start = end + 1;
			}
			if (data.Length == 0 || data[data.Length - 1] != '\n')
			{
				stream.WriteByte ((byte)'\n');
			}
			stream.WriteByte ((byte)'\n');
		}

		// whether the line starting at start matches ^>*From 
		internal static bool IsFromLine (byte[] data, int start)
		{
			int i = start;
			while (i < data.Length && data[i] == '>')
			{
				i++;
			}
			return i + 5 <= data.Length && data[i] == 'F' && data[i + 1] == 'r' && data[i + 2] == 'o' && data[i + 3] == 'm' && data[i + 4] == ' ';
		}

		public void Dispose ()
		{
			stream.Flush ();
			if (!leaveOpen)
			{
				stream.Dispose ();
			}
		}
	}
}
