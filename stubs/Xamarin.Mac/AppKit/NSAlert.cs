// Stands in for the macOS host (Xamarin.Mac): AppKit.NSAlert, NSAlertStyle, NSImage and NSImageName; an alert prints itself,
// stays up about a second and a half while main-thread work runs (as AppKit's modal loop does), then answers its first button.
// Called off the main thread it answers at once.
using System;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle
	{
		Warning = 0,
		Informational = 1,
		Critical = 2
	}

	public enum NSImageName
	{
		Caution
	}

	public class NSImage : NSObject
	{
		public static NSImage ImageNamed (NSImageName name)
		{
			return new NSImage ();
		}
	}

	public class NSAlert : NSObject
	{
		public string MessageText { get; set; }
		public string InformativeText { get; set; }
		public NSImage Icon { get; set; }
		public NSAlertStyle AlertStyle { get; set; }

		public NSButton AddButton (string title)
		{
			return new NSButton { Title = title };
		}

		public nint RunModal ()
		{
			Console.Out.Write ("alert: " + ConsoleHost.OneLine (MessageText) + " | " + ConsoleHost.OneLine (InformativeText) + "\n");
			if (MainLoop.IsMainThread)
			{
				MainLoop.Wait (1.5);
			}
			return 1000;
		}
	}
}
