/*
 * Appends lines to SavingLog.txt, or to ErrorLog.txt prefixed with the current time, in a
 * BelvoTo/PSTWizard folder on the Desktop, creating that folder as needed; a single lock
 * serializes writes from all threads.
 */
using System;
using System.IO;

namespace DorlaNex
{
	public static class Log
	{
		static readonly object locker = new object ();

		public static void WriteLog (string strText)
		{
			Write ("SavingLog.txt", strText);
		}

		public static void WriteErrorLog (string strText)
		{
			Write ("ErrorLog.txt", DateTime.Now + strText);
		}

		static void Write (string strFileName, string strText)
		{
			lock (locker)
			{
				string strLogDir = Environment.GetFolderPath (Environment.SpecialFolder.Desktop) + "/BelvoTo/PSTWizard";
				Directory.CreateDirectory (strLogDir);
				File.AppendAllText (Path.Combine (strLogDir, strFileName), strText + Environment.NewLine);
			}
		}
	}
}
