namespace DorlaNex
{
	public class SelectedPath
	{
		public string MBOXPath;
		public string SourcePath;
		public bool isFolder;

		public SelectedPath (string path, string name, bool folder)
		{
			MBOXPath = path;
			SourcePath = name;
			isFolder = folder;
		}
	}
}
