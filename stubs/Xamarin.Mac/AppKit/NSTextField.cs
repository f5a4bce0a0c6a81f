// Stands in for the macOS host (Xamarin.Mac): AppKit.NSTextField (label or editable field) and NSSecureTextField.
using CoreGraphics;

namespace AppKit
{
	public class NSTextField : NSControl
	{
		public NSTextField ()
		{
		}

		public NSTextField (CGRect frameRect) : base (frameRect)
		{
		}

		public bool Editable { get; set; } = true;
		public bool Bordered { get; set; } = true;
		public bool Selectable { get; set; } = true;
		public bool DrawsBackground { get; set; } = true;
	}

	public class NSSecureTextField : NSTextField
	{
		public NSSecureTextField ()
		{
		}

		public NSSecureTextField (CGRect frameRect) : base (frameRect)
		{
		}
	}
}
