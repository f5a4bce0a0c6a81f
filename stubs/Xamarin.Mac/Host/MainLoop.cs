// Stands in for the macOS host (Xamarin.Mac): the main thread's run loop; input lines and posted work are taken in arrival order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace AppKit
{
	internal static class MainLoop
	{
		static readonly object EndOfInput = new object ();
		static BlockingCollection<object> queue = new BlockingCollection<object> ();
		static Queue<object> held = new Queue<object> ();
		static int mainThread;

		// Posts work (BeginInvokeOnMainThread, the SynchronizationContext) to the main thread.
		public static void Post (Action action)
		{
			queue.Add (action);
		}

		public static bool IsMainThread => Environment.CurrentManagedThreadId == mainThread;

		// Runs work on the main thread and returns when it has run (InvokeOnMainThread, the SynchronizationContext's Send).
		public static readonly SynchronizationContext Context = new MainThreadContext ();

		// Makes the calling thread the main thread and starts reading standard input on a background thread.
		public static void Start ()
		{
			mainThread = Environment.CurrentManagedThreadId;
			SynchronizationContext.SetSynchronizationContext (Context);
			Thread reader = new Thread (() =>
			{
				string line;
				while ((line = Console.In.ReadLine ()) != null)
				{
					queue.Add (line);
				}
				queue.Add (EndOfInput);
			});
			reader.IsBackground = true;
			reader.Start ();
		}

		// Runs posted work until the next input line arrives; null at the end of input.
		public static string ReadLine ()
		{
			while (true)
			{
				object item = held.Count > 0 ? held.Dequeue () : queue.Take ();
				if (item is Action action)
				{
					Run (action);
				}
				else if (item == EndOfInput)
				{
					held.Enqueue (EndOfInput);
					return null;
				}
				else
				{
					return (string)item;
				}
			}
		}

		// Runs posted work for the given time (also inside a modal alert); input lines that arrive meanwhile wait their turn, in order.
		public static void Wait (double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds (seconds);
			TimeSpan left;
			while ((left = end - DateTime.UtcNow) > TimeSpan.Zero)
			{
				if (queue.TryTake (out object item, left))
				{
					if (item is Action action)
					{
						Run (action);
					}
					else
					{
						held.Enqueue (item);
					}
				}
			}
		}

		static void Run (Action action)
		{
			try
			{
				action ();
			}
			catch (Exception e)
			{
				ConsoleHost.PrintException (e);
			}
		}

		// Lands BackgroundWorker's ProgressChanged and RunWorkerCompleted (and awaits) on the main thread.
		class MainThreadContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state)
			{
				MainLoop.Post (() => d (state));
			}

			public override void Send (SendOrPostCallback d, object state)
			{
				if (Environment.CurrentManagedThreadId == mainThread)
				{
					d (state);
					return;
				}
				using (ManualResetEventSlim done = new ManualResetEventSlim ())
				{
					MainLoop.Post (() =>
					{
						try
						{
							d (state);
						}
						finally
						{
							done.Set ();
						}
					});
					done.Wait ();
				}
			}

			public override SynchronizationContext CreateCopy ()
			{
				return this;
			}
		}
	}
}
