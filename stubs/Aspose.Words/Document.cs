// Replaces Aspose.Words' Document: reads the mail's HTML page (header block and body) as lines of text and saves them as PDF or RTF (Word's .doc) through iTextSharp.LGPLv2.Core, or as plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.rtf;

namespace Aspose.Words
{
	public class Document
	{
		static readonly Regex Hidden = new Regex ("<!--.*?-->|<(script|style|head|title)\\b.*?</\\1\\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		static readonly Regex Tag = new Regex ("<(/?)([a-zA-Z][a-zA-Z0-9]*)[^>]*>|<[!?][^>]*>");
		static readonly HashSet<string> Blocks = new HashSet<string> {
			"p", "div", "tr", "li", "ul", "ol", "dl", "dt", "dd", "h1", "h2", "h3", "h4", "h5", "h6", "table", "hr",
			"blockquote", "address", "center", "section", "article", "header", "footer", "caption"
		};
		// DejaVu Sans (Debian's fonts-dejavu-core) shows any script; without it PDFs fall back to Helvetica, Western text only
		const string UnicodeFont = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

		List<string> lines = new List<string> ();

		/// <summary>
		/// This stub reads whatever the stream holds as HTML and reduces it to plain lines;
		/// Aspose.Words loads many formats and keeps formatting, tables and images, none of which
		/// survive here.
		/// </summary>
		public Document (Stream stream, LoadOptions loadOptions)
		{
			// the app hands over the stream positioned after its last write: the page starts at the beginning
			if (stream.CanSeek)
				stream.Position = 0;
			StreamReader reader = new StreamReader (stream, loadOptions.Encoding ?? Encoding.UTF8);
			ReadHtml (reader.ReadToEnd ());
		}

		public void Save (string fileName, SaveFormat saveFormat)
		{
			if (saveFormat == SaveFormat.Text)
			{
				File.WriteAllText (fileName, string.Join (Environment.NewLine, lines) + Environment.NewLine);
				return;
			}
			iTextSharp.text.Document document = new iTextSharp.text.Document (PageSize.A4, 72, 72, 72, 72);
			Font font;
			FileStream file = new FileStream (fileName, FileMode.Create);
			if (saveFormat == SaveFormat.Pdf)
			{
				PdfWriter.GetInstance (document, file);
				if (File.Exists (UnicodeFont))
					font = new Font (BaseFont.CreateFont (UnicodeFont, BaseFont.IDENTITY_H, BaseFont.EMBEDDED), 11);
				else
					font = new Font (BaseFont.CreateFont (BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED), 11);
			}
			else
			{
				// This stub writes RTF for SaveFormat.Doc, whereas Aspose.Words writes a Word
				// 97-2003 binary document for that format.
				RtfWriter2.GetInstance (document, file);
				font = new Font (Font.HELVETICA, 11);
			}
			document.Open ();
			foreach (string line in lines)
			{
				document.Add (new Paragraph (line.Length > 0 ? line : " ", font));
			}
			if (lines.Count == 0)
				document.Add (new Paragraph (" ", font));
			document.Close ();
		}

		void ReadHtml (string html)
		{
			html = Hidden.Replace (html, "");
			StringBuilder line = new StringBuilder ();
			int pre = 0;
			int at = 0;
			foreach (Match tag in Tag.Matches (html))
			{
				AddText (html.Substring (at, tag.Index - at), line, pre > 0);
				at = tag.Index + tag.Length;
				string name = tag.Groups[2].Value.ToLowerInvariant ();
				bool end = tag.Groups[1].Length > 0;
				if (name == "br")
				{
					EndLine (line, true);
				}
				else if (name == "pre")
				{
					EndLine (line, false);
					pre = end ? Math.Max (0, pre - 1) : pre + 1;
				}
				else if (Blocks.Contains (name))
				{
					EndLine (line, false);
				}
				else if (end && (name == "td" || name == "th"))
				{
					line.Append (' ');
				}
			}
			AddText (html.Substring (at), line, pre > 0);
			EndLine (line, false);
			while (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
				lines.RemoveAt (lines.Count - 1);
			while (lines.Count > 0 && lines[0].Length == 0)
				lines.RemoveAt (0);
		}

		void AddText (string text, StringBuilder line, bool pre)
		{
			if (pre)
			{
				string[] parts = text.Replace ("\r\n", "\n").Split ('\n');
				for (int i = 0; i < parts.Length; i++)
				{
					if (i > 0)
						EndLine (line, true);
					line.Append (Decode (parts[i]));
				}
				return;
			}
			text = Regex.Replace (text, "\\s+", " ");
			if (line.Length == 0 || line[line.Length - 1] == ' ')
				text = text.TrimStart (' ');
			line.Append (Decode (text));
		}

		static string Decode (string text)
		{
			return WebUtility.HtmlDecode (text).Replace ('\u00A0', ' ');
		}

		void EndLine (StringBuilder line, bool always)
		{
			string text = line.ToString ().TrimEnd ();
			if (text.Length > 0 || always)
				lines.Add (text);
			line.Clear ();
		}
	}
}
