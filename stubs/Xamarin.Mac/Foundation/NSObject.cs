// Stands in for the macOS host (Xamarin.Mac): Foundation.NSObject, the base of every AppKit object.
using System;
using System.Threading;
using AppKit;

namespace Foundation
{
	public class NSObject : IDisposable
	{
		internal string outletName;

		public NSObject ()
		{
		}

		public virtual void AwakeFromNib ()
		{
		}

		public void BeginInvokeOnMainThread (Action action)
		{
			MainLoop.Post (action);
		}

		// runs the action on the main thread and returns when it has run
		public void InvokeOnMainThread (Action action)
		{
			if (MainLoop.IsMainThread)
			{
				action ();
				return;
			}
			using (ManualResetEventSlim done = new ManualResetEventSlim ())
			{
				MainLoop.Post (() =>
				{
					try
					{
						action ();
					}
					finally
					{
						done.Set ();
					}
				});
				done.Wait ();
			}
		}

		public virtual void Dispose ()
		{
		}
	}
}
