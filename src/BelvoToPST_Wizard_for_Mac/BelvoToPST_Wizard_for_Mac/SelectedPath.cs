/*
 * One chosen path: its full path, its name and whether it is a folder.
 */
namespace DorlaNex
{
	public class SelectedPath
	{
		public string FullPath;
		public string Name;
		public bool isFolder;

		public SelectedPath (string path, string name, bool folder)
		{
			FullPath = path;
			Name = name;
			isFolder = folder;
		}
	}
}
