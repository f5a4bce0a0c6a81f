/*
 * A node of the Tab2Table outline tree: its children live in Tab2TableList, and State holds its
 * check mark, which Tab2TableDelegate sets to 2 for on and 0 for off.
 */
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace DorlaNex
{
	public class Node : NSObject
	{
		public string Name;
		public string Tag;
		public string FullPath;
		public int MSGCount;
		public string Type;
		public string PST;
		public string ContainerClass;
		public Node Parent;
		public int State;
		public List<Node> Tab2TableList = new List<Node> ();

		public Node (string name, string tag, string fullPath, int msgCount, string type, string pst, string containerClass)
		{
			Name = name;
			Tag = tag;
			FullPath = fullPath;
			MSGCount = msgCount;
			Type = type;
			PST = pst;
			ContainerClass = containerClass;
		}

		// every node below this one, so that expanding them shows the whole tree
		public List<Node> leaf
		{
			// Depth-first, with each child before its own descendants: for children A (which has
			// child A1) and B, this gives A, A1, B.
			get { return Tab2TableList.SelectMany (node => new[] { node }.Concat (node.leaf)).ToList (); }
		}

		public bool IsItemGroup
		{
			get { return Tab2TableList.Count > 0; }
		}
	}
}
