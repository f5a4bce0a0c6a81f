// Stands in for the macOS host (Xamarin.Mac): AppKit.NSProgressIndicator, a bar or a spinner.
using Foundation;

namespace AppKit
{
	public class NSProgressIndicator : NSView
	{
		public double DoubleValue { get; set; }
		public double MinValue { get; set; }
		public double MaxValue { get; set; } = 100;

		public void StartAnimation (NSObject sender)
		{
		}

		public void StopAnimation (NSObject sender)
		{
		}
	}
}
