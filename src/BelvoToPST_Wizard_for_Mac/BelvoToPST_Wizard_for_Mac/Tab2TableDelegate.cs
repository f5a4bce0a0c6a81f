// Delegate of the Tab2Table outline: each row is a checkbox with the node's name; clicking it checks or unchecks the node and all below it.
using System;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public class Tab2TableDelegate : NSOutlineViewDelegate
	{
		Tab2TableDataSource DataSource;

		public Tab2TableDelegate(Tab2TableDataSource datasource)
		{
			DataSource = datasource;
		}

		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			Node node = (Node)item;
			NSButton check = new NSButton();
			check.SetButtonType(NSButtonType.Switch);
			check.Title = node.Name;
			check.State = node.State == 2 ? NSCellStateValue.On : NSCellStateValue.Off;
			check.Activated += (sender, e) =>
			{
				SetState(node, check.State == NSCellStateValue.On ? 2 : 0);
				outlineView.ReloadData();
			};
			return check;
		}

		void SetState(Node node, int state)
		{
			node.State = state;
			for (int i = 0; i < node.Tab2TableList.Count; i++)
			{
				SetState(node.Tab2TableList[i], state);
			}
		}
	}
}
