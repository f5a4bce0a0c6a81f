/*
 * Drives a four-tab macOS wizard that reads Outlook PST/OST stores and exports their contents
 * either to local files or to a remote mailbox. The user adds files or folders on the first tab.
 * Next then starts a BackgroundWorker that opens each store with Aspose.Email and builds a Node
 * tree, adding every node on the main thread, which the second tab shows as an outline. Checked
 * folder nodes are reduced to a distinct list of store paths, and the options tab copies the
 * chosen format and settings into the shared static variables class. File formats start the export
 * worker at once; mailbox targets first log in (OAuth for Office 365 and Outlook.com, IMAP
 * otherwise) and then start it. During export a one-second timer copies the counters kept in
 * variables onto the progress bar and table, and the completion handler shows the result and opens
 * the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using System.Windows;
using System.ComponentModel;
using System.Timers;
using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using System.Text;
using System.Net;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using CoreGraphics;
using Microsoft.Identity.Client;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Aspose.Email.Mapi;

namespace DorlaNex
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Data source for the Tab2Table outline. It is rebuilt on every Next from the selection
		/// tab and holds only the root node, so the whole tree hangs below nodeTree.
		/// </summary>
		Tab2TableDataSource Tab2DataSourceObj;
		protected Node nodeTreeRoot;
		/// <summary>
		/// Root of the scanned tree. getTreeview adds file and folder nodes under it, and
		/// getCheckedNodes walks its children to find the selected stores.
		/// </summary>
		protected Node nodeTree;
		bool connect;
		/// <summary>
		/// Application (client) identifier passed to PublicClientApplicationBuilder for the
		/// interactive Office 365 sign-in.
		/// </summary>
		public static string ClientId = "<YOUR_CLIENT_ID>";
		/// <summary>
		/// MSAL authority tenant; "common" lets both work or school accounts and personal Microsoft
		/// accounts sign in.
		/// </summary>
		public static string Tenant = "common";
		static IPublicClientApplication clientApp = null;
		public static System.Net.NetworkCredential networkCredential = null;
		/// <summary>
		/// OAuth credential for the destination mailbox. RefreshOffice365DestToken rebuilds it from
		/// destat on each call.
		/// </summary>
		public static System.Net.NetworkCredential backupnetworkCredential = null;
		public static AuthenticationResult result;
		public static string at;
		static IPublicClientApplication destclientApp = null;
		public static AuthenticationResult destresult;
		/// <summary>
		/// Access token from the last interactive sign-in. RefreshOffice365DestToken builds its
		/// credential from it, so getEWSDestconnection must run first.
		/// </summary>
		public static string destat;
		string strCurrentFileName;
		string strOffice365Path;
		Aspose.Email.Clients.Exchange.ExchangeFolderInfo RootFolder;

		/// <summary>
		/// Rows of the file/folder table. Entries are added and removed together with
		/// variables.selectedPaths so that row indexes match in both lists, which remSelectedbtn
		/// relies on.
		/// </summary>
		PathTableDataSource DataSource = new PathTableDataSource();
		private List<string> files = new List<string>();
		ExportTableDataSource exportTable = new ExportTableDataSource();
		/// <summary>
		/// Drives the export progress display. startlogin replaces it with a new instance, while
		/// the direct file-export path in NextButtonClick reuses this one.
		/// </summary>
		System.Timers.Timer exportTimer = new System.Timers.Timer();
		System.Timers.Timer treeloadTimer = new System.Timers.Timer();
		private string strOffice365URIName = "https://outlook.office365.com/EWS/Exchange.asmx";
		private string strOffice365URINameTarget = "https://outlook.office365.com/EWS/Exchange.asmx";
		/// <summary>
		/// Overwritten by RefreshOffice365DestToken with the URL of the first host that accepted
		/// the connection.
		/// </summary>
		private string strOffice365URINameSource = "https://outlook.office365.com/EWS/Exchange.asmx";


		/// <summary>
		/// Store currently opened by getTreeview or addNodes on the tree-load worker thread; each
		/// store is disposed after its folders are read.
		/// </summary>
		Aspose.Email.Storage.Pst.PersonalStorage pst;
		Aspose.Email.Storage.Pst.FolderInfo fi;
		List<FolderInfo> folds;
		public ViewController(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			// Do any additional setup after loading the view.
		}


		public override NSObject RepresentedObject
		{
			get
			{
				return base.RepresentedObject;
			}
			set
			{
				base.RepresentedObject = value;
			}
		}

		/// <summary>
		/// Fires on a timer thread, so all UI work is queued to the main thread. It reads the
		/// counters, lists and current names kept in variables and rebuilds the export table.
		/// </summary>
		void exportTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			BeginInvokeOnMainThread(() =>
			{
				ShowExportCursor();
				// The first spinner runs until the first file row exists (fileCountdisp > 0); the
				// second then runs until fileCount equals the number of selected stores.
				if (variables.fileCountdisp > 0)
				{
					HideExportCursor();
					ShowExport2Cursor();
				}
				if (variables.fileCount == variables.selectedPST.Count)
				{
					HideExport2Cursor();
				}

				if (variables.pst != null)
				{
					psttext.StringValue = variables.pst;
				}

				if (variables.folder != null)
				{
					foldertext.StringValue = variables.folder;
				}

				if (variables.item != null)
				{
					itemtext.StringValue = variables.item;
				}

				// MaxValue is set to selectedPST.Count when export starts, so with 4 stores and
				// fileCount 2 the bar sits at half.
				exportProgress.DoubleValue = variables.fileCount;
				totalFiles.StringValue = "Total file(s) exported : " + variables.fileCount;
				// The table is rebuilt from scratch on every tick. Rows come from parallel lists
				// indexed 0 to fileCountdisp-1, so each list must already hold at least
				// fileCountdisp entries or the indexer throws. The fifth column is always "0".
				exportTable.ExportList.Clear();

				for (int i = 0; i < variables.fileCountdisp; i++)
				{
					exportTable.ExportList.Add(new ExportTable(variables.pstfilesList[i], variables.totExportedCountlist[i].ToString(), variables.totContactCountlist[i].ToString(), variables.totCalendarCountlist[i].ToString(), "0", variables.exportStatlist[i]));
				}
				ExportTable.DataSource = exportTable;
				ExportTable.Delegate = new ExportTableDelegate(exportTable);
				ExportTable.ReloadData();
			});
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		/// <summary>
		/// Returns true only when the list is non-empty and some stored FullPath contains the given
		/// path as a substring. For example, a stored "/a/mail.pst" matches the argument
		/// "/a/mail.pst", and also "/a/mail".
		/// </summary>
		public bool fileexistsinlist(string path)
		{
			try
			{
				bool result = true;
				if (variables.selectedPaths.Count == 0)
				{
					result = false;
				}
				if (variables.selectedPaths.Find(x => x.FullPath.Contains(path)) == null)
				{
					result = false;
				}
				return result;
			}
			catch
			{
				// An exception, for example from a null entry, is treated as "not in the list", so
				// the path would be added.
				return false;
			}
		}

		/// <summary>
		/// Reloads the outline and expands the root and its leaf nodes on the main thread. Any
		/// exception from the outline is swallowed.
		/// </summary>
		void treeloadTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			BeginInvokeOnMainThread(() =>
			{
				ShowTVCursor();
				try
				{
					Tab2Table.ReloadData();
					Tab2Table.ExpandItem(nodeTree);
					if (nodeTree.IsItemGroup)
					{
						foreach (Node node in nodeTree.leaf)
						{
							Tab2Table.ExpandItem(node);
						}
					}
				}
				catch
				{ 
				}
			});
		}

		/// <summary>
		/// Next stays disabled while the scan runs and is enabled only here, so the user cannot
		/// collect selections from a half-built tree.
		/// </summary>
		void treeload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			treeloadTimer.Stop();
			HideTVCursor();
			Next.Enabled = true;
			scanningText.Hidden = true;
		}

		/// <summary>
		/// Runs getTreeview on the worker thread. Nodes are still added on the main thread through
		/// InvokeOnMainThread inside it.
		/// </summary>
		void treeload_DoWork(object sender, DoWorkEventArgs e)
		{
			getTreeview();
		}

		/// <summary>
		/// Both start paths call RunWorkerAsync from the main thread. The handler does not look at
		/// e.Error, so it picks its message only from variables.stopExport.
		/// </summary>
		void Exportbgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (variables.stopExport)
			{
				NSAlert al = new NSAlert
				{
					MessageText = "Aborted",
					InformativeText = "Conversion process is aborted.",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
				Back.Enabled = true;
				Back.Hidden = false;
				exportTimer.Stop();
				Log.WriteLog("\n");
				Log.WriteLog("Conversion aborted.");
				// Opens the saving log from the Desktop folder with the default application
				// through shell execution.
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/BelvoTo/PSTWizard/SavingLog.txt") { UseShellExecute = true });
				if (variables.destination != null)
				{
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(variables.destination) { UseShellExecute = true });
				}
				// Cleared so that a later run does not open the previous destination folder.
				variables.destination = null;
			}
			else
			{
				NSAlert al = new NSAlert();
				// "1" is also what ReadEntryFromConfigFile returns when the config file is missing
				// or unreadable, so those cases get the limited-conversion message.
				if (variables.productType == "1")
				{
					al.MessageText = "Conversion Completed";
					al.InformativeText = "Demo version will convert upto 25 emails from each PST files. To convert all emails, please purchase full version of the software.";
					al.Icon = NSImage.ImageNamed(NSImageName.Caution);
					al.RunModal();
				}
				else
				{
					al.MessageText = "Conversion Completed";
					al.InformativeText = "You have successfully converted all your PST files.";
					al.Icon = NSImage.ImageNamed(NSImageName.Caution);
					al.RunModal();
				}
				exportTimer.Stop();
				Back.Enabled = true;
				Back.Hidden = false;
				Log.WriteLog("\n");
				Log.WriteLog("Conversion completed successfully");
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/BelvoTo/PSTWizard/SavingLog.txt") { UseShellExecute = true });
				if (variables.destination != null)
				{
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(variables.destination) { UseShellExecute = true });
				}
				variables.destination = null;
			}
			HideExport2Cursor();
			// Next is hidden after a run. Back leads to the options tab, which resets the counters
			// for a new run.
			Next.Enabled = false;
			Next.Hidden = true;
			viewReport.Hidden = false;
			viewReport.Enabled = true;
		}


		/// <summary>
		/// Performs an interactive MSAL sign-in for Office 365, Outlook.com or Hotmail targets. It
		/// stores the token in destat and an OAuth credential in backupnetworkCredential. Other
		/// export types do nothing here.
		/// </summary>
		public void getEWSDestconnection()
		{
			if (variables.exportType == "Office 365" || variables.exportType == "Outlook.com" || variables.exportType == "Hotmail")
			{
				// MSAL's interactive flow returns to this loopback redirect URI, which must be
				// registered for the client id.
				var app = PublicClientApplicationBuilder.Create(ClientId)
	.WithRedirectUri("http://localhost:56648/")
	.WithAuthority(AzureCloudInstance.AzurePublic, Tenant).Build();

				// Delegated scope that lets EWS act as the signed-in user.
				string[] scopes = new string[] { "https://outlook.office365.com/EWS.AccessAsUser.All" };

				// Blocks the calling thread until the browser sign-in finishes or throws.
				// Exceptions reach the caller.
				AuthenticationResult resultnow = app.AcquireTokenInteractive(scopes).ExecuteAsync().GetAwaiter().GetResult();
				destat = resultnow.AccessToken;
				backupnetworkCredential = new Aspose.Email.Clients.OAuthNetworkCredential(destat);
				destclientApp = app;
			}
		}

		/// <summary>
		/// Returns 0 when an EWS client for the destination was created and answered, 1 otherwise.
		/// Sign-in exceptions from getEWSDestconnection propagate to startlogin's catch.
		/// </summary>
		public int EWSDestLogin()
		{
			getEWSDestconnection();
			// The sign-in happens in the browser, so the app is activated again before continuing.
			BringWindowFront();
			if (RefreshOffice365DestToken() == 1)
			{
				return 1;
			}
			return 0;
		}

		public void BringWindowFront()
		{
			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
		}
		/// <summary>
		/// This method is using to get the recent office token value
		/// </summary>
		/// <returns></returns>
		public int RefreshOffice365DestToken()
		{
			// Returns 0 on success and 1 on any failure. Every exception is logged with the tag
			// VC.ROST01 instead of being rethrown.
			try
			{
				if (variables.exportType == "Office 365" || variables.exportType == "Outlook.com" || variables.exportType == "Hotmail")
				{
					backupnetworkCredential = new OAuthNetworkCredential(destat);
					if (backupnetworkCredential != null)
					{
						// Each call appends ValidateRemoteCertificate to the existing callback
						// chain (twice in this branch). When a multicast delegate returns a value,
						// the result of the last delegate invoked is the one used.
						ServicePointManager.ServerCertificateValidationCallback =
					  Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback,
						  new RemoteCertificateValidationCallback(ValidateRemoteCertificate)) as RemoteCertificateValidationCallback;
						List<String> hostnameList = new List<string>();
						hostnameList.Add("outlook.office365.com");
						hostnameList.Add("outlook.office365.us");
						hostnameList.Add("outlook.office365.de");
						hostnameList.Add("outlook-dod.office365.us");
						ServicePointManager.ServerCertificateValidationCallback =
						 Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback,
							 new RemoteCertificateValidationCallback(ValidateRemoteCertificate)) as RemoteCertificateValidationCallback;
						// Tries the hosts in list order and keeps the first one for which
						// GetEWSClient does not throw. Its URL is recorded in
						// strOffice365URINameSource.
						for (int itn = 0; itn < hostnameList.Count; itn++)
						{
							try
							{
								string targetUrl = String.Format("https://{0}/ews/exchange.asmx", hostnameList[itn]);
								variables.backupeWSClient = EWSClient.GetEWSClient(targetUrl, backupnetworkCredential);
								strOffice365URINameSource = targetUrl;
								break;
							}
							catch (System.Exception) {/*ignore*/}
						}
						// If no host worked, backupeWSClient keeps its earlier value. When that is
						// null, this call throws and the method returns 1. A successful mailbox
						// info call also confirms that the token is accepted.
						variables.mailboxInfo = variables.backupeWSClient.GetMailboxInfo();
					}
					else
					{
						ServicePointManager.ServerCertificateValidationCallback =
					  Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback,
						  new RemoteCertificateValidationCallback(ValidateRemoteCertificate)) as RemoteCertificateValidationCallback;
						variables.backupeWSClient = EWSClient.GetEWSClient(strOffice365URINameSource, variables.emailId, variables.password);
						variables.mailboxInfo = variables.backupeWSClient.GetMailboxInfo();
					}
				}
				if (variables.backupeWSClient != null)
				{
					return 0;
				}
			}
			catch (System.Exception err)
			{
				String strExMsg = String.Format("{0} exception caught", err);
				Log.WriteErrorLog(" " + strExMsg + " in VC.ROST01");
			}
			return 1;
		}

		/// <summary>
		/// Accepts a server certificate only when the TLS handshake reported no policy errors.
		/// </summary>
		private static bool ValidateRemoteCertificate(
			object sender,
			X509Certificate cert,
			X509Chain chain,
			SslPolicyErrors policyErrors)
		{
			return policyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Started on a new thread by NextButtonClick, but the whole body is queued to the main
		/// thread, so the logins, alerts and UI changes run there. It connects to the target chosen
		/// in variables.exportType and starts the export worker only when the connection succeeds.
		/// </summary>
		public void startlogin()
		{
			bool connected = false;
			// The local connected is captured by the lambda and copied to variables.connected at
			// the end.
			BeginInvokeOnMainThread(() =>
			{


				if (variables.exportType == "Office 365" || variables.exportType == "Outlook.com" || variables.exportType == "Hotmail")
				{
					try
					{
						// Sign-in exceptions are handled by the catch below; a return of 1 only
						// marks the login as failed, with no alert.
						if (EWSDestLogin() == 1)
						{
							connected = false;
						}
						else
						{
							connected = true;
						}
					}
					catch (Exception ex)
					{
						HideLoginCursor();
						connected = false;
						NSAlert al = new NSAlert();
						// The alert text is chosen by substring matches on the exception message.
						// Messages without either phrase get the generic connection alert.
						if (ex.Message.Contains("Invalid credentials"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid credentials.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else if (ex.Message.Contains("TimeoutException"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid Office 365 host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please check your internet connection or Office host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
					}
				}
				else if (variables.exportType == "Gmail")
				{
					try
					{
						int port = 993;
						if (variables.emailId.LastIndexOf("@") == -1)
						{
							variables.emailId += "@gmail.com";
						}
						// Port 993 is the IMAP-over-TLS port. Listing folders is the step that
						// proves the credentials, because constructing the client alone is not
						// used as a check.
						variables.imapClient = new ImapClient("imap.gmail.com", port, variables.emailId, variables.password);
						// Timeout is in milliseconds, so 40000 allows 40 seconds per operation.
						variables.imapClient.Timeout = 40000;
						variables.imapClient.SecurityOptions = SecurityOptions.Auto;
						variables.imapClient.ListFolders();
						connected = true;
					}
					catch(Exception ex)
					{
						HideLoginCursor();
						connected = false;
						NSAlert al = new NSAlert();
						if (ex.Message.Contains("Invalid credentials"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid credentials.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}else if(ex.Message.Contains("TimeoutException"))
                        {
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid Gmail host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please check your internet connection or Gmail host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
					}
				}
				else if (variables.exportType == "Yahoo")
				{
					try
					{
						int port = 993;
						if (variables.emailId.LastIndexOf("@") == -1)
						{
							variables.emailId += "@yahoo.com";
						}
						variables.imapClient = new ImapClient("imap.mail.yahoo.com", port, variables.emailId, variables.password);
						variables.imapClient.Timeout = 40000;
						variables.imapClient.SecurityOptions = SecurityOptions.Auto;
						variables.imapClient.ListFolders();
						connected = true;
					}
					catch (Exception ex)
					{
						HideLoginCursor();
						connected = false;
						NSAlert al = new NSAlert();
						// Contains is case-sensitive, and this branch looks for "Invalid
						// Credentials" with a capital C, unlike the Gmail branch.
						if (ex.Message.Contains("Invalid Credentials"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid credentials.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else if (ex.Message.Contains("TimeoutException"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid Yahoo mail host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please check your internet connection or Yahoo host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
					}
				}
				else if (variables.exportType == "IMAP")
				{
					try
					{
						// Port and host come from the IMAP fields. A blank or non-numeric port
						// makes Int32.Parse throw, and that message matches neither phrase below,
						// so the generic alert is shown.
						int port = Int32.Parse(imapPort.StringValue);
						variables.imapClient = new ImapClient(imapHost.StringValue, port, variables.emailId, variables.password);
						variables.imapClient.Timeout = 40000;
						variables.imapClient.SecurityOptions = SecurityOptions.Auto;
						variables.imapClient.ListFolders();
						connected = true;
					}
					catch(Exception ex)
					{
						HideLoginCursor();
						connected = false;
						NSAlert al = new NSAlert();
						if (ex.Message.Contains("Invalid Credentials"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid credentials.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else if (ex.Message.Contains("TimeoutException"))
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please enter valid IMAP host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
						else
						{
							al.MessageText = "Authentication failed";
							al.InformativeText = "Please check your internet connection or IMAP host address.";
							al.Icon = NSImage.ImageNamed(NSImageName.Caution);
							al.RunModal();
						}
					}
				}
				// Only a successful connection moves the wizard to the export tab and starts the
				// worker; on failure the options tab stays.
				variables.connected = connected;
				if (variables.connected == true)
				{
					exportTable.ExportList.Clear();
					ExportTable.DataSource = exportTable;
					ExportTable.Delegate = new ExportTableDelegate(exportTable);
					ExportTable.ReloadData();
					tabview.Select(exportTab);
					Back.Enabled = true;
					Back.Hidden = false;
					Next.Enabled = true;
					Next.Hidden = false;
					Next.Title = "Stop";
					HideLoginCursor();
					BackgroundWorker exportbgw = new BackgroundWorker();
					exportbgw.DoWork += new DoWorkEventHandler(Exportbgw_DoWork);
					exportbgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Exportbgw_RunWorkerCompleted);
					// A fresh timer is created for each remote export, ticking every 1000 ms.
					exportTimer = new System.Timers.Timer() { Interval = 1000, Enabled = true };
					exportTimer.Elapsed += new ElapsedEventHandler(exportTimer_Elapsed);
					exportTimer.Start();
					// The progress maximum is the count of distinct selected stores, matching the
					// fileCount values shown by the timer.
					exportProgress.MaxValue = variables.selectedPST.Count;
					if (exportbgw.IsBusy == false)
					{
						exportbgw.RunWorkerAsync();
					}
				}
				else
				{
					return;
				}
			});
		}

		/// <summary>
		/// Runs on the BackgroundWorker thread. It writes the log header, then hands off to one
		/// Export routine by format. The format lists in the ifs do not overlap, so at most one
		/// routine runs; "Hotmail" matches none.
		/// </summary>
		void Exportbgw_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Log directory on the Desktop. Creation and header errors are swallowed so that
				// the export still runs.
				String strExportTempDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				strExportTempDir += "/BelvoTo/PSTWizard";
				if (!Directory.Exists(strExportTempDir))
				{
					Directory.CreateDirectory(strExportTempDir);
				}
				Log.WriteLog("\n\n");
				Log.WriteLog("----------------------------------------------");
				Log.WriteLog("Start Date & Time : " + DateTime.Now);
				Log.WriteLog("----------------------------------------------");
				Log.WriteLog("\n");
				Log.WriteLog("Saving Type : " + variables.exportType);
			}
			catch
			{
			}
			if (variables.exportType == "PST")
			{
				Export.savetoPST();
			}
			if (variables.exportType == "OLM")
			{
				Export.savetoOLM();
			}
			if (variables.exportType == "CSV" || variables.exportType == "HTML" || variables.exportType == "MHT" || variables.exportType == "EML" || variables.exportType == "EMLx" || variables.exportType == "MSG" || variables.exportType == "PDF" || variables.exportType == "DOC" || variables.exportType == "TXT")
			{
				Export.save();
			}
			if (variables.exportType == "vCard" || variables.exportType == "ICS")
			{
				Export.savevcfics();
			}
			if (variables.exportType == "MBOX" || variables.exportType == "Thunderbird")
			{
				Export.savetoMBOX();
			}
			if (variables.exportType == "Gmail" || variables.exportType == "Yahoo" || variables.exportType == "IMAP")
			{
				Export.savetoImap();
			}
			if (variables.exportType == "Office 365" || variables.exportType == "Outlook.com")
			{
				Export.savetoo365();
			}
		}

		/// <summary>
		/// Depth-first walk of the whole subtree: both branches recurse into the children. Each
		/// "pstdir" node with State 2 adds its store path to psts and itself to
		/// variables.selectedFiles. Two checked folders of a.pst yield ["a.pst", "a.pst"], which
		/// NextButtonClick reduces with Distinct.
		/// </summary>
		public void getCheckedNodes(Node n, List<string> psts)
		{
			if (n.Type == "pstdir" && n.State == 2)
			{
				psts.Add(n.PST);
				variables.selectedFiles.Add(n);
				foreach (Node node in n.Tab2TableList)
				{
					getCheckedNodes(node, psts);
				}
			}
			else
			{
				foreach (Node node in n.Tab2TableList)
				{
					getCheckedNodes(node, psts);
				}
			}
		}
		/// <summary>
		/// The spinner helpers all swallow exceptions, for example when an outlet is not connected,
		/// so a missing control never stops the caller.
		/// </summary>
		public void ShowBusyCursor()
		{
			try
			{
				BusyCursor.Hidden = false;
				BusyCursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideBusyCursor()
		{
			try
			{
				BusyCursor.StopAnimation(this);
				BusyCursor.Hidden = true;
			}
			catch
			{
			}
		}
		public void ShowScanCursor()
		{
			try
			{
				ScanCursor.Hidden = false;
				ScanCursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideScanCursor()
		{
			try
			{
				ScanCursor.StopAnimation(this);
				ScanCursor.Hidden = true;
			}
			catch
			{
			}
		}
		public void ShowExportCursor()
		{
			try
			{
				ExportCursor.Hidden = false;
				ExportCursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideExportCursor()
		{
			try
			{
				ExportCursor.StopAnimation(this);
				ExportCursor.Hidden = true;
			}
			catch
			{
			}
		}
		public void ShowExport2Cursor()
		{
			try
			{
				Export2Cursor.Hidden = false;
				Export2Cursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideExport2Cursor()
		{
			try
			{
				Export2Cursor.StopAnimation(this);
				Export2Cursor.Hidden = true;
			}
			catch
			{
			}
		}
		/// <summary>
		/// Runs on the tree-load worker thread. For each chosen path it adds a "dir" node and
		/// recurses through addNodes, or opens a single store and adds its folder hierarchy. Any
		/// exception ends the scan silently through the outer catch.
		/// </summary>
		public void getTreeview()
		{
			try
			{
				foreach (SelectedPath selectedPath in DataSource.Paths)
				{
					if (selectedPath.isFolder == true)
					{
						Node pn = new Node(selectedPath.FullPath, Path.GetFileNameWithoutExtension(selectedPath.Name), selectedPath.FullPath, 0, "dir", "", "");
						pn.Parent = nodeTree;
						pn.State = 2;
						// InvokeOnMainThread waits until the node is added, so the outline's lists
						// are only modified on the main thread and children are attached after
						// their parent.
						InvokeOnMainThread(() => nodeTree.Tab2TableList.Add(pn));
						addNodes(pn, selectedPath.FullPath);
					}
					else
					{
						FileInfo fi1 = new FileInfo(selectedPath.FullPath);
						string ext = fi1.Extension;
						Console.WriteLine(ext);
						// The match is a case-sensitive substring of the extension: ".pst" and
						// ".ost" match, ".PST" does not.
						if (ext.Contains("pst") || ext.Contains("ost"))
						{
							// append_pst_folder_hierarchy stamps this shared value on every folder
							// node, so it must be set before the hierarchy is read.
							variables.currentPST = selectedPath.FullPath;
							Node pn = new Node(selectedPath.FullPath, Path.GetFileNameWithoutExtension(selectedPath.Name), selectedPath.FullPath, 0, "file", variables.currentPST, "");
							pn.Parent = nodeTree;
							pn.State = 2;
							InvokeOnMainThread(() => nodeTree.Tab2TableList.Add(pn));
							try
							{
								pst = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(selectedPath.FullPath, false);
							}
							catch
							{
								// An unreadable store shows an alert and is skipped. Its node has
								// already been added, so it appears in the tree without children.
								ShowUnreadablePST(selectedPath.FullPath);
								continue;
							}
							fi = pst.RootFolder;
							append_pst_folder_hierarchy(fi, pn);
						}
					}
					pst?.Dispose();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Recursively adds every store file in the folder, then every subfolder. Tags are built as
		/// parent tag, separator and name, for example "Docs/mail" for mail.pst under a folder
		/// tagged "Docs".
		/// </summary>
		public void addNodes(Node n, string path)
		{
			foreach (String file in Directory.GetFiles(path))
			{
				FileInfo fi1 = new FileInfo(file);
				string ext = fi1.Extension;
				if (ext.Contains("pst") || ext.Contains("ost"))
				{
					variables.currentPST = file;
					Node pn = new Node(Path.GetFileName(file), n.Tag + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file), file, 0, "file", variables.currentPST, "");
					pn.Parent = n;
					pn.State = 2;
					InvokeOnMainThread(() => n.Tab2TableList.Add(pn));
					try
					{
						pst = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(file, false);
					}
					catch
					{
						ShowUnreadablePST(file);
						continue;
					}
					fi = pst.RootFolder;
					append_pst_folder_hierarchy(fi, pn);
					pst.Dispose();
				}
			}
			// Every subdirectory gets a "dir" node even when no store lies below it.
			foreach (String directory in Directory.GetDirectories(path))
			{
				Node pn = new Node(directory, n.Tag + Path.DirectorySeparatorChar + Path.GetFileName(directory), directory, 0, "dir", "", "");
				pn.Parent = n;
				pn.State = 2;
				InvokeOnMainThread(() => n.Tab2TableList.Add(pn));
				addNodes(pn, directory);
			}
		}
		/// <summary>
		/// Queued to the main thread, so the scan does not wait for the user to dismiss the alert.
		/// </summary>
		void ShowUnreadablePST(string path)
		{
			BeginInvokeOnMainThread(() =>
			{
				NSAlert al = new NSAlert
				{
					MessageText = "Unable to read PST/OST file",
					InformativeText = path,
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
			});
		}
		/// <summary>
		/// Same reload-and-expand steps as treeloadTimer_Elapsed. It must be called on the main
		/// thread, and exceptions are swallowed.
		/// </summary>
		void RefreshTab2()
		{
			try
			{
				Tab2Table.ReloadData();
				Tab2Table.ExpandItem(nodeTree);
				if (nodeTree.IsItemGroup)
				{
					foreach (Node node in nodeTree.leaf)
					{
						Tab2Table.ExpandItem(node);
					}
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Recursively adds one "pstdir" node per subfolder of the store, labelled with its item
		/// count, for example "Inbox (42)". It also carries the folder's full path, the store path
		/// and its container class. Any exception stops the walk for this store without an alert.
		/// </summary>
		private void append_pst_folder_hierarchy(FolderInfo fi, Node node)
		{
			try
			{
				foreach (FolderInfo subfolder in fi.GetSubFolders())
				{
					int count = subfolder.ContentCount;
					// The tag uses backslashes whatever the platform separator, so "Docs/mail"
					// becomes "Docs\mail" and its child gets "Docs\mail\Inbox".
					String strTag = node.Tag.Replace(Path.DirectorySeparatorChar, '\\');
					Console.WriteLine(strTag + "   " + subfolder.DisplayName + "   " + subfolder.RetrieveFullPath());
					strTag.Replace(Path.GetFileName(variables.currentPST), "");
					Node pn = new Node(subfolder.DisplayName + " (" + count + ")", strTag + "\\" + subfolder.DisplayName, subfolder.RetrieveFullPath(), count, "pstdir", variables.currentPST, subfolder.ContainerClass);
					pn.Parent = node;
					pn.State = 2;
					InvokeOnMainThread(() => node.Tab2TableList.Add(pn));
					// Recursion only happens when the folder reports subfolders, so leaf folders
					// end the walk.
					if (subfolder.HasSubFolders)
					{
						append_pst_folder_hierarchy(subfolder, pn);
					}
					// Queued without waiting, so the outline is reloaded and expanded after each
					// subfolder while the scan continues.
					BeginInvokeOnMainThread(() =>
					{
						RefreshTab2();
					});
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Ends the whole process when the window's close button is in the mixed state.
		/// </summary>
		public override void ViewWillDisappear()
        {
			var result = View.Window.StandardWindowButton(NSWindowButton.CloseButton);
			if (result.State == NSCellStateValue.Mixed)
			{
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}
        /// <summary>
        /// Sets the Aspose licenses before any store is opened. It then points the destination at
        /// the Desktop, resolves the config file path under the user profile, and fills the format
        /// list according to the product type read from it.
        /// </summary>
        public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			SetDLLLicense();
			destPath.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			variables.configbasepath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
			variables.configfilepath = Path.Combine(variables.configbasepath, variables.configdir);
			variables.configfilepathwithname = Path.Combine(variables.configfilepath, variables.configfile);
			// A missing config file yields "1", which falls through to the last branch below.
			variables.productType = ReadEntryFromConfigFile(variables.configfile, "ProType:");

			// Type "2" offers 13 export formats. Type "3" and any other value offer the same 20.
			if (variables.productType == "2")
			{
				getwindowtitle(variables.personalProductName);
				ActLic.Hidden = true;
				ActLic.Enabled = false;
				exportType.RemoveAllItems();
				exportType.AddItem("PST");
				exportType.AddItem("EML");
				exportType.AddItem("EMLx");
				exportType.AddItem("MSG");
				exportType.AddItem("HTML");
				exportType.AddItem("MHT");
				exportType.AddItem("CSV");
				exportType.AddItem("vCard");
				exportType.AddItem("ICS");
				exportType.AddItem("MBOX");
				exportType.AddItem("Yahoo");
				exportType.AddItem("Gmail");
				exportType.AddItem("Outlook.com");
			}
			else if (variables.productType == "3")
			{
				getwindowtitle(variables.businessProductName);
				ActLic.Hidden = true;
				ActLic.Enabled = false;
				exportType.RemoveAllItems();
				exportType.AddItem("PST");
				exportType.AddItem("EML");
				exportType.AddItem("EMLx");
				exportType.AddItem("MSG");
				exportType.AddItem("HTML");
				exportType.AddItem("MHT");
				exportType.AddItem("CSV");
				exportType.AddItem("vCard");
				exportType.AddItem("ICS");
				exportType.AddItem("MBOX");
				exportType.AddItem("Yahoo");
				exportType.AddItem("Gmail");
				exportType.AddItem("Outlook.com");
				exportType.AddItem("Thunderbird");
				exportType.AddItem("PDF");
				exportType.AddItem("IMAP");
				exportType.AddItem("Office 365");
				exportType.AddItem("DOC");
				exportType.AddItem("TXT");
				exportType.AddItem("OLM");
			}
			else
			{
				getwindowtitle(variables.demoProductName);
				ActLic.Hidden = false;
				ActLic.Enabled = true;
				exportType.RemoveAllItems();
				exportType.AddItem("PST");
				exportType.AddItem("EML");
				exportType.AddItem("EMLx");
				exportType.AddItem("MSG");
				exportType.AddItem("HTML");
				exportType.AddItem("MHT");
				exportType.AddItem("CSV");
				exportType.AddItem("vCard");
				exportType.AddItem("ICS");
				exportType.AddItem("MBOX");
				exportType.AddItem("Yahoo");
				exportType.AddItem("Gmail");
				exportType.AddItem("Outlook.com");
				exportType.AddItem("Thunderbird");
				exportType.AddItem("PDF");
				exportType.AddItem("IMAP");
				exportType.AddItem("Office 365");
				exportType.AddItem("DOC");
				exportType.AddItem("TXT");
				exportType.AddItem("OLM");
			}

			// Export code receives the selected index as variables.nameType, so the order of these
			// 10 entries (indexes 0 to 9) is part of their meaning.
			fileNames.RemoveAllItems();
			fileNames.AddItem("Subject + Date (dd-mm-yyyy)");
			fileNames.AddItem("From + Subject + Date (yyyy-mm-dd)");
			fileNames.AddItem("From + Subject + Date (dd-mm-yyyy)");
			fileNames.AddItem("Date (dd-mm-yyyy) + From + Subject");
			fileNames.AddItem("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
			fileNames.AddItem("Date (yyyy-mm-dd-hhmm)");
			fileNames.AddItem("From + Date (yyyy-mm-dd-hhmm)");
			fileNames.AddItem("Date (mm-dd-yyyy) + Subject + From");
			fileNames.AddItem("Date(yyyy-mm-dd) + From + Subject");
			fileNames.AddItem("Auto Increment");
		}


		/// <summary>
		/// Window may not be attached yet, and the exception is swallowed.
		/// </summary>
		public void getwindowtitle(string strTitle)
        {
			try
			{
				View.Window.Title = strTitle;
			}
            catch 
			{
			}
        }



        /// <summary>
        /// Each license text is Base64-decoded to UTF-8 bytes and passed to the library as a
        /// stream. Failures are swallowed, leaving that library without a license.
        /// </summary>
        private void SetDLLLicense()
		{
			try
			{//For Aspose.Email
				var aspEmail = "<ASPOSE_LICENSE_BASE64>";
				byte[] data1 = Convert.FromBase64String(aspEmail);
				string decodedString1 = Encoding.UTF8.GetString(data1);
				MemoryStream license1 = new MemoryStream(Encoding.UTF8.GetBytes(decodedString1));
                Aspose.Email.License License1 = new Aspose.Email.License();
                License1.SetLicense(license1);
			}
			catch { }
			try
			{//For Aspose.Words
				var aspWords = "<ASPOSE_LICENSE_BASE64>";
				byte[] data2 = Convert.FromBase64String(aspWords);
				string decodedString2 = Encoding.UTF8.GetString(data2);
				MemoryStream license2 = new MemoryStream(Encoding.UTF8.GetBytes(decodedString2));
                Aspose.Words.License License2 = new Aspose.Words.License();
                License2.SetLicense(license2);
			}
			catch { }
		}
		/// <summary>
		/// XORs every character with the key. For example, key 1 turns 'A' (65) into '@' (64), and
		/// applying the same key again restores the text.
		/// </summary>
		private static string EDL(int key, string message)
		{
			char[] arrMessage = message.ToCharArray();
			string result = string.Empty;

			for (int i = 0; i < arrMessage.Length; i++)
			{
				result += ((char)(arrMessage[i] ^ key)).ToString();
			}

			return result;
		}
		/// <summary>
		/// Locks the credential fields while a login runs. HideLoginCursor unlocks them again on
		/// failure and after success.
		/// </summary>
		public void ShowLoginCursor()
		{
			try
			{
				emailAddress.Enabled = false;
				passWord.Enabled = false;
				checkingText.Hidden = false;
				LoginCursor.Hidden = false;
				LoginCursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideLoginCursor()
		{
			try
			{
				emailAddress.Enabled = true;
				passWord.Enabled = true;
				checkingText.Hidden = true;
				LoginCursor.StopAnimation(this);
				LoginCursor.Hidden = true;
			}
			catch
			{
			}
		}
		public void ShowTVCursor()
		{
			try
			{
				scanningText.Hidden = false;
				ScanCursor.Hidden = false;
				ScanCursor.StartAnimation(this);
			}
			catch
			{
			}
		}
		public void HideTVCursor()
		{
			try
			{
				scanningText.Hidden = true;
				ScanCursor.StopAnimation(this);
				ScanCursor.Hidden = true;
			}
			catch
			{
			}
		}
		/// <summary>
		/// Looks for the local mail folder of the Thunderbird profile named on the second line of
		/// profiles.ini. It falls back to the first profile directory ending in ".default" and
		/// returns "Not Found" when neither is found or anything throws. exportTypeClicked compares
		/// against that exact text.
		/// </summary>
		public string getthunderbirdpath()
		{
			String strDefPath = "Not Found";
			try
			{
				String strDefaultProfile = String.Empty;
				String strUserDir = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				String strProfilePath = strUserDir + "/Library/Thunderbird/Profiles";
				try
				{
					strUserDir = strUserDir + "/Library/Thunderbird/profiles.ini";
					using (StreamReader profilesReader = new StreamReader(strUserDir))
					{
						// The first line is skipped; the second is expected in the form
						// "Default=Profiles/<name>", and the prefix is removed to leave the
						// profile folder name.
						profilesReader.ReadLine();
						strDefaultProfile = profilesReader.ReadLine();
						strDefaultProfile = strDefaultProfile.Replace("Default=Profiles/", "");
					}
				}
				catch { }
				DirectoryInfo dir = new DirectoryInfo(strProfilePath);
				var folderPath = String.Empty;
				if (Directory.Exists(strProfilePath + "/" + strDefaultProfile) && strDefaultProfile.Length > 0)
				{
					folderPath = strProfilePath + "/" + strDefaultProfile;
				}
				else
				{
					// Enumeration order decides which profile wins when several end in ".default".
					foreach (var dir2 in dir.EnumerateDirectories())
					{
						if (dir2.Name.EndsWith(".default"))
						{
							folderPath = dir2.FullName;
							break;
						}
					}
				}
				if (folderPath.Length > 0)
				{
					// For example, profile "x.default" gives
					// ~/Library/Thunderbird/Profiles/x.default/Mail/Local Folders.
					folderPath += "/Mail/Local Folders";
					strDefPath = folderPath;
				}
				return strDefPath;
			}
			catch (System.Exception err)
			{
				return strDefPath;
			}
		}

		/// <summary>
		/// Hands this controller to the About and Activation dialogs. For activation it also
		/// subscribes to HideActButton to re-read the product type.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			base.PrepareForSegue(segue, sender);
			switch (segue.Identifier)
			{
				case "aboutus":
					AboutUsDialogue aboutDialogue = segue.DestinationController as AboutUsDialogue;
					aboutDialogue.Presentor = this;
					break;
				case "activation":
					ActivationDialogue activationDialogue = segue.DestinationController as ActivationDialogue;
					// After activation, type "2" rebuilds the format list with 13 entries. Other
					// types keep whatever list ViewWillAppear built.
					activationDialogue.HideActButton += (s, args) =>
					{
						ActLic.Hidden = true;
						variables.productType = ReadEntryFromConfigFile(variables.configfile, "ProType:");
						if (variables.productType == "2")
						{
							getwindowtitle(variables.personalProductName);
							ActLic.Hidden = true;
							ActLic.Enabled = false;
							exportType.RemoveAllItems();
							exportType.AddItem("PST");
							exportType.AddItem("EML");
							exportType.AddItem("EMLx");
							exportType.AddItem("MSG");
							exportType.AddItem("HTML");
							exportType.AddItem("MHT");
							exportType.AddItem("CSV");
							exportType.AddItem("vCard");
							exportType.AddItem("ICS");
							exportType.AddItem("MBOX");
							exportType.AddItem("Yahoo");
							exportType.AddItem("Gmail");
							exportType.AddItem("Outlook.com");
						}
						else if (variables.productType == "3")
						{
							getwindowtitle(variables.businessProductName);
							ActLic.Hidden = true;
							ActLic.Enabled = false;
						}
						else
						{
							getwindowtitle(variables.demoProductName);
							ActLic.Hidden = false;
							ActLic.Enabled = true;
						}
					};
					activationDialogue.Presentor = this;
					break;
			}
		}

		/// <summary>
		/// Each line is decrypted with variables.encdeckey. The first line containing the key
		/// returns the text after the key's length, for example "ProType:3" gives "3". A missing
		/// file or any error returns "1", with an alert for errors; a file without the key returns
		/// "".
		/// </summary>
		public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
		{
			try
			{
				string strConfigPath = variables.configfilepath + "/" + strFileName;
				if (!File.Exists(strConfigPath))
				{
					return "1";
				}
				using (StreamReader reader = new StreamReader(new FileStream(strConfigPath, FileMode.Open, FileAccess.Read)))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						string decrypted = Security.Decrypt(line, variables.encdeckey);
						if (decrypted.Contains(strDataToRead))
						{
							// Substring cuts by the key's length from the start of the line, so
							// the key is expected at the beginning.
							return decrypted.Substring(strDataToRead.Length);
						}
					}
				}
				return "";
			}
			catch (Exception)
			{
				NSAlert al = new NSAlert
				{
					AlertStyle = NSAlertStyle.Critical,
					MessageText = "Error in reading product config file. ",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
				return "1";
			}
		}

		partial void addFilesbtn(NSObject sender)
		{
			NSOpenPanel openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = true;
			openPanel.CanChooseDirectories = false;
			openPanel.AllowsMultipleSelection = true;
			// A return of 1 is the panel's OK response. Cancel leaves both lists unchanged.
			if (openPanel.RunModal() == 1)
			{
				foreach (NSUrl url in openPanel.Urls)
				{
					// Duplicates are skipped by substring match. Both lists receive the entry
					// together to keep their indexes aligned.
					if (!fileexistsinlist(url.RelativePath))
					{
						string name = Path.GetFileName(url.RelativePath);
						variables.selectedPaths.Add(new SelectedPath(url.RelativePath, name, false));
						DataSource.Paths.Add(new SelectedPath(url.RelativePath, name, false));
					}
				}
				fileFolders.DataSource = DataSource;
				fileFolders.Delegate = new PathTableDelegate(DataSource);
				fileFolders.ReloadData();
			}
		}

		/// <summary>
		/// Folders are added without the duplicate check used for files, and both lists again
		/// receive the entry together.
		/// </summary>
		partial void addFoldersbtn(NSObject sender)
		{
			NSOpenPanel openPanel = NSOpenPanel.OpenPanel;
			openPanel.CanChooseFiles = false;
			openPanel.CanChooseDirectories = true;
			if (openPanel.RunModal() == 1)
			{
				foreach (NSUrl url in openPanel.Urls)
				{
					string name = Path.GetFileName(url.RelativePath);
					variables.selectedPaths.Add(new SelectedPath(url.RelativePath, name, true));
					DataSource.Paths.Add(new SelectedPath(url.RelativePath, name, true));
				}
				fileFolders.DataSource = null;
				fileFolders.DataSource = DataSource;
				fileFolders.Delegate = new PathTableDelegate(DataSource);
			}
		}

		partial void appPassClick(NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.belvoto.example/help/mail-settings.html") { UseShellExecute = true });
		}

		/// <summary>
		/// Steps the wizard back one tab and undoes what that tab's Next built or accumulated.
		/// </summary>
		partial void BackClick(NSObject sender)
		{
			if (tabview.Selected == treeTab)
			{
				tabview.Select(selectTab);
				Back.Enabled = true;
				Back.Hidden = true;
				Next.Enabled = true;
				Next.Hidden = false;
				Next.Title = "Next";
				HideBusyCursor();
				Next.Enabled = true;
				// The scanned tree is dropped, so the next Next rescans every path.
				nodeTree.Tab2TableList.Clear();
				Tab2Table.ReloadData();
				treeloadTimer.Stop();
			}
			else if (tabview.Selected == optionsTab)
			{
				// getCheckedNodes appends to these lists, so they are cleared before the user
				// reselects.
				variables.selectedFiles.Clear();
				variables.selectedPST.Clear();
				tabview.Select(treeTab);
				Back.Enabled = true;
				Back.Hidden = false;
				Next.Enabled = true;
				Next.Hidden = false;
				Next.Title = "Next";
				Next.Enabled = true;
			}
			else if (tabview.Selected == exportTab)
			{
				tabview.Select(optionsTab);
				Back.Enabled = true;
				Back.Hidden = false;
				Next.Enabled = true;
				Next.Hidden = false;
				Next.Title = "Export";
				viewReport.Hidden = true;
				viewReport.Enabled = false;
				Next.Enabled = true;
				// All counters and per-file lists the timer reads are reset so that a new run
				// starts from zero rows.
				variables.fileCount = 0;
				variables.exportStatlist.Clear();
				variables.totExportedCountlist.Clear();
				variables.totCalendarCountlist.Clear();
				variables.totContactCountlist.Clear();
				variables.totItenCountlist.Clear();
				variables.emailCount = 0;
				variables.pstfilesList.Clear();
				variables.fileCountdisp = 0;
				variables.contactCount = 0;
				variables.calendarCount = 0;
				variables.contactperfolderCount = 0;
				variables.emailperfolderCount = 0;
				variables.calendarperfolderCount = 0;
				if (variables.stopExport)
				{
					variables.stopExport = false;
				}
			}
		}

		partial void browseButtonClick(NSObject sender)
		{
			NSOpenPanel openPanel = new NSOpenPanel();
			openPanel.CanChooseDirectories = true;
			openPanel.CanChooseFiles = false;
			if (openPanel.RunModal() == 1)
			{
				destPath.StringValue = openPanel.Url.RelativePath;
			}
		}

		partial void buyBtn(NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.belvoto.example/outlook-export/") { UseShellExecute = true });
		}

		/// <summary>
		/// Together with extractAttachClick, keeps exactly one of the two attachment buttons on.
		/// </summary>
		partial void embedAttachClick(NSObject sender)
		{
			embedAttach.State = NSCellStateValue.On;
			extractAttach.State = NSCellStateValue.Off;
		}

		/// <summary>
		/// Shows the controls for the chosen format. The ifs are not exclusive and run in order, so
		/// for types listed in several blocks the later block wins. MBOX ends with file names
		/// disabled, and HTML and MHT end with the settings of the HTML block.
		/// </summary>
		partial void exportTypeClicked(NSObject sender)
		{
			string strType = exportType.SelectedItem.Title;
			if (strType == "PST")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = true;
				pstBox.Hidden = false;
				loginBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				pdfBox.Hidden = true;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "OLM")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = true;
				pstBox.Hidden = true;
				loginBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				pdfBox.Hidden = true;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "EML" || strType == "TXT" || strType == "MSG" || strType == "DOC" || strType == "EMLx" || strType == "HTML" || strType == "MHT")
			{
				fileNames.Enabled = true;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "PDF")
			{
				fileNames.Enabled = true;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = false;
				loginBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			// This block does not touch loginBox, so for HTML, MHT, MBOX and Thunderbird its state
			// comes from the other blocks that match.
			if (strType == "HTML" || strType == "MHT" || strType == "MBOX" || strType == "Thunderbird")
			{
				fileNames.Enabled = true;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "vCard" || strType == "ICS")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				loginBox.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "MBOX" || strType == "CSV")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = true;
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "Thunderbird")
			{
				fileNameBox.Hidden = false;
				destBox.Hidden = false;
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = true;
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				appPassHelp.Hidden = true;
				// When a profile is found, the destination is filled and the method returns before
				// the alert.
				string strThunderbirdPath = getthunderbirdpath();
				if (strThunderbirdPath != "Not Found")
				{
					destPath.StringValue = strThunderbirdPath;
					return;
				}
				destPath.StringValue = "";
				NSAlert al = new NSAlert
				{
					MessageText = "Thunderbird Not Found",
					InformativeText = "Thunderbird is not installed. For exporting messages, Please select a desired destination path and proceed.",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
				passField.Hidden = true;
				passWord.Hidden = true;
			}
			// Gmail and Yahoo need a password field and the app-password help, but no destination,
			// because export goes to the mailbox.
			if (strType == "Gmail" || strType == "Yahoo")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = false;
				fileNameBox.Hidden = true;
				destBox.Hidden = true;
				accounDetails.StringValue = "Enter " + strType + " Account Details :";
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = false;
				passWord.Hidden = false;
				appPassHelp.Hidden = false;
			}
			if (strType == "Office 365" || strType == "Outlook.com")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = false;
				fileNameBox.Hidden = true;
				destBox.Hidden = true;
				accounDetails.StringValue = "Enter " + strType + " Account Details :";
				imapHost.Hidden = true;
				imaphostText.Hidden = true;
				imapPort.Hidden = true;
				imapPortText.Hidden = true;
				passField.Hidden = true;
				passWord.Hidden = true;
				appPassHelp.Hidden = true;
			}
			if (strType == "IMAP")
			{
				fileNames.Enabled = false;
				sepPst.Enabled = false;
				pstBox.Hidden = true;
				pdfBox.Hidden = true;
				loginBox.Hidden = false;
				fileNameBox.Hidden = true;
				destBox.Hidden = true;
				accounDetails.StringValue = "Enter " + strType + " Account Details :";
				imapHost.Hidden = false;
				imaphostText.Hidden = false;
				imapPort.Hidden = false;
				imapPortText.Hidden = false;
				passField.Hidden = false;
				passWord.Hidden = false;
				appPassHelp.Hidden = true;
			}
		}

		partial void extractAttachClick(NSObject sender)
		{
			embedAttach.State = NSCellStateValue.Off;
			extractAttach.State = NSCellStateValue.On;
		}

		partial void helpBtn(NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.belvoto.example/outlook-export/") { UseShellExecute = true });
		}

		/// <summary>
		/// Acts by the current tab. Selection starts the tree scan, the tree tab collects checked
		/// stores, the export tab asks to stop, and the options tab reads the settings and starts
		/// either a login thread or the file export.
		/// </summary>
		partial void NextButtonClick(NSObject sender)
		{
			if (tabview.Selected == selectTab)
			{
				if (variables.selectedPaths.Count == 0)
				{
					NSAlert al = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						MessageText = "You have not selected any files or folders",
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					al.RunModal();
					HideBusyCursor();
					return;
				}
				tabview.Select(treeTab);
				Back.Enabled = true;
				Back.Hidden = false;
				Next.Hidden = false;
				Next.Title = "Next";
				Next.Enabled = false;
				// New root for every scan. Its State 2 matches every node below it.
				nodeTree = new Node("Root", "Root", "Root", 0, "Root", "", "");
				nodeTreeRoot = nodeTree;
				nodeTree.Parent = null;
				nodeTree.State = 2;
				ShowTVCursor();
				Tab2DataSourceObj = new Tab2TableDataSource();
				Tab2DataSourceObj.Tab2TableList.Add(nodeTree);
				Tab2Table.DataSource = Tab2DataSourceObj;
				Tab2Table.Delegate = new Tab2TableDelegate(Tab2DataSourceObj);
				// The scan runs on a worker so the UI stays responsive; completion re-enables
				// Next.
				BackgroundWorker treeload = new BackgroundWorker();
				treeload.DoWork += new DoWorkEventHandler(treeload_DoWork);
				treeload.RunWorkerCompleted += new RunWorkerCompletedEventHandler(treeload_RunWorkerCompleted);
				treeload.RunWorkerAsync();
				return;
			}
			if (tabview.Selected == treeTab)
			{
				List<string> psts = new List<string>();
				foreach (Node node in nodeTree.Tab2TableList)
				{
					getCheckedNodes(node, psts);
				}
				// Distinct collapses stores with several checked folders to one path each. The
				// count is the progress maximum.
				variables.selectedPST = psts.Distinct().ToList();
				if (variables.selectedPST.Count == 0)
				{
					NSAlert al = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						MessageText = "No PST/OST Found",
						InformativeText = "Please select at least one PST/OST file and then press Next button.",
						Icon = NSImage.ImageNamed(NSImageName.Caution)
					};
					al.RunModal();
					return;
				}
				tabview.Select(optionsTab);
				Back.Enabled = true;
				Back.Hidden = false;
				Next.Enabled = true;
				Next.Hidden = false;
				Next.Title = "Export";
				Next.Enabled = true;
				if (exportType.SelectedItem.Title == "PST")
				{
					fileNames.Enabled = false;
					sepPst.Enabled = true;
					fileNameBox.Hidden = false;
					destBox.Hidden = false;
					loginBox.Hidden = true;
					pstBox.Hidden = false;
					pdfBox.Hidden = true;
				}
				return;
			}
			if (tabview.Selected == exportTab)
			{
				NSAlert al = new NSAlert
				{
					MessageText = "Aborted",
					InformativeText = "Are you sure to want to stop the conversion?"
				};
				al.AddButton("Yes");
				al.AddButton("No");
				// 1000 is the return code of the first button added, "Yes". The flag it sets is
				// what the completion handler checks to show the aborted message.
				if (al.RunModal() == 1000)
				{
					variables.stopExport = true;
				}
				return;
			}
			if (tabview.Selected != optionsTab)
			{
				return;
			}
			variables.exportType = exportType.SelectedItem.Title;
			variables.emailId = emailAddress.StringValue;
			variables.password = passWord.StringValue;
			variables.nameType = (int)fileNames.IndexOfSelectedItem;
			// Entry 15 of the current culture's date-time format list is used, so the shape of the
			// folder-name suffix depends on the culture.
			string strDate = DateTime.Now.GetDateTimeFormats()[15];
			if (variables.exportType == "Office 365" || variables.exportType == "Outlook.com" || variables.exportType == "Gmail" || variables.exportType == "Yahoo" || variables.exportType == "IMAP")
			{
				variables.rootname = "BelvoTo_" + strDate;
				ShowLoginCursor();
				// Login runs on a new thread, which immediately queues its work to the main
				// thread.
				new Thread(new ThreadStart(startlogin)).Start();
				return;
			}
			// The remaining settings are read only for file exports; remote targets return above
			// without them.
			variables.separatePST = sepPst.State == NSCellStateValue.On;
			if (variables.exportType == "PDF")
			{
				if (embedAttach.State == NSCellStateValue.On)
				{
					variables.embedAttach = true;
				}
				else if (extractAttach.State == NSCellStateValue.On)
				{
					variables.embedAttach = false;
				}
			}
			if (destPath.StringValue.Length != 0)
			{
				// Output goes into a new timestamped subfolder. If it cannot be created, the
				// chosen folder itself is used.
				variables.destination = destPath.StringValue + Path.DirectorySeparatorChar + "BelvoTo_" + strDate;
				try
				{
					Directory.CreateDirectory(variables.destination);
				}
				catch
				{
					variables.destination = destPath.StringValue;
				}
				exportTable.ExportList.Clear();
				ExportTable.DataSource = exportTable;
				ExportTable.Delegate = new ExportTableDelegate(exportTable);
				ExportTable.ReloadData();
				tabview.Select(exportTab);
				// Unlike the remote path, Back stays disabled until the completion handler enables
				// it.
				Back.Enabled = false;
				Back.Hidden = false;
				Next.Enabled = true;
				Next.Hidden = false;
				Next.Title = "Stop";
				BackgroundWorker exportbgw = new BackgroundWorker();
				exportbgw.DoWork += new DoWorkEventHandler(Exportbgw_DoWork);
				exportbgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Exportbgw_RunWorkerCompleted);
				exportTimer.Enabled = true;
				exportTimer.Elapsed += new ElapsedEventHandler(exportTimer_Elapsed);
				exportTimer.Start();
				exportProgress.MaxValue = variables.selectedPST.Count;
				if (exportbgw.IsBusy == false)
				{
					exportbgw.RunWorkerAsync();
				}
			}
			else
			{
				NSAlert al = new NSAlert
				{
					MessageText = "You have not selected destination path.",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
			}
		}

		/// <summary>
		/// Clears both lists together so their indexes stay aligned.
		/// </summary>
		partial void removeBtn(NSObject sender)
		{
			DataSource.Paths.Clear();
			fileFolders.DataSource = null;
			fileFolders.DataSource = DataSource;
			fileFolders.Delegate = new PathTableDelegate(DataSource);
			variables.selectedPaths.Clear();
		}

		partial void remSelectedbtn(NSObject sender)
		{
			NSIndexSet selectedRows = fileFolders.SelectedRows;
			if (selectedRows.Count == 0)
			{
				NSAlert al = new NSAlert
				{
					AlertStyle = NSAlertStyle.Informational,
					MessageText = "You have not selected any files or folders to remove",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				};
				al.RunModal();
				return;
			}
			// Selected indexes come in ascending order, and each removal shifts later rows up by
			// one. With rows 1 and 3 selected, row 1 is removed first, then index 3-1=2, which
			// holds the original row 3.
			int removed = 0;
			foreach (nuint row in selectedRows)
			{
				int index = (int)row;
				variables.selectedPaths.RemoveAt(index - removed);
				DataSource.Paths.RemoveAt(index - removed);
				removed++;
			}
			fileFolders.DataSource = DataSource;
			fileFolders.Delegate = new PathTableDelegate(DataSource);
			fileFolders.ReloadData();
		}

		partial void supportBtn(NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.belvoto.example/support/") { UseShellExecute = true });
		}

		/// <summary>
		/// Opens the same Desktop log file that the completion handler opens.
		/// </summary>
		partial void viewReportClick(NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/BelvoTo/PSTWizard/SavingLog.txt") { UseShellExecute = true });
		}
	}
}
