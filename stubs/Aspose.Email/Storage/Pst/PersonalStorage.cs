// Replaces Aspose.Email's PersonalStorage: no served package reads or writes Outlook's PST format, so here a .pst/.ost is
// the stand-in container of DESIGN.md, a ZIP archive (System.IO.Compression) whose directories are the folders, whose
// ".container" entries name their container classes and whose *.eml, *.vcf and *.ics entries are the mails, contacts and appointments.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
	public enum FileFormatVersion
	{
		Unicode
	}

	public class PersonalStorage : IDisposable
	{
		readonly string path;
		// the archive's entries, in order, read whole into memory: the app opens one file many times and closes few
		readonly List<string> names = new List<string> ();
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]> ();
		bool changed;

		public FolderInfo RootFolder { get; }

		PersonalStorage (string path)
		{
			this.path = path;
			RootFolder = new FolderInfo (this, null, "", "");
		}

		public static PersonalStorage FromFile (string path)
		{
			return FromFile (path, true);
		}

		public static PersonalStorage FromFile (string path, bool writable)
		{
			PersonalStorage storage = new PersonalStorage (path);
			using (ZipArchive zip = ZipFile.OpenRead (path))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					using (Stream input = entry.Open ())
					{
						using (MemoryStream data = new MemoryStream ())
						{
							input.CopyTo (data);
							storage.Load (entry.FullName.Replace ('\\', '/'), data.ToArray ());
						}
					}
				}
			}
			return storage;
		}

		// an empty storage, written to path on Dispose
		public static PersonalStorage Create (string path, FileFormatVersion version)
		{
			PersonalStorage storage = new PersonalStorage (path);
			storage.changed = true;
			return storage;
		}

		// a folder appears from its directory entry or from any entry under it
		void Load (string name, byte[] data)
		{
			if (entries.ContainsKey (name))
			{
				return;
			}
			names.Add (name);
			entries.Add (name, data);
			int slash = name.LastIndexOf ('/');
			FolderInfo folder = RootFolder;
			foreach (string part in name.Substring (0, slash + 1).Split ('/', StringSplitOptions.RemoveEmptyEntries))
			{
				folder = folder.GetSubFolder (part) ?? folder.NewSubFolder (part);
			}
			string file = name.Substring (slash + 1);
			if (file == ".container")
			{
				folder.containerClass = Encoding.UTF8.GetString (data).Trim ();
			}
			else if (IsItem (file))
			{
				folder.items.Add (name);
			}
		}

		internal static bool IsItem (string file)
		{
			string extension = Path.GetExtension (file).ToLowerInvariant ();
			return extension == ".eml" || extension == ".vcf" || extension == ".ics";
		}

		internal bool Contains (string name)
		{
			return entries.ContainsKey (name);
		}

		internal byte[] Read (string name)
		{
			return entries[name];
		}

		internal void Write (string name, byte[] data)
		{
			if (!entries.ContainsKey (name))
			{
				names.Add (name);
			}
			entries[name] = data;
			changed = true;
		}

		public MapiMessage ExtractMessage (MessageInfo messageInfo)
		{
			return new MapiMessage (Read (messageInfo.EntryName), Path.GetExtension (messageInfo.EntryName));
		}

		// writes the archive back when folders or items were added
		public void Dispose ()
		{
			if (!changed)
			{
				return;
			}
			using (FileStream file = File.Create (path))
			{
				using (ZipArchive zip = new ZipArchive (file, ZipArchiveMode.Create))
				{
					foreach (string name in names)
					{
						using (Stream output = zip.CreateEntry (name).Open ())
						{
							output.Write (entries[name], 0, entries[name].Length);
						}
					}
				}
			}
			changed = false;
		}
	}
}
