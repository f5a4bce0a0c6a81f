// WARNING
//
// This file has been generated automatically by Visual Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace DorlaNex
{
	[Register ("ViewController")]
	partial class ViewController
	{
		[Outlet]
		AppKit.NSTextField accounDetails { get; set; }

		[Outlet]
		AppKit.NSButton ActLic { get; set; }

		[Outlet]
		AppKit.NSButton appPassHelp { get; set; }

		[Outlet]
		AppKit.NSButton Back { get; set; }

		[Outlet]
		AppKit.NSButtonCell BackButtonClick { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator BusyCursor { get; set; }

		[Outlet]
		AppKit.NSTextField checkingText { get; set; }

		[Outlet]
		AppKit.NSBox destBox { get; set; }

		[Outlet]
		AppKit.NSTextField destPath { get; set; }

		[Outlet]
		AppKit.NSTextField emailAddress { get; set; }

		[Outlet]
		AppKit.NSButton embedAttach { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator Export2Cursor { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator ExportCursor { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator exportProgress { get; set; }

		[Outlet]
		AppKit.NSTabViewItem exportTab { get; set; }

		[Outlet]
		AppKit.NSTextField passField { get; set; }

		[Outlet]
		AppKit.NSTableView ExportTable { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol1 { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol2 { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol3 { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol4 { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol5 { get; set; }

		[Outlet]
		AppKit.NSTableColumn ExportTableCol6 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton exportType { get; set; }

		[Outlet]
		AppKit.NSButton extractAttach { get; set; }

		[Outlet]
		AppKit.NSTableView fileFolders { get; set; }

		[Outlet]
		AppKit.NSBox fileNameBox { get; set; }

		[Outlet]
		AppKit.NSPopUpButton fileNames { get; set; }

		[Outlet]
		AppKit.NSTextField foldertext { get; set; }

		[Outlet]
		AppKit.NSTextField imapHost { get; set; }

		[Outlet]
		AppKit.NSTextField imaphostText { get; set; }

		[Outlet]
		AppKit.NSTextField imapPort { get; set; }

		[Outlet]
		AppKit.NSTextField imapPortText { get; set; }

		[Outlet]
		AppKit.NSTextField itemtext { get; set; }

		[Outlet]
		AppKit.NSBox loginBox { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator LoginCursor { get; set; }

		[Outlet]
		AppKit.NSButton Next { get; set; }

		[Outlet]
		AppKit.NSTabViewItem optionsTab { get; set; }

		[Outlet]
		AppKit.NSSecureTextField passWord { get; set; }

		[Outlet]
		AppKit.NSBox pdfBox { get; set; }

		[Outlet]
		AppKit.NSBox pstBox { get; set; }

		[Outlet]
		AppKit.NSTextField psttext { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator ScanCursor { get; set; }

		[Outlet]
		AppKit.NSTextField scanningText { get; set; }

		[Outlet]
		AppKit.NSTabViewItem selectTab { get; set; }

		[Outlet]
		AppKit.NSButton sepPst { get; set; }

		[Outlet]
		AppKit.NSOutlineView Tab2Table { get; set; }

		[Outlet]
		AppKit.NSTabView tabview { get; set; }

		[Outlet]
		AppKit.NSTextField totalFiles { get; set; }

		[Outlet]
		AppKit.NSTabViewItem treeTab { get; set; }

		[Outlet]
		AppKit.NSButton viewReport { get; set; }

		[Action ("addFilesbtn:")]
		partial void addFilesbtn (Foundation.NSObject sender);

		[Action ("addFoldersbtn:")]
		partial void addFoldersbtn (Foundation.NSObject sender);

		[Action ("appPassClick:")]
		partial void appPassClick (Foundation.NSObject sender);

		[Action ("BackClick:")]
		partial void BackClick (Foundation.NSObject sender);

		[Action ("browseButtonClick:")]
		partial void browseButtonClick (Foundation.NSObject sender);

		[Action ("buyBtn:")]
		partial void buyBtn (Foundation.NSObject sender);

		[Action ("embedAttachClick:")]
		partial void embedAttachClick (Foundation.NSObject sender);

		[Action ("exportTypeClicked:")]
		partial void exportTypeClicked (Foundation.NSObject sender);

		[Action ("extractAttachClick:")]
		partial void extractAttachClick (Foundation.NSObject sender);

		[Action ("helpBtn:")]
		partial void helpBtn (Foundation.NSObject sender);

		[Action ("NextButtonClick:")]
		partial void NextButtonClick (Foundation.NSObject sender);
		
		[Action ("removeBtn:")]
		partial void removeBtn (Foundation.NSObject sender);

		[Action ("remSelectedbtn:")]
		partial void remSelectedbtn (Foundation.NSObject sender);

		[Action ("supportBtn:")]
		partial void supportBtn (Foundation.NSObject sender);

		[Action ("viewReportClick:")]
		partial void viewReportClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (accounDetails != null) {
				accounDetails.Dispose ();
				accounDetails = null;
			}

			if (ActLic != null) {
				ActLic.Dispose ();
				ActLic = null;
			}

			if (appPassHelp != null) {
				appPassHelp.Dispose ();
				appPassHelp = null;
			}

			if (Back != null) {
				Back.Dispose ();
				Back = null;
			}

			if (BackButtonClick != null) {
				BackButtonClick.Dispose ();
				BackButtonClick = null;
			}

			if (BusyCursor != null) {
				BusyCursor.Dispose ();
				BusyCursor = null;
			}

			if (checkingText != null) {
				checkingText.Dispose ();
				checkingText = null;
			}

			if (destBox != null) {
				destBox.Dispose ();
				destBox = null;
			}

			if (destPath != null) {
				destPath.Dispose ();
				destPath = null;
			}

			if (emailAddress != null) {
				emailAddress.Dispose ();
				emailAddress = null;
			}

			if (embedAttach != null) {
				embedAttach.Dispose ();
				embedAttach = null;
			}

			if (Export2Cursor != null) {
				Export2Cursor.Dispose ();
				Export2Cursor = null;
			}

			if (ExportCursor != null) {
				ExportCursor.Dispose ();
				ExportCursor = null;
			}

			if (exportProgress != null) {
				exportProgress.Dispose ();
				exportProgress = null;
			}

			if (exportTab != null) {
				exportTab.Dispose ();
				exportTab = null;
			}

			if (passField != null) {
				passField.Dispose ();
				passField = null;
			}

			if (ExportTable != null) {
				ExportTable.Dispose ();
				ExportTable = null;
			}

			if (ExportTableCol1 != null) {
				ExportTableCol1.Dispose ();
				ExportTableCol1 = null;
			}

			if (ExportTableCol2 != null) {
				ExportTableCol2.Dispose ();
				ExportTableCol2 = null;
			}

			if (ExportTableCol3 != null) {
				ExportTableCol3.Dispose ();
				ExportTableCol3 = null;
			}

			if (ExportTableCol4 != null) {
				ExportTableCol4.Dispose ();
				ExportTableCol4 = null;
			}

			if (ExportTableCol5 != null) {
				ExportTableCol5.Dispose ();
				ExportTableCol5 = null;
			}

			if (ExportTableCol6 != null) {
				ExportTableCol6.Dispose ();
				ExportTableCol6 = null;
			}

			if (exportType != null) {
				exportType.Dispose ();
				exportType = null;
			}

			if (extractAttach != null) {
				extractAttach.Dispose ();
				extractAttach = null;
			}

			if (fileFolders != null) {
				fileFolders.Dispose ();
				fileFolders = null;
			}

			if (fileNameBox != null) {
				fileNameBox.Dispose ();
				fileNameBox = null;
			}

			if (fileNames != null) {
				fileNames.Dispose ();
				fileNames = null;
			}

			if (foldertext != null) {
				foldertext.Dispose ();
				foldertext = null;
			}

			if (imapHost != null) {
				imapHost.Dispose ();
				imapHost = null;
			}

			if (imaphostText != null) {
				imaphostText.Dispose ();
				imaphostText = null;
			}

			if (imapPort != null) {
				imapPort.Dispose ();
				imapPort = null;
			}

			if (imapPortText != null) {
				imapPortText.Dispose ();
				imapPortText = null;
			}

			if (itemtext != null) {
				itemtext.Dispose ();
				itemtext = null;
			}

			if (loginBox != null) {
				loginBox.Dispose ();
				loginBox = null;
			}

			if (LoginCursor != null) {
				LoginCursor.Dispose ();
				LoginCursor = null;
			}

			if (Next != null) {
				Next.Dispose ();
				Next = null;
			}

			if (optionsTab != null) {
				optionsTab.Dispose ();
				optionsTab = null;
			}

			if (passWord != null) {
				passWord.Dispose ();
				passWord = null;
			}

			if (pdfBox != null) {
				pdfBox.Dispose ();
				pdfBox = null;
			}

			if (pstBox != null) {
				pstBox.Dispose ();
				pstBox = null;
			}

			if (psttext != null) {
				psttext.Dispose ();
				psttext = null;
			}

			if (ScanCursor != null) {
				ScanCursor.Dispose ();
				ScanCursor = null;
			}

			if (scanningText != null) {
				scanningText.Dispose ();
				scanningText = null;
			}

			if (selectTab != null) {
				selectTab.Dispose ();
				selectTab = null;
			}

			if (sepPst != null) {
				sepPst.Dispose ();
				sepPst = null;
			}

			if (Tab2Table != null) {
				Tab2Table.Dispose ();
				Tab2Table = null;
			}

			if (tabview != null) {
				tabview.Dispose ();
				tabview = null;
			}

			if (totalFiles != null) {
				totalFiles.Dispose ();
				totalFiles = null;
			}

			if (treeTab != null) {
				treeTab.Dispose ();
				treeTab = null;
			}

			if (viewReport != null) {
				viewReport.Dispose ();
				viewReport = null;
			}
		}
	}
}
