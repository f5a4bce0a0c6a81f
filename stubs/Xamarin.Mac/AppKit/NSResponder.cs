// Stands in for the macOS host (Xamarin.Mac): AppKit.NSResponder, base of views, windows and controllers.
using Foundation;

namespace AppKit
{
	public class NSResponder : NSObject
	{
	}
}
