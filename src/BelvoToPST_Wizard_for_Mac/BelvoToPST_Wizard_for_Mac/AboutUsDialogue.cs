// The About sheet (segue "aboutus"): shows the product name and closes through its Presentor.
using System;
using AppKit;
using Foundation;

namespace DorlaNex
{
	public partial class AboutUsDialogue : NSViewController
	{
		public ViewController Presentor { get; set; }

		public AboutUsDialogue(IntPtr handle) : base(handle)
		{
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			// A productType of "2" picks the personal name and "3" the business one; any other
			// value, null included, falls through to the demo name.
			if (variables.productType == "2")
			{
				productName.StringValue = variables.personalProductName;
			}
			else if (variables.productType == "3")
			{
				productName.StringValue = variables.businessProductName;
			}
			else
			{
				productName.StringValue = variables.demoProductName;
			}
		}

		partial void closeClick(NSObject sender)
		{
			// Presentor must be set before the sheet is shown, or this throws.
			Presentor.DismissViewController(this);
		}
	}
}
