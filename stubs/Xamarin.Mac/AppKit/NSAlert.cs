// Stands in for the macOS host (Xamarin.Mac): AppKit.NSAlert, NSAlertStyle, NSImage and NSImageName; an alert prints itself and answers its first button.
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
			return 1000;
		}
	}
}
