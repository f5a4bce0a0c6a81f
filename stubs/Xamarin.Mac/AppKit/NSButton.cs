// Stands in for the macOS host (Xamarin.Mac): AppKit.NSButton (push button, checkbox, radio), NSButtonCell and their enums.
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSCellStateValue
	{
		Mixed = -1,
		Off = 0,
		On = 1
	}

	public enum NSButtonType
	{
		Switch = 3,
		Radio = 4,
		MomentaryPushIn = 7
	}

	public class NSButtonCell : NSObject
	{
	}

	public class NSButton : NSControl
	{
		internal NSButtonType buttonType = NSButtonType.MomentaryPushIn;
		internal string segueIdentifier;
		internal string segueDestination;
		internal NSViewController segueSource;

		public NSButton ()
		{
		}

		public NSButton (CGRect frameRect) : base (frameRect)
		{
		}

		public string Title { get; set; } = "";

		/// <summary>
		/// Mixed is kept here even without AllowsMixedState; AppKit turns it into On.
		/// </summary>
		public NSCellStateValue State { get; set; }

		public bool AllowsMixedState { get; set; }

		public void SetButtonType (NSButtonType type)
		{
			buttonType = type;
		}
	}
}
