// Replaces Aspose.Email's FolderInfo: a folder of the PST stand-in (a directory of its ZIP container, see PersonalStorage.cs).
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
	public class FolderInfo
	{
		readonly PersonalStorage storage;
		readonly FolderInfo parent;
		// the directory's entry name ("Inbox/Sub/"), "" for the root
		readonly string path;
		readonly List<FolderInfo> subFolders = new List<FolderInfo> ();
		internal readonly List<string> items = new List<string> ();
		internal string containerClass;

		public FolderInfo ()
		{
			path = "";
		}

		internal FolderInfo (PersonalStorage storage, FolderInfo parent, string path, string displayName)
		{
			this.storage = storage;
			this.parent = parent;
			this.path = path;
			DisplayName = displayName;
		}

		public string DisplayName { get; }

		public string ContainerClass
		{
			get { return string.IsNullOrEmpty (containerClass) ? "IPF.Note" : containerClass; }
		}

		public int ContentCount
		{
			get { return items.Count; }
		}

		public bool HasSubFolders
		{
			get { return subFolders.Count > 0; }
		}

		public List<FolderInfo> GetSubFolders ()
		{
			return new List<FolderInfo> (subFolders);
		}

		// null when there is none of that name
		public FolderInfo GetSubFolder (string name)
		{
			foreach (FolderInfo folder in subFolders)
			{
				if (folder.DisplayName == name)
				{
					return folder;
				}
			}
			return null;
		}

		internal FolderInfo NewSubFolder (string name)
		{
			FolderInfo folder = new FolderInfo (storage, this, path + name + "/", name);
			subFolders.Add (folder);
			return folder;
		}

		public FolderInfo AddSubFolder (string name)
		{
			return AddSubFolder (name, null);
		}

		public FolderInfo AddSubFolder (string name, string containerClass)
		{
			FolderInfo folder = GetSubFolder (name) ?? NewSubFolder (name);
			storage.Write (folder.path, new byte[0]);
			if (containerClass != null)
			{
				folder.containerClass = containerClass;
				storage.Write (folder.path + ".container", Encoding.UTF8.GetBytes (containerClass));
			}
			return folder;
		}

		// stores the item under a new name as .eml, .vcf or .ics by its kind
		public void AddMessage (MapiMessage message)
		{
			string name;
			int number = items.Count + 1;
			do
			{
				name = path + "item" + number + message.ItemExtension;
				number++;
			}
			while (storage.Contains (name));
			storage.Write (name, message.GetData ());
			items.Add (name);
		}

		public MessageInfoCollection GetContents ()
		{
			MessageInfoCollection contents = new MessageInfoCollection ();
			foreach (string name in items)
			{
				contents.Add (new MessageInfo (storage, name));
			}
			return contents;
		}

		// the display names from the top folder down, joined by '\' ("Inbox\Sub"); "" for the root
		public string RetrieveFullPath ()
		{
			if (parent == null)
			{
				return "";
			}
			string above = parent.RetrieveFullPath ();
			return above.Length == 0 ? DisplayName : above + "\\" + DisplayName;
		}
	}
}
