// Stands in for the macOS host (Xamarin.Mac): AppKit.NSStoryboardSegue, handed to PrepareForSegue.
using Foundation;

namespace AppKit
{
	public class NSStoryboardSegue : NSObject
	{
		public NSStoryboardSegue (string identifier, NSObject sourceController, NSObject destinationController)
		{
			Identifier = identifier;
			SourceController = sourceController;
			DestinationController = destinationController;
		}

		public string Identifier { get; private set; }
		public NSObject SourceController { get; private set; }
		public NSObject DestinationController { get; private set; }
	}
}
