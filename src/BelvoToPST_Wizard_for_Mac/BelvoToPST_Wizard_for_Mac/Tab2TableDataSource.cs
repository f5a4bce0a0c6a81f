// Data source of the Tab2Table outline: the tree of chosen folders, PSTs and PST folders, from the root Node.
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class Tab2TableDataSource : NSOutlineViewDataSource
	{
		public List<Node> Tab2TableList = new List<Node>();

		public Tab2TableDataSource()
		{
		}

		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				return Tab2TableList.Count;
			}
			return ((Node)item).Tab2TableList.Count;
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			if (item == null)
			{
				return Tab2TableList[(int)childIndex];
			}
			return ((Node)item).Tab2TableList[(int)childIndex];
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				return Tab2TableList.Count > 0;
			}
			return ((Node)item).IsItemGroup;
		}
	}
}
