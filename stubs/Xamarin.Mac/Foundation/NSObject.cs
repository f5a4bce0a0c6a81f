// Stands in for the macOS host (Xamarin.Mac): Foundation.NSObject, the base of every AppKit object.
using System;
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

		public void InvokeOnMainThread (Action action)
		{
			MainLoop.Context.Send (state => action (), null);
		}

		public virtual void Dispose ()
		{
		}
	}
}
