/*
 * Entry point: initializes AppKit and hands control to its main loop.
 */
using AppKit;

namespace DorlaNex
{
	static class MainClass
	{
		static void Main (string[] args)
		{
			NSApplication.Init ();
			NSApplication.Main (args);
		}
	}
}
