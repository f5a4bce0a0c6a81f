// Stands in for the macOS host (Xamarin.Mac): the console that plays the window's user, one gesture a line on standard input.
//
// Gestures: show | click <title or outlet> | type <outlet> <text> | choose <outlet> <item title>
//           select <outlet> <row,row> | wait <seconds> | quit (or end of input)
// Output (one line each, tests parse it):
//   show        with a sheet up: "sheet: <controller class>", else "window: <title>"; then one line per visible
//               control of the window (selected tab item only; hidden controls and what a hidden box holds are left out):
//                 <kind> <name> "<text>"[ disabled][ on|off]
//               kind: button, checkbox, radio, field (editable text field or secure field, which prints *** when
//               not empty), label (non-editable text field), popup (text = selected item), progress (text =
//               DoubleValue/MaxValue), table or outline (text = column titles joined by " | ");
//               name: the outlet name, else "-". A table or outline then prints its rows:
//                 "  row <i>: <cell> | <cell>"  ("row <i>*:" when selected; outline rows two more spaces a level),
//               a cell being a text field's value or a checkbox's "[x] Title" / "[ ] Title". Last line: "end".
//   an alert    "alert: <MessageText> | <InformativeText>" (answers the first button, 1000), from any thread
//   open panel  "open panel:", then the next input line is the choice (paths separated by ';', empty = cancel)
//   mismatch    "error: <why>"
//   exception   "exception: <type>: <message>" for what the app's code throws; the console goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	internal static class ConsoleHost
	{
		static Storyboard storyboard;
		static NSWindow window;
		static NSViewController content;
		static List<NSViewController> sheets = new List<NSViewController> ();

		// NSApplication.Main: loads the main storyboard from Info.plist, shows its initial window, then takes gestures until quit.
		public static void Run ()
		{
			Directory.SetCurrentDirectory (AppContext.BaseDirectory);
			MainLoop.Start ();
			storyboard = new Storyboard (PlistValue ("Info.plist", "NSMainStoryboardFile") + ".storyboard");
			if (storyboard.ApplicationElement != null)
			{
				storyboard.Instantiate ((string)storyboard.ApplicationElement.Attribute ("id"));
			}
			XElement initial = storyboard.TopElement (storyboard.InitialViewController);
			window = new NSWindow { Title = (string)initial.Element ("window")?.Attribute ("title") ?? "" };
			string contentId = initial.Name.LocalName != "windowController" ? (string)initial.Attribute ("id") :
				(string)initial.Elements ("connections").Elements ("segue").First (s => (string)s.Attribute ("kind") == "relationship").Attribute ("destination");
			content = (NSViewController)storyboard.Instantiate (contentId);
			content.View.window = window;
			NSApplicationDelegate appDelegate = NSApplication.SharedApplication.Delegate;
			Guard (() => appDelegate?.AwakeFromNib ());
			Guard (() => appDelegate?.DidFinishLaunching (new NSNotification ()));
			Guard (() => Appear (content));
			string line;
			while ((line = MainLoop.ReadLine ()) != null && line.Trim () != "quit")
			{
				Guard (() => Gesture (line.Trim ()));
			}
			Guard (() => appDelegate?.WillTerminate (new NSNotification ()));
			Console.Out.Flush ();
			Environment.Exit (0);
		}

		public static void DismissSheet (NSViewController controller)
		{
			if (sheets.Contains (controller))
			{
				controller.ViewWillDisappear ();
				sheets.Remove (controller);
			}
		}

		public static void PrintException (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
			{
				e = e.InnerException;
			}
			Console.Out.Write ("exception: " + e.GetType ().FullName + ": " + OneLine (e.Message) + "\n");
		}

		public static string OneLine (string text)
		{
			return (text ?? "").Replace ("\r", "").Replace ("\n", " ");
		}

		static void Guard (Action action)
		{
			try
			{
				action ();
			}
			catch (Exception e)
			{
				PrintException (e);
			}
		}

		static void Appear (NSViewController controller)
		{
			controller.AwakeFromNib ();
			controller.ViewDidLoad ();
			controller.ViewWillAppear ();
			controller.ViewDidAppear ();
		}

		static void Gesture (string line)
		{
			string rest;
			string verb = Split (line, out rest);
			switch (verb)
			{
				case "":
					break;
				case "show":
					Show ();
					break;
				case "click":
					Click (rest);
					break;
				case "type":
					string text;
					string outlet = Split (rest, out text);
					NSTextField field = Find<NSTextField> (outlet);
					if (field == null || !field.Editable || !field.Enabled)
					{
						Error (field == null ? "no field " + outlet : "field " + outlet + " is not editable");
						break;
					}
					field.StringValue = text;
					break;
				case "choose":
					string title;
					NSPopUpButton popup = Find<NSPopUpButton> (Split (rest, out title));
					int index = popup == null ? -1 : popup.items.FindIndex (i => i.Title == title);
					if (popup == null || !popup.Enabled || index < 0)
					{
						Error (popup == null ? "no popup " + rest : !popup.Enabled ? "popup " + popup.outletName + " is disabled" : "no item " + title);
						break;
					}
					popup.selected = index;
					popup.SendAction ();
					break;
				case "select":
					string list;
					NSTableView table = Find<NSTableView> (Split (rest, out list));
					List<int> rows = new List<int> ();
					foreach (string r in list.Split (',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					{
						rows.Add (int.TryParse (r, out int n) ? n : -1);
					}
					if (table == null || rows.Any (r => r < 0 || r >= table.rows.Count))
					{
						Error (table == null ? "no table " + rest : "no such row in " + rest);
						break;
					}
					table.selection = rows.Distinct ().OrderBy (r => r).ToList ();
					break;
				case "wait":
					if (!double.TryParse (rest, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
					{
						Error ("wait needs seconds");
						break;
					}
					MainLoop.Wait (seconds);
					break;
				default:
					Error ("unknown gesture " + verb);
					break;
			}
		}

		// A visible, enabled button of the window or sheet (or of a table row) by outlet name or title: toggles a checkbox, then sends its action or performs its segue.
		static void Click (string name)
		{
			List<NSButton> buttons = Visible (Root).Where (v => v is NSButton && !(v is NSPopUpButton)).Cast<NSButton> ().ToList ();
			foreach (NSTableView table in Visible (Root).OfType<NSTableView> ())
			{
				buttons.AddRange (table.rows.SelectMany (r => r.Cells).Where (c => c != null && !c.Hidden).SelectMany (c => new[] { c }.Concat (Visible (c))).OfType<NSButton> ());
			}
			NSButton button = buttons.FirstOrDefault (b => b.outletName == name) ?? buttons.FirstOrDefault (b => b.Title == name);
			if (button == null || !button.Enabled)
			{
				Error (button == null ? "no button " + name : "button " + name + " is disabled");
				return;
			}
			if (button.buttonType == NSButtonType.Switch)
			{
				button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
			}
			else if (button.buttonType == NSButtonType.Radio)
			{
				button.State = NSCellStateValue.On;
			}
			if (button.segueDestination == null)
			{
				button.SendAction ();
				return;
			}
			NSViewController destination = (NSViewController)storyboard.Instantiate (button.segueDestination);
			button.segueSource.PrepareForSegue (new NSStoryboardSegue (button.segueIdentifier, button.segueSource, destination), button);
			destination.View.window = new NSWindow { Title = "" };
			sheets.Add (destination);
			Appear (destination);
		}

		static void Show ()
		{
			StringBuilder text = new StringBuilder ();
			text.Append (sheets.Count > 0 ? "sheet: " + sheets[sheets.Count - 1].GetType ().Name : "window: " + window.Title).Append ('\n');
			foreach (NSView v in Visible (Root))
			{
				string kind = null;
				string value = "";
				string state = "";
				switch (v)
				{
					case NSSecureTextField secure:
						kind = "field";
						value = string.IsNullOrEmpty (secure.StringValue) ? "" : "***";
						break;
					case NSTextField field:
						kind = field.Editable ? "field" : "label";
						value = field.StringValue;
						break;
					case NSPopUpButton popup:
						kind = "popup";
						value = popup.SelectedItem?.Title ?? "";
						break;
					case NSButton button:
						kind = button.buttonType == NSButtonType.Switch ? "checkbox" : button.buttonType == NSButtonType.Radio ? "radio" : "button";
						value = button.Title;
						if (kind != "button")
						{
							state = button.State == NSCellStateValue.On ? " on" : button.State == NSCellStateValue.Mixed ? " mixed" : " off";
						}
						break;
					case NSProgressIndicator progress:
						kind = "progress";
						value = progress.DoubleValue.ToString (CultureInfo.InvariantCulture) + "/" + progress.MaxValue.ToString (CultureInfo.InvariantCulture);
						break;
					case NSTableView table:
						kind = table is NSOutlineView ? "outline" : "table";
						value = string.Join (" | ", table.columns.Select (c => c.Title));
						break;
				}
				if (kind == null)
				{
					continue;
				}
				string disabled = v is NSControl control && !control.Enabled ? " disabled" : "";
				text.Append (kind + " " + (v.outletName ?? "-") + " \"" + OneLine (value) + "\"" + disabled + state + "\n");
				if (v is NSTableView rowsOf)
				{
					for (int i = 0; i < rowsOf.rows.Count; i++)
					{
						NSTableView.Row row = rowsOf.rows[i];
						text.Append ("  " + new string (' ', 2 * row.Depth) + "row " + i + (rowsOf.selection.Contains (i) ? "*" : "") + ": " + string.Join (" | ", row.Cells.Select (CellText)) + "\n");
					}
				}
			}
			text.Append ("end\n");
			Console.Out.Write (text.ToString ());
		}

		static string CellText (NSView cell)
		{
			switch (cell)
			{
				case null:
					return "";
				case NSButton button when button.buttonType == NSButtonType.Switch || button.buttonType == NSButtonType.Radio:
					return (button.State == NSCellStateValue.On ? "[x] " : "[ ] ") + OneLine (button.Title);
				case NSButton button:
					return OneLine (button.Title);
				case NSTextField field:
					return OneLine (field.StringValue);
			}
			return cell.Subviews.Select (CellText).FirstOrDefault (t => t.Length > 0) ?? "";
		}

		static NSView Root
		{
			get { return sheets.Count > 0 ? sheets[sheets.Count - 1].View : content.View; }
		}

		// The shown views below a view, in document order; a hidden view hides all it holds.
		static IEnumerable<NSView> Visible (NSView view)
		{
			foreach (NSView v in view.Subviews)
			{
				if (v.Hidden)
				{
					continue;
				}
				yield return v;
				foreach (NSView inner in Visible (v))
				{
					yield return inner;
				}
			}
		}

		static T Find<T> (string outlet) where T : NSView
		{
			return Visible (Root).OfType<T> ().FirstOrDefault (v => v.outletName == outlet);
		}

		static string Split (string text, out string rest)
		{
			int space = text.IndexOf (' ');
			rest = space < 0 ? "" : text.Substring (space + 1);
			return space < 0 ? text : text.Substring (0, space);
		}

		static void Error (string why)
		{
			Console.Out.Write ("error: " + why + "\n");
		}

		static string PlistValue (string path, string key)
		{
			using (XmlReader reader = XmlReader.Create (path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }))
			{
				XElement found = XDocument.Load (reader).Root.Element ("dict").Elements ("key").FirstOrDefault (k => k.Value == key);
				return found?.ElementsAfterSelf ().FirstOrDefault ()?.Value;
			}
		}
	}
}
