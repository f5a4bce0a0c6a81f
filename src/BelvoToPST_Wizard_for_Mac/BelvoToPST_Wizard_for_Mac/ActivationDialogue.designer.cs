// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace DorlaNex
{
	[Register ("ActivationDialogue")]
	partial class ActivationDialogue
	{
		[Outlet]
		AppKit.NSButton activateBtn { get; set; }

		[Outlet]
		AppKit.NSTextField licenseKey { get; set; }

		[Action ("activateClick:")]
		partial void activateClick (Foundation.NSObject sender);

		[Action ("cancelClick:")]
		partial void cancelClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (activateBtn != null) {
				activateBtn.Dispose ();
				activateBtn = null;
			}

			if (licenseKey != null) {
				licenseKey.Dispose ();
				licenseKey = null;
			}
		}
	}
}
