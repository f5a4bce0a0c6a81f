// Stands in for the macOS host (Xamarin.Mac): AppKit.NSOpenPanel; the next input line is the user's choice.
using System;
using System.Linq;
using Foundation;

namespace AppKit
{
	public class NSOpenPanel : NSObject
	{
		public static NSOpenPanel OpenPanel
		{
			get { return new NSOpenPanel (); }
		}

		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }

		public NSUrl[] Urls { get; private set; } = new NSUrl[0];

		public NSUrl Url
		{
			get { return Urls.FirstOrDefault (); }
		}

		// Answers 1 when the line names one or more paths (separated by ';'), 0 when it is empty (cancelled).
		public nint RunModal ()
		{
			Console.Out.Write ("open panel:\n");
			string line = MainLoop.ReadLine ();
			if (string.IsNullOrWhiteSpace (line))
			{
				Urls = new NSUrl[0];
				return 0;
			}
			Urls = line.Split (';').Select (p => p.Trim ()).Where (p => p.Length > 0).Select (p => new NSUrl (p)).ToArray ();
			return 1;
		}
	}
}
