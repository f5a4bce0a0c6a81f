// Stands in for the macOS host (Xamarin.Mac): Foundation.NSNotification, passed to the app delegate.
namespace Foundation
{
	public class NSNotification : NSObject
	{
	}
}
