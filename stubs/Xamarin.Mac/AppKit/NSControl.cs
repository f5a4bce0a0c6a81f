// Stands in for the macOS host (Xamarin.Mac): AppKit.NSControl, a view with a value and a target/action.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public class NSControl : NSView
	{
		internal NSObject target;
		internal string action;

		public NSControl ()
		{
		}

		public NSControl (CGRect frameRect) : base (frameRect)
		{
		}

		public event EventHandler Activated;

		public bool Enabled { get; set; } = true;

		public virtual string StringValue { get; set; } = "";

		public int IntValue
		{
			get { int.TryParse (StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v); return v; }
			set { StringValue = value.ToString (CultureInfo.InvariantCulture); }
		}

		public double DoubleValue
		{
			get { double.TryParse (StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double v); return v; }
			set { StringValue = value.ToString (CultureInfo.InvariantCulture); }
		}

		// Sends the action the storyboard connected (a method marked [Action ("sel:")] on the target), then Activated.
		internal void SendAction ()
		{
			if (target != null && action != null)
			{
				MethodInfo method = null;
				for (Type t = target.GetType (); t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (m => m.GetCustomAttribute<ActionAttribute> ()?.Selector == action);
				}
				if (method != null)
				{
					method.Invoke (target, new object[] { this });
				}
			}
			Activated?.Invoke (this, EventArgs.Empty);
		}
	}
}
