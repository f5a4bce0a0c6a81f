/*
 * Holds the app's shared state as static fields that the controllers read and write directly:
 * product names and licence settings, the user's chosen paths and PSTs, export options,
 * mail-server connection objects, and the running counts and per-PST result lists of an export.
 * Nothing here is locked, and the lists start empty while most other fields start null, zero or
 * false.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;

namespace DorlaNex
{
	public static class variables
	{
		public static string demoProductName = "BelvoTo PST Wizard - Demo Version";
		public static string personalProductName = "BelvoTo PST Wizard - Personal License";
		public static string businessProductName = "BelvoTo PST Wizard - Business License";

		/// <summary>
		/// configbasepath, configfilepath and configfilepathwithname start null; ActivationDialogue
		/// writes to the last two, so they need values before it runs.
		/// </summary>
		public static string configdir = ".BelvoTo";
		public static string configfile = "PSTWizard.cfg";
		public static string configbasepath;
		public static string configfilepath;
		public static string configfilepathwithname;
		/// <summary>
		/// The passphrase passed to Security.Encrypt; its SHA-256 is the AES key of the config
		/// file, so changing it makes saved licences unreadable.
		/// </summary>
		public static string encdeckey = "BelvoTo-PSTWizard-Mac";
		/// <summary>
		/// When set, the environment variable replaces the built-in service address.
		/// </summary>
		public static string activationurl = Environment.GetEnvironmentVariable ("BELVOTO_ACTIVATION_URL") ?? "https://www.belvoto.example/activate/pst-wizard";
		/// <summary>
		/// AboutUsDialogue maps "2" and "3" to the personal and business names, and anything else,
		/// null included, to the demo name.
		/// </summary>
		public static string productType;

		public static List<SelectedPath> selectedPaths = new List<SelectedPath> ();
		public static List<Node> selectedFiles = new List<Node> ();
		public static List<string> selectedPST = new List<string> ();
		public static string currentPST;

		public static string exportType;
		public static string destination;
		public static string ext = ".mbox";
		public static int nameType;
		public static bool separatePST;
		public static bool embedAttach;
		public static bool stopExport;

		public static string emailId;
		public static string password;
		public static string rootname;
		public static bool connected;
		public static ImapClient imapClient;
		public static IEWSClient backupeWSClient;
		public static ExchangeMailboxInfo mailboxInfo;

		public static string pst;
		public static string folder;
		public static string item;
		public static string mboxfile;
		public static string exportStatus;
		public static int fileCount;
		public static int fileCountdisp;
		public static int foldercount;
		public static int emailCount;
		public static int contactCount;
		public static int calendarCount;
		public static int totcontactCount;
		public static int emailperfolderCount;
		public static int contactperfolderCount;
		public static int calendarperfolderCount;
		public static List<string> pstfilesList = new List<string> ();
		public static List<string> exportStatlist = new List<string> ();
		public static List<int> totExportedCountlist = new List<int> ();
		public static List<int> totContactCountlist = new List<int> ();
		public static List<int> totCalendarCountlist = new List<int> ();
		public static List<int> totItenCountlist = new List<int> ();
	}
}
