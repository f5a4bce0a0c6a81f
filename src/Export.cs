/*
 * Converts the folders selected from PST files into other targets: single-message files (MSG, EML,
 * HTML, MHT, PDF, DOC, TXT), per-folder CSV and MBOX files, vCard and ICS files, another PST, an
 * XML tree packed into an .olm archive, or remote mailboxes through IMAP or the backupeWSClient.
 * Each public save method loops over variables.selectedPST and then over the
 * variables.selectedFiles nodes of that PST. For each node it prepares a destination, opens the
 * source PST and passes the root subfolders to a matching recursive get… walker, which exports
 * only the folder whose RetrieveFullPath equals node.FullPath. All progress and control state is
 * shared through the static variables class: stopExport is checked between steps to abort, and
 * counters, status lists and Log entries record what was converted.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Aspose.Email;
using System.IO;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using System.Text;
using Aspose.Words;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Filespec;
using iText.Layout;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Font;
using iText.IO.Font;
using iText.Layout.Properties;
using iText.Layout.Element;
using iText.Kernel.Colors;
using iText.Kernel.Pdf.Extgstate;

namespace DorlaNex
{
	class Export
	{
		/// <summary>
		/// Folder cursors for savetoPST. For each node, rootfolder is reset to the top folder named
		/// after the source PST in the output store, and parentfolder then moves down one level per
		/// node.Tag segment. Both are overwritten for every node, so no folder carries over from
		/// one node to the next.
		/// </summary>
		public static Aspose.Email.Storage.Pst.FolderInfo rootfolder = new FolderInfo ();
		public static Aspose.Email.Storage.Pst.FolderInfo roottemp = new FolderInfo ();
		public static Aspose.Email.Storage.Pst.FolderInfo parentfolder = new FolderInfo ();
		/// <summary>
		/// URI cursors for savetoo365. rootUri is the mailbox root, exInfoUri is the
		/// variables.rootname folder under it, and parentUri moves down the node.Tag segments until
		/// it names the folder that getmessageso365 appends into.
		/// </summary>
		public static string rootUri = null, exInfoUri = null, parentUri = null;
		/// <summary>
		/// Folders returned by CreateFolder in savetoo365. They are kept only so their Uri can be
		/// read right after creation.
		/// </summary>
		public static Aspose.Email.Clients.Exchange.ExchangeFolderInfo root = null, parent = null;
		/// <summary>
		/// Mailbox information fetched again for every node in savetoo365. Its RootUri is where the
		/// rootname folder is looked up or created.
		/// </summary>
		public static Aspose.Email.Clients.Exchange.ExchangeMailboxInfo mailboxInfo;
		/// <summary>
		/// imapParent holds the IMAP folder path built so far, starting at variables.rootname and
		/// growing by "/segment" for each node.Tag part. savetoImap and savetoImap2 pass its final
		/// value to AppendMessage.
		/// </summary>
		public static string imapParent = null, imapSubParent = null;

		/// <summary>
		/// Export to one file per message (or one CSV per folder). For each selected PST, the nodes
		/// of that PST that report messages are mapped to directories under variables.destination
		/// and handed to getmessages. fileCount advances only when a PST finishes without an abort,
		/// so the totals logged at the end count completed PSTs only.
		/// </summary>
		public static void save ()
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			string destPath;
			foreach(string pstfile in variables.selectedPST)
			{
				if (variables.stopExport) {
					break;
				}
				Log.WriteLog("\n");
				Log.WriteLog("PST File : " + pstfile);
				Log.WriteLog("---------------------------------------------------------------");
				Log.WriteLog("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;

				// Adds this PST's display row at position fileCount with a zero email count and
				// "In Progress" status. The same index is updated later by getmessages after each
				// exported message and again when the PST completes.
				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;

				foreach (Node node in variables.selectedFiles)
				{
					if (variables.stopExport) 
					{
						variables.exportStatus = "Aborted";
						break;
					}
					variables.emailperfolderCount = 0;
					// Only nodes that belong to the current PST and report at least one message
					// are processed. Empty folders produce no directory.
					if (node.PST == pstfile && node.MSGCount >0)
					{
						if (variables.stopExport) 
						{
							variables.exportStatus = "Aborted";
							break;
						}
						variables.foldercount++;
						variables.folder = node.FullPath.Replace('\\',System.IO.Path.DirectorySeparatorChar);
						destPath = variables.destination;
						// node.Tag is split on backslashes, and each segment becomes one nested
						// directory level. For example, Tag "Inbox\Work" with destination "/out"
						// creates "/out/Inbox" and "/out/Inbox/Work", and destPath ends at the
						// deepest level.
						foreach (string folder in node.Tag.Split ("\\")) 
						{
							destPath = System.IO.Path.Combine (destPath, folder);
							if (!System.IO.Directory.Exists (destPath)) 
							{
								System.IO.Directory.CreateDirectory (destPath);
							}
						}
						// The source PST is opened again for every node and disposed right after
						// the walk. Each node's export therefore stands alone, at the cost of
						// reopening the file once per selected folder.
						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(node.PST, false);
						getmessages(pstStorage.RootFolder.GetSubFolders(), node, pstStorage, destPath);
						pstStorage.Dispose ();
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
					}
				}
				// Breaking out here skips both the "Completed" status and fileCount++, so an
				// aborted PST keeps its last in-progress row and is not counted as converted.
				if (variables.stopExport) 
				{
					variables.exportStatus = "Aborted";
					break;
				}
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.fileCount++;
			}
			Log.WriteLog("\n");
			// fileCount counts completed PSTs and foldercount counts visited nodes. Each is logged
			// against the number of PSTs or nodes that were selected.
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Writes each selected folder into an mbox-format file through MboxrdStorageWriter. In the
		/// "MBOX" branch, each folder gets one file in its own directory. The other branch builds a
		/// tree of ".sbd" directories with a sibling mbox file at each level. getmboxmessages does
		/// the writing, and this method owns the file stream and the writer.
		/// </summary>
		public static void savetoMBOX ()
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			string ext_file_path = null;
			foreach (string pstfile in variables.selectedPST) {
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				Log.WriteLog ("\n");
				Log.WriteLog ("PST File : " + pstfile);
				Log.WriteLog ("---------------------------------------------------------------");
				Log.WriteLog ("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;

				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;
				foreach (Node node in variables.selectedFiles) {
					if (variables.stopExport) {
						variables.exportStatus = "Aborted";
						break;
					}
					variables.emailperfolderCount = 0;
					// This check has no MSGCount > 0 condition, unlike save. An empty folder still
					// gets its directory and an mbox file with no messages.
					if (node.PST == pstfile ) {
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
						variables.foldercount++;
						variables.folder = node.FullPath.Replace ('\\', System.IO.Path.DirectorySeparatorChar);
						// The source PST is opened once per node. Its root subfolders are taken
						// before the branch so that both layouts search the same tree.
						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile (node.PST, false);
						List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders = pstStorage.RootFolder.GetSubFolders ();
						ext_file_path = null;
						if (variables.exportType == "MBOX") {
							string destPath = variables.destination;
							variables.exportStatus = "In Progress";
							foreach (string folder in node.Tag.Split ("\\")) {
								destPath = System.IO.Path.Combine (destPath, folder);
								if (!System.IO.Directory.Exists (destPath)) {
									System.IO.Directory.CreateDirectory (destPath);
								}
							}
							// The mbox file is named after the deepest directory and placed inside
							// it. For example, destPath "/out/Inbox/Work" with ext ".mbox" gives
							// "/out/Inbox/Work/Work.mbox". variables.ext is whatever value was set
							// before this call.
							ext_file_path = destPath + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName (destPath) + variables.ext;
							try {
								// FileMode.Create truncates an existing file, so rerunning an
								// export replaces the folder's mbox instead of appending to it.
								// The writer is disposed before the stream because of the nesting
								// order.
								using (System.IO.Stream stream = new System.IO.FileStream (ext_file_path, System.IO.FileMode.Create)) {
									using (MboxrdStorageWriter storage = new MboxrdStorageWriter (stream, true)) {
										getmboxmessages (pstfolders, node, pstStorage, ext_file_path, storage);
									}
								}
							} catch (Exception e) {
								Log.WriteLog ("Folder : " + node.FullPath + " not converted : " + e.Message);
							}
						} else if (variables.exportType == "Thunderbird") {
							// Every node starts from a top directory under the destination, named
							// with a fixed prefix plus the destination's own name and ".sbd". Each
							// Tag segment then adds a nested "<segment>.sbd" directory below it.
							string destPath = System.IO.Path.Combine (variables.destination, "PSTWizard_" + System.IO.Path.GetFileName (variables.destination) + ".sbd");
							if (!System.IO.Directory.Exists (destPath)) {
								System.IO.Directory.CreateDirectory (destPath);
							}
							variables.exportStatus = "In Progress";
							foreach (string folder in node.Tag.Split ("\\")) {
								destPath = System.IO.Path.Combine (destPath, folder + ".sbd");
								if (!System.IO.Directory.Exists (destPath)) {
									System.IO.Directory.CreateDirectory (destPath);
								}
								// Derives the mbox file that sits beside the .sbd directory just
								// created. Removing the directory name leaves its parent, and the
								// name without ".sbd" is appended. For example,
								// ".../Top.sbd/Inbox.sbd" becomes ".../Top.sbd/Inbox".
								ext_file_path = System.IO.Path.Combine (destPath.Replace (System.IO.Path.GetFileName (destPath), ""), System.IO.Path.GetFileNameWithoutExtension (destPath));
								// Only a level whose mbox file does not exist yet is written. Each
								// such level receives this node's messages, while levels created
								// by earlier nodes are left as they are.
								if (!System.IO.File.Exists (ext_file_path)) {
									try {
										using (System.IO.Stream stream = new System.IO.FileStream (ext_file_path, System.IO.FileMode.Create)) {
											using (MboxrdStorageWriter storage = new MboxrdStorageWriter(stream ,  true)) {
												getmboxmessages (pstfolders, node, pstStorage, ext_file_path, storage);
											}
										}
									} catch (Exception e) {
										Console.WriteLine (e);
										Log.WriteLog ("Folder : " + node.FullPath + " not converted : " + e.Message);
									}
								}
							}
						}
						pstStorage.Dispose ();
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
					}
				}
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				// A PST counts as completed only if no abort was seen. The final email count for
				// the PST is then recorded at its display index.
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.fileCount++;
			}
			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Recursive walker for the single-file formats. It searches pstfolders and their
		/// subfolders for the folder whose full path equals node.FullPath, exports each of its
		/// messages to the format in variables.exportType, and updates the shared counters. A
		/// failure at any step skips the current message without counting it.
		/// </summary>
		public static void getmessages (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, string destPath)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			string ext_file_path = null;
			// PDF, DOC and TXT are produced from an intermediate HTML file, so they share the
			// ".html" extension here. Every other export type uses its lowercased name as the file
			// extension, for example "EML" becomes ".eml".
			if (variables.exportType.ToLower () == "pdf" || variables.exportType.ToLower () == "doc" || variables.exportType.ToLower () == "txt") {
				variables.ext = ".html";
			} else {
				variables.ext = ("." + variables.exportType.ToLower ());
			}
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				// Folders holding contacts, appointments, tasks, sticky notes or journals are
				// skipped entirely. Because the recursion below sits inside this check, their
				// subfolders are never searched either.
				if (!childinfo.ContainerClass.Contains ("IPF.Contact") && !childinfo.ContainerClass.Contains ("IPF.Appointment")
				    && !childinfo.ContainerClass.Contains ("IPF.Task") && !childinfo.ContainerClass.Contains ("IPF.StickyNote") && !childinfo.ContainerClass.Contains ("IPF.Journals")) {
					
					if (variables.stopExport) {
						variables.exportStatus = "Aborted";
						break;
					}
					messageInfoCol = null;

					// Only the exact folder of the node is exported. The walk still continues into
					// subfolders afterwards, because the recursion runs whether or not this folder
					// matched.
					if (childinfo.RetrieveFullPath () == node.FullPath) {
						variables.emailperfolderCount = 0;
						try {
							messageInfoCol = childinfo.GetContents ();
							if (messageInfoCol != null) 
							{
								foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) {
									// When productType is "1", the loop stops after 25 messages
									// per folder. stopExport ends the folder's loop immediately.
									if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25)) {
										break;
									}
									Aspose.Email.Mapi.MapiMessage mapiMessage = null;
									Aspose.Email.MailMessage mailMessage = null;
									Aspose.Email.Mapi.MailConversionOptions options = null;
									try 
									{
										// Extraction and conversion to MailMessage, with TNEF
										// conversion turned off. A message that throws here is
										// skipped silently and does not advance emailCount.
										mapiMessage = exportpst.ExtractMessage (messageInfo);
										options = new MailConversionOptions ();
										options.ConvertAsTnef = false;
										mailMessage = mapiMessage.ToMailMessage (options);
									} catch {
										continue;
									}
									// The running emailCount becomes the "[n]" part of the file
									// name. Because emailCount is reset for each PST, the
									// numbering starts again at 0 for every source file.
									ext_file_path = get_email_file_path_using_message (mapiMessage, variables.emailCount, destPath);
									try {
										// MSG output is saved in the Unicode Outlook message
										// format, and PreserveOriginalDates keeps the message's
										// own dates on the saved item.
										if (variables.ext == ".msg") {
											MsgSaveOptions msgold = new MsgSaveOptions (Aspose.Email.MailMessageSaveType.OutlookMessageFormatUnicode);
											msgold.PreserveOriginalDates = true;
											mailMessage.Save (ext_file_path, msgold);
										}
										// The EML check uses Contains rather than equality, so any
										// extension containing ".eml" is saved as EML too.
										if (variables.ext.Contains (".eml")) {
											mailMessage.Save (ext_file_path, Aspose.Email.SaveOptions.DefaultEml);
										}
										// HTML output includes the header block and renders
										// calendar events. The same file is the input for the PDF,
										// DOC and TXT conversions below, and a failed save skips
										// the message before any of them run.
										if (variables.ext == ".html") 
										{
											HtmlSaveOptions htmlopt = new HtmlSaveOptions ();
											htmlopt.HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent;
											htmlopt.CheckBodyContentEncoding = true;
											try
											{
												mailMessage.Save(ext_file_path,htmlopt);
											}
											catch
											{
												continue;
											}
											// Attachments are extracted into an "Attachments"
											// directory beside the messages. attachementNames
											// collects the names as "a; b; ", and the PDF step
											// only uses this list to check whether any named
											// attachment exists. A failure anywhere in this loop
											// skips the rest of the message, including counting,
											// but the HTML already written stays on disk.
											string attachementNames = string.Empty;
											string attachmentnamepath = Path.Combine(destPath,"Attachments");
											try {
												foreach (Aspose.Email.Mapi.MapiAttachment mapiMsgAttachement in MapiMessage.FromMailMessage(mailMessage,MapiConversionOptions.UnicodeFormat).Attachments) {
													string mapiAttachementFileName = string.Empty;
													// The file name is chosen from LongFileName, then
													// DisplayName, then FileName, using the first one
													// that is not null. If all three are null, the name
													// stays empty.
													if (mapiMsgAttachement.LongFileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.LongFileName;
													} else if (mapiMsgAttachement.DisplayName != null) {
														mapiAttachementFileName = mapiMsgAttachement.DisplayName;
													} else if (mapiMsgAttachement.FileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.FileName;
													}
													if (mapiAttachementFileName.Length > 0) {
														attachementNames += mapiAttachementFileName;
														attachementNames += "; ";
													}
													mapiAttachementFileName.Trim();
													// Characters that are not allowed in file names on
													// common platforms are replaced with '_', so that an
													// attachment name cannot create a subdirectory or an
													// invalid path.
													mapiAttachementFileName = mapiAttachementFileName.Replace(':', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('*', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('?', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('>', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('<', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('|', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('"', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\\', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('/', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\t', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\n', '_');
													if (!Directory.Exists(attachmentnamepath))
													{
														Directory.CreateDirectory(attachmentnamepath);
													}
													string finalPath = Path.Combine(attachmentnamepath, mapiAttachementFileName);
													string actualExtension = new FileInfo(finalPath).Extension;
													string actualFileName = mapiAttachementFileName;
													if (actualExtension.Length > 0) {
														actualFileName = mapiAttachementFileName.Substring(0, mapiAttachementFileName.Length - actualExtension.Length);
													} else {
														actualExtension = "";
													}
													// Avoids overwriting attachments already extracted
													// for earlier messages. If "report.pdf" exists, the
													// next one becomes "report_0.pdf", then
													// "report_1.pdf", and so on, while the extension
													// stays at the end.
													int count = 0;
													while (File.Exists(finalPath)) {
														finalPath = attachmentnamepath + "/" + actualFileName + "_" + count.ToString() + actualExtension;
														count++;
													}
													mapiMsgAttachement.Save(finalPath);
												}
											} catch {
												continue;
											}

											// PDF conversion replaces the intermediate HTML. It
											// goes through Aspose.Words to a first PDF, then
											// reopens that PDF with iText to embed attachments,
											// and finally puts the second PDF in place of the
											// first.
											if (variables.exportType == "PDF") 
											{
												string filePath = "";
												try {
													// Target name: ".html" is swapped for ".pdf". If
													// that file exists, the fallback keeps the whole
													// HTML name, so "a[3].html" becomes
													// "a[3].html_0.pdf", then "a[3].html_1.pdf".
													filePath = ext_file_path.Replace (".html", ".pdf");
													int count = 0;
													while (File.Exists (filePath)) {
														filePath = ext_file_path + "_" + count.ToString () + ".pdf";
														count++;
													}
												} catch {
													if (File.Exists (ext_file_path)) {
														File.Delete (ext_file_path);
													}
													continue;
												}

												// The HTML is read as UTF-8 and loaded into an
												// Aspose.Words document with UTF-8 load options,
												// then saved as PDF. A conversion failure skips the
												// message, and the intermediate HTML is left in
												// place.
												byte[] fileBytes = System.IO.File.ReadAllBytes (ext_file_path);
												try {
													string html = System.Text.Encoding.UTF8.GetString (fileBytes);
													var stream = new System.IO.MemoryStream (System.Text.Encoding.UTF8.GetBytes (html));
													var htmlWriter = new System.IO.StreamWriter (stream);
													htmlWriter.Write (html);
													htmlWriter.Flush ();
													var loadOptions = new Aspose.Words.LoadOptions () {
														Encoding = System.Text.Encoding.UTF8
													};
													var doc = new Aspose.Words.Document (stream, loadOptions);
													doc.Save (filePath, Aspose.Words.SaveFormat.Pdf);
												} catch {
													continue;
												}

												// Temporary output path for the iText pass: the last
												// four characters (".pdf") are removed and "1.pdf"
												// is appended, so "a[3].pdf" is rewritten through
												// "a[3]1.pdf".
												String dest = filePath.Remove (filePath.Length - 4);
												dest += "1.pdf";
												// The intermediate HTML is no longer needed once the
												// first PDF exists, so it is deleted before the PDF
												// is reopened.
												if (File.Exists (ext_file_path)) {
													File.Delete (ext_file_path);
												}
												//Initialize PDF reader 
												PdfReader reader = new PdfReader (filePath);
												//Initialize PDF writer 
												PdfWriter writer = new PdfWriter (dest, new WriterProperties ().SetPdfVersion (PdfVersion.PDF_2_0));
												//Initialize PDF document 
												PdfDocument pdf = new PdfDocument (reader, writer);
												new iText.Layout.Document (pdf);
												try {
													// Embedding runs only when variables.embedAttach is
													// set and at least one attachment had a name. Every
													// file found under the Attachments directory is
													// added to the PDF under its file name and then
													// deleted, and the empty directory is removed. This
													// means files left there by earlier messages are
													// embedded into this PDF as well.
													if (variables.embedAttach && attachementNames.Length > 0) {
														foreach (string attachpath in Directory.EnumerateFiles (attachmentnamepath, ".", SearchOption.AllDirectories)) {
															FileInfo info = new FileInfo (attachpath);
															byte[] docBytes = File.ReadAllBytes (attachpath);
															PdfFileSpec spec = PdfFileSpec.CreateEmbeddedFileSpec (pdf, docBytes, null, info.Name ,null,null, null);
															pdf.AddFileAttachment (info.Name, spec);
															if (File.Exists (attachpath)) {
																File.Delete (attachpath);
															}
														}
														if (Directory.Exists (attachmentnamepath)) {
															Directory.Delete (attachmentnamepath);
														}
													}
													//Close PDF document 
													pdf.Close ();
													// The first PDF is deleted and the iText result is
													// moved into its name. The File.Delete(dest) after
													// the move finds no file, which File.Delete allows
													// without an error.
													File.Delete (filePath);

													File.Move (dest, filePath);

													File.Delete (dest);
													// When productType is "1", the finished PDF also
													// gets a watermark. WaterMarkPdf rewrites it in
													// place using the same "1.pdf" temporary-file swap.
													if (variables.productType == "1")
														WaterMarkPdf (filePath);
												} catch {
													pdf.Close ();
													continue;
												}
											}
											// DOC conversion follows the same steps as PDF, but
											// without the iText pass. The fallback name is
											// "a[3].html_0.doc". The HTML is deleted only after a
											// successful save.
											if (variables.exportType == "DOC") 
											{
												string filePath = "";
												try {
													filePath = ext_file_path.Replace (".html", ".doc");
													int count = 0;
													while (File.Exists (filePath)) {
														filePath = ext_file_path + "_" + count.ToString () + ".doc";
														count++;
													}
												} catch {
													if (File.Exists (ext_file_path)) {
														File.Delete (ext_file_path);
													}
													continue;
												}

												byte[] fileBytes = System.IO.File.ReadAllBytes (ext_file_path);
												try {
													string html = System.Text.Encoding.UTF8.GetString (fileBytes);
													var stream = new System.IO.MemoryStream (System.Text.Encoding.UTF8.GetBytes (html));
													var writer = new System.IO.StreamWriter (stream);
													writer.Write (html);
													writer.Flush ();
													var loadOptions = new Aspose.Words.LoadOptions () {
														Encoding = System.Text.Encoding.UTF8
													};
													var doc = new Aspose.Words.Document (stream, loadOptions);
													doc.Save (filePath, Aspose.Words.SaveFormat.Doc);
												} catch {
													continue;
												}
												if (File.Exists (ext_file_path)) {
													File.Delete (ext_file_path);
												}
											}
											// TXT conversion uses Aspose.Words' plain-text save
											// format. Name collisions are resolved the same way,
											// and the HTML is removed only on success.
											if (variables.exportType == "TXT") 
											{
												string filePath = "";
												try {
													filePath = ext_file_path.Replace (".html", ".txt");
													int count = 0;
													while (File.Exists (filePath)) {
														filePath = ext_file_path + "_" + count.ToString () + ".txt";
														count++;
													}
												} catch {
													if (File.Exists (ext_file_path)) {
														File.Delete (ext_file_path);
													}
													continue;
												}

												byte[] fileBytes = System.IO.File.ReadAllBytes (ext_file_path);
												try {
													string html = System.Text.Encoding.UTF8.GetString (fileBytes);
													var stream = new System.IO.MemoryStream (System.Text.Encoding.UTF8.GetBytes (html));
													var writer = new System.IO.StreamWriter (stream);
													writer.Write (html);
													writer.Flush ();
													var loadOptions = new Aspose.Words.LoadOptions () {
														Encoding = System.Text.Encoding.UTF8
													};
													var doc = new Aspose.Words.Document (stream, loadOptions);
													doc.Save (filePath, Aspose.Words.SaveFormat.Text);
												} catch {
													continue;
												}
												if (File.Exists (ext_file_path)) {
													File.Delete (ext_file_path);
												}
											}
										}
										// MHT output renders inline attachments inside the file
										// and also extracts every attachment into the Attachments
										// directory, in the same way as the HTML branch. These
										// files are never embedded or deleted afterwards.
										if (variables.ext == ".mht") {
											MhtSaveOptions mhtopt = new MhtSaveOptions ();
											mhtopt.MhtFormatOptions = MhtFormatOptions.WriteHeader | MhtFormatOptions.RenderInlineAttachments;
											mhtopt.CheckBodyContentEncoding = true;
											try
											{
												mailMessage.Save(ext_file_path,mhtopt);
											}
											catch
											{
												continue;
											}
											string attachementNames = string.Empty;
											string attachmentnamepath = Path.Combine(destPath,"Attachments");
											try {
												foreach (Aspose.Email.Mapi.MapiAttachment mapiMsgAttachement in MapiMessage.FromMailMessage(mailMessage,MapiConversionOptions.UnicodeFormat).Attachments) {
													string mapiAttachementFileName = string.Empty;
													if (mapiMsgAttachement.LongFileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.LongFileName;
													} else if (mapiMsgAttachement.DisplayName != null) {
														mapiAttachementFileName = mapiMsgAttachement.DisplayName;
													} else if (mapiMsgAttachement.FileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.FileName;
													}
													if (mapiAttachementFileName.Length > 0) {
														attachementNames += mapiAttachementFileName;
														attachementNames += "; ";
													}
													mapiAttachementFileName.Trim();
													mapiAttachementFileName = mapiAttachementFileName.Replace(':', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('*', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('?', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('>', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('<', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('|', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('"', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\\', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('/', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\t', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\n', '_');
													if (!Directory.Exists(attachmentnamepath))
													{
														Directory.CreateDirectory(attachmentnamepath);
													}
													string finalPath = Path.Combine(attachmentnamepath, mapiAttachementFileName);
													string actualExtension = new FileInfo(finalPath).Extension;
													string actualFileName = mapiAttachementFileName;
													if (actualExtension.Length > 0) {
														actualFileName = mapiAttachementFileName.Substring(0, mapiAttachementFileName.Length - actualExtension.Length);
													} else {
														actualExtension = "";
													}
													int count = 0;
													while (File.Exists(finalPath)) {
														finalPath = attachmentnamepath + "/" + actualFileName + "_" + count.ToString() + actualExtension;
														count++;
													}
													mapiMsgAttachement.Save(finalPath);
												}
											} catch {
												continue;
											}
										}
										// CSV writes no per-message file. Attachments are
										// extracted first, and then one row is appended to a
										// single CSV for the folder. A failure while extracting
										// skips the row entirely.
										if (variables.ext == ".csv") {
											string attachementNames = string.Empty;
											string attachmentnamepath = Path.Combine(destPath ,"Attachments");
											try {
												foreach (Aspose.Email.Mapi.MapiAttachment mapiMsgAttachement in MapiMessage.FromMailMessage(mailMessage,MapiConversionOptions.UnicodeFormat).Attachments) {
													string mapiAttachementFileName =string.Empty;
													if (mapiMsgAttachement.LongFileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.LongFileName;
													} else if (mapiMsgAttachement.DisplayName != null) {
														mapiAttachementFileName = mapiMsgAttachement.DisplayName;
													} else if (mapiMsgAttachement.FileName != null) {
														mapiAttachementFileName = mapiMsgAttachement.FileName;
													}
													if (mapiAttachementFileName.Length > 0) {
														attachementNames += mapiAttachementFileName;
														attachementNames += "; ";
													}
													mapiAttachementFileName.Trim();
													mapiAttachementFileName = mapiAttachementFileName.Replace(':', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('*', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('?', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('>', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('<', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('|', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('"', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\\', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('/', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\t', '_');
													mapiAttachementFileName = mapiAttachementFileName.Replace('\n', '_');
													if (!Directory.Exists(attachmentnamepath))
													{
														Directory.CreateDirectory(attachmentnamepath);
													}
													string finalPath = Path.Combine(attachmentnamepath, mapiAttachementFileName);
													string actualExtension = new FileInfo(finalPath).Extension;
													string actualFileName = mapiAttachementFileName;
													if (actualExtension.Length > 0) {
														actualFileName = mapiAttachementFileName.Substring(0, mapiAttachementFileName.Length - actualExtension.Length);
													} else {
														actualExtension = "";
													}
													int count = 0;
													while (File.Exists(finalPath)) {
														finalPath = attachmentnamepath + "/" + actualFileName + "_" + count.ToString() + actualExtension;
														count++;
													}
													mapiMsgAttachement.Save(finalPath);
												}
											} catch {
												continue;
											}
											{
												// The folder's CSV file is named after its
												// directory, for example "/out/Inbox/Work/Work.csv".
												// The header line is written only when the file is
												// created, so later messages and later runs append
												// below it.
												string saveFilePathCSV = Path.Combine(destPath ,Path.GetFileName(destPath) + variables.ext);
												if (!File.Exists(saveFilePathCSV)) {
													string csvheader = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";
													File.WriteAllText(saveFilePathCSV, csvheader, Encoding.UTF8);
												}

												// Each row is preceded by CRLF rather than followed
												// by it, so the file never ends with an empty line.
												// GetCSVStringFromEmail also saves the attachments
												// again into the Attachments directory under their
												// cleaned names.
												string csvLineString = string.Empty;
												try {
													csvLineString = GetCSVStringFromEmail(mapiMessage, mailMessage, attachmentnamepath);
													File.AppendAllText(saveFilePathCSV, "\r\n");
													File.AppendAllText(saveFilePathCSV, csvLineString);
												} catch {
													continue;
												}
											}
										}
									} catch {
										continue;
									}

									// Counting happens only after every step for the message has
									// succeeded. emailCount also feeds the "[n]" in the next file
									// name, so skipped messages do not leave gaps in the
									// numbering.
									variables.emailCount++;
									variables.emailperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Email - " + messageInfo.Subject;
									if (variables.stopExport) {
										break;
									}
								}
							}
						} catch {
							continue;
						}
						// Per-folder log entry: node.MSGCount is the folder's reported total and
						// emailperfolderCount is how many were exported. A cap or skipped messages
						// show up as the difference between the two.
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Messages Count : " + node.MSGCount.ToString());     
						Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
					// The search continues into the subfolders with the same node and destination.
					// The recursion stops at folders of the skipped types.
					if (childinfo.HasSubFolders) {
						getmessages (childinfo.GetSubFolders (), node, exportpst, destPath);
					}
				}
			}
		}

		/// <summary>
		/// Recursive walker for the mbox exports. It finds the folder matching node.FullPath and
		/// writes each message into mboxStorage, a writer owned and disposed by savetoMBOX.
		/// stopExport returns from the whole walk instead of breaking, so no further subfolders are
		/// visited after an abort.
		/// </summary>
		public static void getmboxmessages (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, string mboxPath, MboxrdStorageWriter mboxStorage)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				// The same container-class filter as getmessages. Contact, appointment, task,
				// sticky-note and journal folders and everything below them are left out of the
				// mbox.
				if(!childinfo.ContainerClass.Contains("IPF.Contact") && !childinfo.ContainerClass.Contains("IPF.Appointment")
					&& !childinfo.ContainerClass.Contains("IPF.Task") && !childinfo.ContainerClass.Contains("IPF.StickyNote") && !childinfo.ContainerClass.Contains("IPF.Journals"))
				{
				if (variables.stopExport) {
					return;
				}
				messageInfoCol = null;
				if (childinfo.RetrieveFullPath () == node.FullPath) {

					try {
						// Resets the per-folder count before reading the contents, so the cap of
						// 25 for productType "1" and the logged "Converted Count" apply to this
						// folder alone.
						variables.emailperfolderCount = 0;
						messageInfoCol = childinfo.GetContents ();
						if (messageInfoCol != null) {
							foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) 
							{
								if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25)) {
									break;
								}
								Aspose.Email.MailMessage mailMessage = null;
								Aspose.Email.Mapi.MailConversionOptions options = null;
								try {
									Aspose.Email.Mapi.MapiMessage mapiMessage = exportpst.ExtractMessage (messageInfo);
									options = new MailConversionOptions ();
									options.ConvertAsTnef = false;
									mailMessage = mapiMessage.ToMailMessage (options);
								} catch (Exception e) {
									Console.WriteLine (e);
									continue;
								}
								// A message that the writer rejects is printed to the console and
								// skipped, and it is not counted. Messages already written stay in
								// the file.
								try {
									mboxStorage.WriteMessage (mailMessage);
								} catch (Exception e) {
									Console.WriteLine (e);
									continue;
								}
								variables.emailCount++;
								variables.emailperfolderCount++;
								variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
								variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
								variables.item = "Email - " + messageInfo.Subject;

								if (variables.stopExport) {
									break;
								}
							}
						}
					} catch (Exception e) {
						Console.WriteLine (e);
						continue;
					}
					Log.WriteLog ("Folder : " + node.FullPath);
					Log.WriteLog ("Total Messages Count : " + node.MSGCount.ToString ());
					Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
					Log.WriteLog ("\n");
				}
				// Subfolders are searched with the same writer, so a nested folder matching
				// node.FullPath would write into the same mbox file.
				if (childinfo.HasSubFolders) {
					getmboxmessages (childinfo.GetSubFolders (), node, exportpst, mboxPath, mboxStorage);
				}
				}
			}
		}

		/// <summary>
		/// Export to vCard or ICS files. For each selected PST, every node with items gets a
		/// directory mirroring node.Tag, and then getcontacts or getcalendars runs depending on
		/// variables.exportType. Unlike the message exports, contactCount and calendarCount are not
		/// reset per PST, so the "[n]" numbering in file names continues across source files.
		/// </summary>
		public static void savevcfics ()
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			string destPath;
			foreach(string pstfile in variables.selectedPST)
			{
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				Log.WriteLog("\n");
				Log.WriteLog("PST File : " + pstfile);
				Log.WriteLog("---------------------------------------------------------------");
				Log.WriteLog("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;

				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;
				foreach (Node node in variables.selectedFiles)
				{
					if (variables.stopExport) {
						break;
					}
					
					// Only nodes of the current PST with a nonzero item count are processed. The
					// stopExport checks in this method break without setting the status to
					// "Aborted".
					if (node.PST == pstfile && node.MSGCount >0)
					{
						if (variables.stopExport) {
							break;
						}
						variables.foldercount++;
						variables.folder = node.FullPath.Replace('\\',System.IO.Path.DirectorySeparatorChar);

						destPath = variables.destination;
						foreach (string folder in node.Tag.Split ("\\")) 
						{
							destPath = System.IO.Path.Combine (destPath, folder);
							if (!System.IO.Directory.Exists (destPath)) 
							{
								System.IO.Directory.CreateDirectory (destPath);
							}
						}
						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(node.PST, false);
						List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders = pstStorage.RootFolder.GetSubFolders ();
						// Export types other than "vCard" and "ICS" open and close the PST here
						// but write nothing.
						if(variables.exportType == "vCard")
						{
							getcontacts(pstfolders, node, pstStorage, destPath);
						}
						else if(variables.exportType == "ICS")
						{
							getcalendars(pstfolders, node, pstStorage, destPath);
						}
						pstStorage.Dispose ();
						if (variables.stopExport) {
							break;
						}
					}
				}
				if (variables.stopExport) {
					break;
				}
				// On completion, all three counters are recorded at this PST's display index,
				// because contacts and calendars are counted separately from email.
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
				variables.fileCount++;
			}
			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Recursive walker that saves every contact of the folder matching node.FullPath as a
		/// separate .vcf file in destPath. Only folders whose container class contains
		/// "IPF.Contact" are searched, including when descending into subfolders.
		/// </summary>
		public static void getcontacts (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, string destPath )
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			variables.ext = ".vcf";
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if(childinfo.ContainerClass.Contains("IPF.Contact")) 
				{
					if (variables.stopExport) 
					{
						break;
					}
					messageInfoCol = null;

					if (childinfo.RetrieveFullPath () == node.FullPath) 
					{
						variables.contactperfolderCount = 0;
						try 
						{
							messageInfoCol = childinfo.GetContents ();
							if (messageInfoCol != null) 
							{
								foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) {
									if (variables.stopExport || (variables.productType == "1" && variables.contactperfolderCount >= 25)) {
										break;
									}
									Aspose.Email.Mapi.MapiContact contact = null;
									try {
										// Each item is converted through ToMapiMessageItem and
										// cast to MapiContact. An item that is not a contact fails
										// the cast and is skipped without being counted.
										contact = (Aspose.Email.Mapi.MapiContact)exportpst.ExtractMessage (messageInfo).ToMapiMessageItem ();
										variables.item = "Contact - " + contact.NameInfo.DisplayName;
									}catch{
										continue;
									}
									string filepath = null;
									// File name "Surname_GivenName[n].vcf", with characters that
									// are invalid in file names replaced by '_'. A contact with
									// neither name gives "_[n].vcf", and the running contactCount
									// keeps such names distinct.
									string fileName = contact.NameInfo.Surname + "_" + contact.NameInfo.GivenName;
									foreach (Char invalidFileNameChar in Path.GetInvalidFileNameChars()) {
										fileName = fileName.Replace(invalidFileNameChar.ToString (), "_");
									}
									// The file name uses contactCount before it is incremented, so
									// the first saved contact of a run gets "[0]". A failed save
									// leaves the number free for the next contact.
									filepath = destPath + System.IO.Path.DirectorySeparatorChar + fileName + "[" + variables.contactCount.ToString () + "]" + variables.ext;
									try {
										contact.Save(filepath, ContactSaveFormat.VCard);
									}catch{
										continue;
									}

									variables.contactCount++;
									variables.contactperfolderCount++;
									variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

									if (variables.stopExport) {
										break;
									}
								}
							}
						}catch {
							Console.WriteLine ("mini");
							continue;
						}
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Contacts Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.contactperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
					// Only contact folders are searched further down, because this recursion sits
					// inside the IPF.Contact check.
					if(childinfo.HasSubFolders)
					{
						getcontacts(childinfo.GetSubFolders(),node, exportpst,destPath);
					}
				}
			}
		}

		/// <summary>
		/// Recursive walker that saves every appointment of the folder matching node.FullPath as a
		/// separate .ics file in destPath. Only folders whose container class contains
		/// "IPF.Appointment" are searched, and stopExport returns from the whole walk.
		/// </summary>
		public static void getcalendars (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, string destPath)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			string filepath = null;
			variables.ext = ".ics";
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if (childinfo.ContainerClass.Contains("IPF.Appointment")) {
					if (variables.stopExport) {
						return;
					}
					messageInfoCol = null;

					if (childinfo.RetrieveFullPath () == node.FullPath) 
					{
						variables.calendarperfolderCount = 0;
						try 
						{
							messageInfoCol = childinfo.GetContents ();
							if (messageInfoCol != null) 
							{
								foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) {
									if (variables.stopExport || (variables.productType == "1" && variables.calendarperfolderCount >= 25)) {
										break;
									}
									Aspose.Email.Mapi.MapiCalendar calendar = null;
									try {
										// Items that do not convert to MapiCalendar are skipped
										// without being counted.
										calendar = (Aspose.Email.Mapi.MapiCalendar)exportpst.ExtractMessage (messageInfo).ToMapiMessageItem ();
										variables.item = "Calendar - " + calendar.Subject;
									} catch {
										continue;
									}
									// A null subject becomes an empty name, so the file is just
									// "[n].ics". Invalid file-name characters in the subject
									// become '_'.
									string fileName = calendar.Subject ?? "";
									foreach (Char invalidFileNameChar in Path.GetInvalidFileNameChars()) {
										fileName = fileName.Replace(invalidFileNameChar.ToString (), "_");
									}

									// The file name uses calendarCount before it is incremented.
									// Because calendarCount is not reset between PSTs, each file
									// keeps a distinct number across the whole run.
									filepath = destPath + System.IO.Path.DirectorySeparatorChar + fileName + "["+ variables.calendarCount.ToString () + "]" + variables.ext;
									try{
										calendar.Save (filepath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
									}catch{
										continue;
									}

									variables.calendarCount++;
									variables.calendarperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);

									if (variables.stopExport) {
										break;
									}
								}
							}
						}
						catch {
							continue;
						}
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Calendars Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.calendarperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
					if (childinfo.HasSubFolders) {
						getcalendars (childinfo.GetSubFolders (), node, exportpst,destPath);
					}
				}
			}
		}

		/// <summary>
		/// Copies the selected folders into PST output. By default, all sources go into one
		/// combined store under the destination, opened once per source PST. With
		/// variables.separatePST, each source gets its own store named after it, opened per node.
		/// For each node, the folder chain is created or reused in the output, and then
		/// getmessagesPST copies the items into the deepest folder.
		/// </summary>
		public static void savetoPST ()
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			foreach (string pstfile in variables.selectedPST) {
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				Log.WriteLog ("\n");
				Log.WriteLog ("PST File : " + pstfile);
				Log.WriteLog ("---------------------------------------------------------------");
				Log.WriteLog ("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;
				variables.contactCount = 0;
				variables.calendarCount = 0;

				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;
				Aspose.Email.Storage.Pst.PersonalStorage exportpst = null;
				// Path of the combined output store. It is used only when separatePST is off, and
				// it is created in Unicode format if missing, otherwise reopened, so later runs
				// add to it.
				string savepath = variables.destination + System.IO.Path.DirectorySeparatorChar + "BelvoToConvertedPST.pst";
				if(!variables.separatePST)
				{
					if (!System.IO.File.Exists (savepath)) {
						exportpst = Aspose.Email.Storage.Pst.PersonalStorage.Create (savepath, FileFormatVersion.Unicode);
					} else {
						exportpst = Aspose.Email.Storage.Pst.PersonalStorage.FromFile (savepath);
					}
				}
				foreach (Node node in variables.selectedFiles) {
					if (variables.stopExport) {
						variables.exportStatus = "Aborted";
						break;
					}
					if (node.PST == pstfile  && node.MSGCount >0) 
					{
						variables.foldercount++;
						variables.folder = node.FullPath.Replace('\\', System.IO.Path.DirectorySeparatorChar);
						FolderInfo finalInfo = null;
						Aspose.Email.Storage.Pst.PersonalStorage localPST = null;
						// Separate mode: the output store is named after the source file, for
						// example "a.pst" writes to "<destination>/a.pst". If creating or opening
						// it fails, the node is logged as not converted and skipped.
						if (variables.separatePST) {
							try {
								string destinationpst = System.IO.Path.Combine(variables.destination , System.IO.Path.GetFileNameWithoutExtension(node.PST) + ".pst");
								if (!System.IO.File.Exists (destinationpst)) {
									localPST = Aspose.Email.Storage.Pst.PersonalStorage.Create (destinationpst, FileFormatVersion.Unicode);
								} else {
									localPST = Aspose.Email.Storage.Pst.PersonalStorage.FromFile (destinationpst);
								} 
							} catch (Exception e) {
								Console.WriteLine (e);
								Log.WriteLog ("Folder : " + node.FullPath + " not converted : " + e.Message);
								continue;
							}
							int count = 0;
							foreach (string folder in node.Tag.Split ("\\")) {
								// The first Tag segment is not used as a folder name. It is
								// replaced by a top folder named after the source PST, without its
								// extension in this branch, and that folder is reused if it
								// already exists.
								if (count == 0) {
									Aspose.Email.Storage.Pst.FolderInfo rt = localPST.RootFolder.GetSubFolder (System.IO.Path.GetFileNameWithoutExtension (pstfile));
									if (rt == null) {
										rootfolder = localPST.RootFolder.AddSubFolder (System.IO.Path.GetFileNameWithoutExtension (pstfile));
									} else {
										rootfolder = rt;
									}
									parentfolder = rootfolder;
									count++;
								} else {
									Aspose.Email.Storage.Pst.FolderInfo rt = parentfolder.GetSubFolder (folder);

									if (rt == null) {
										// The folder directly under the top folder is created
										// without a container class. Deeper levels take
										// node.ContainerClass. For example, Tag "Top\Inbox\Work"
										// from "a.pst" gives a / Inbox / Work, and only Work is
										// created with the node's class.
										if (count > 1) {
											parentfolder = parentfolder.AddSubFolder (folder, node.ContainerClass);
										} else {
											parentfolder = parentfolder.AddSubFolder (folder);
										}
									} else {
										parentfolder = rt;
									}
									count++;
								}
							}
							finalInfo = parentfolder;
						} else {
							if (variables.stopExport) {
								variables.exportStatus = "Aborted";
								break;
							}

							int count = 0;
							foreach (string folder in node.Tag.Split ("\\")) {
								if (count == 0) {
									// The combined-store branch builds the same chain, but the top
									// folder uses the full file name with its extension, for
									// example "a.pst". This keeps folders from different sources
									// apart inside one store.
									Aspose.Email.Storage.Pst.FolderInfo rt = exportpst.RootFolder.GetSubFolder (System.IO.Path.GetFileName (pstfile));
									if (rt == null) {
										rootfolder = exportpst.RootFolder.AddSubFolder (System.IO.Path.GetFileName (pstfile));
									} else {
										rootfolder = rt;
									}
									parentfolder = rootfolder;
									count++;
								} else {
									Aspose.Email.Storage.Pst.FolderInfo rt = parentfolder.GetSubFolder (folder);

									if (rt == null) {
										if (count > 1) {
											parentfolder = parentfolder.AddSubFolder (folder, node.ContainerClass);
										} else {
											parentfolder = parentfolder.AddSubFolder (folder);
										}
									} else {
										parentfolder = rt;
									}
									count++;
								}
							}
							finalInfo = parentfolder;
						}
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
						// The source PST is opened after the destination folder is resolved and is
						// disposed right after the copy.
						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile (pstfile, false);
						getmessagesPST (pstStorage.RootFolder.GetSubFolders(), node, pstStorage , finalInfo);
						pstStorage.Dispose ();
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
						// In separate mode, the output store is disposed after each node, so the
						// next node reopens it from disk.
						if (localPST != null) {
							localPST.Dispose ();
						}
					}
				}
				// The combined store is disposed once, after all nodes of the current source PST.
				if (exportpst != null) {
					exportpst.Dispose ();
				}
				if (variables.stopExport) {
					break;
				}
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.fileCount++;
			}
			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Recursive walker that copies each item of the folder matching node.FullPath into
		/// finalInfo. It applies no container-class filter, so contacts, calendars and other folder
		/// types are copied as well. Counters are chosen by finalInfo's container class.
		/// </summary>
		public static void getmessagesPST (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, FolderInfo finalInfo)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if (variables.stopExport) {
					return;
				}

				if (childinfo.RetrieveFullPath () == node.FullPath) {
					variables.emailperfolderCount = 0;
					variables.calendarperfolderCount = 0;
					variables.contactperfolderCount = 0;
					try 
					{
						messageInfoCol = childinfo.GetContents ();
						if (messageInfoCol != null) 
						{
							foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) 
							{
								// When productType is "1", the folder's copy stops as soon as any
								// one of the three per-folder counters reaches 25. Only one of
								// them grows for a given destination folder.
								if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25) || (variables.productType == "1" && variables.contactperfolderCount >= 25) || (variables.productType == "1" && variables.calendarperfolderCount >= 25)) {
									break;
								}
								Aspose.Email.Mapi.MapiMessage mapiMessage = null;
								Aspose.Email.Mapi.MailConversionOptions options = null;
								try 
								{
									mapiMessage = exportpst.ExtractMessage (messageInfo);
									options = new MailConversionOptions ();
									options.ConvertAsTnef = false;
									// The converted MailMessage is not kept. The call only makes
									// an item that fails conversion be skipped before it is added.
									mapiMessage.ToMailMessage (options);
								} catch {
									continue;
								}
								try {
									// The extracted MapiMessage is added to the output folder as
									// it is. An item the store rejects is skipped without
									// counting.
									finalInfo.AddMessage (mapiMessage);
								}catch{
									continue;
								}
								// Items are counted by the destination folder's class: a contact
								// folder counts contacts, an appointment folder counts calendar
								// items, and anything else counts email.
								if (finalInfo.ContainerClass.Contains("IPF.Contact")) {
									variables.contactCount++;
									variables.contactperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Contact - " + messageInfo.Subject;
								}else if (finalInfo.ContainerClass.Contains("IPF.Appointment")) {
									variables.calendarCount++;
									variables.calendarperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Calendar - " + messageInfo.Subject;
								}
								else {
									variables.emailCount++;
									variables.emailperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Email - " + messageInfo.Subject;
								}

								if (variables.stopExport) {
									break;
								}
							}
						}
					} catch {
						continue;
					}
					if (finalInfo.ContainerClass.Contains("IPF.Contact")) {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Contacts Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.contactperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}else if (finalInfo.ContainerClass.Contains("IPF.Appointment")) {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Calendar Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.calendarperfolderCount.ToString ());
						Log.WriteLog ("\n");
					} else {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Messages Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
				}
				if (childinfo.HasSubFolders) {
					getmessagesPST (childinfo.GetSubFolders (), node, exportpst, finalInfo);
				}
			}
		}

		/// <summary>
		/// Recursive walker that uploads each message of the folder matching node.FullPath to the
		/// IMAP folder path in parent, through variables.imapClient. Failures to extract or append
		/// are printed to the console and skipped.
		/// </summary>
		public static void getmessagesImap (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst, string parent)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if (variables.stopExport) {
					return;
				}
				// Contact, appointment, task, sticky-note and journal folders, and everything
				// below them, are not uploaded.
				if(!childinfo.ContainerClass.Contains("IPF.Contact") && !childinfo.ContainerClass.Contains("IPF.Appointment") && !childinfo.ContainerClass.Contains("IPF.Task") && !childinfo.ContainerClass.Contains("IPF.StickyNote") && !childinfo.ContainerClass.Contains("IPF.Journals"))
				{
				if (childinfo.RetrieveFullPath () == node.FullPath) {
					variables.emailperfolderCount = 0;
					try 
					{
						messageInfoCol = childinfo.GetContents ();
						if (messageInfoCol != null) 
						{
							foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) 
							{
								if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25)) {
									break;
								}
								Aspose.Email.MailMessage mailMessage = null;
								Aspose.Email.Mapi.MailConversionOptions options = null;
								try 
								{
									Aspose.Email.Mapi.MapiMessage mapiMessage = exportpst.ExtractMessage (messageInfo);
									options = new MailConversionOptions ();
									options.ConvertAsTnef = false;
									mailMessage = mapiMessage.ToMailMessage (options);
								} catch(Exception e) {
									Console.WriteLine (e);
									continue;
								}
								try {
									// AppendMessage sends the converted MailMessage into the IMAP
									// folder whose path savetoImap built. Only successful uploads
									// are counted.
									variables.imapClient.AppendMessage (parent, mailMessage);
								}catch(Exception e){
									Console.WriteLine (e);
									continue;
								}
								variables.emailCount++;
								variables.emailperfolderCount++;
								variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
								variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
								variables.item = "Email - " + messageInfo.Subject;

								// The folder summary is logged after every uploaded message, so
								// the log repeats it with a growing converted count.
								Log.WriteLog ("Folder : " + node.FullPath);
								Log.WriteLog ("Total Messages Count : " + node.MSGCount.ToString ());
								Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
								Log.WriteLog ("\n");

								if (variables.stopExport) {
									break;
								}
							}
						}
					} catch {
						continue;
					}
				}
				if (childinfo.HasSubFolders) {
					getmessagesImap (childinfo.GetSubFolders (), node, exportpst, parent);
				}
				}
			}
		}

		/// <summary>
		/// Recursive walker that writes the folder matching node.FullPath into the XML tree for the
		/// .olm archive. Depending on node.ContainerClass, contacts are appended to one
		/// ContactsNew.xml, calendar items are gathered into AllCalendars.ics, and messages become
		/// message_&lt;n&gt;.xml files with their attachments. No folder classes are filtered out.
		/// </summary>
		public static void getmessagesOLM (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst,  string destPath)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if (variables.stopExport) 
				{
					return;
				}
				messageInfoCol = null;

				if (childinfo.RetrieveFullPath () == node.FullPath) {
					variables.emailperfolderCount = 0;
					variables.calendarperfolderCount = 0;
					variables.contactperfolderCount = 0;
					try 
					{
						messageInfoCol = childinfo.GetContents ();
						if(messageInfoCol != null)
						{
							foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) {
								if (variables.stopExport) {
									break;
								}
								// Each item's subject is shown as the current item before
								// extraction, without a type prefix.
								variables.item = messageInfo.Subject;
								Aspose.Email.Mapi.MapiMessage mapiMessage = null;
								Aspose.Email.MailMessage mailMessage = null;
								Aspose.Email.Mapi.MailConversionOptions options = null;
								try 
								{
									mapiMessage = exportpst.ExtractMessage (messageInfo);
									options = new MailConversionOptions ();
									options.ConvertAsTnef = false;
									mailMessage = mapiMessage.ToMailMessage (options);
								} catch {
									continue;
								}

								// The branch follows the node's container class, not the item's
								// own type. Every item in a contact folder is treated as a
								// contact.
								if (node.ContainerClass.Contains ("IPF.Contact")) {
									if (variables.stopExport || (variables.productType == "1" && variables.contactperfolderCount >= 25)) {
										break;
									}
									// The cast sits outside any inner try. An item that is not a
									// contact throws to the outer catch, which ends this folder's
									// loop and skips its log entry and its subfolders.
									Aspose.Email.Mapi.MapiContact contact = (Aspose.Email.Mapi.MapiContact)mapiMessage.ToMapiMessageItem ();
									var contactPath = Path.Combine(destPath,"ContactsNew.xml");
									CreateContactsXMLFile(contact, contactPath);
									variables.contactCount++;
									variables.contactperfolderCount++;
									variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
								}
								else if (node.ContainerClass.Contains ("IPF.Appointment")) {
									if (variables.stopExport || (variables.productType == "1" && variables.calendarperfolderCount >= 25)) {
										break;
									}
									string calendarpath = "";
									try{
										// Each item is first saved as a temporary Calendar_<n>.ics
										// file. It is then read back, appended to AllCalendars.ics
										// and deleted, so only the combined file remains.
										calendarpath = destPath + "/Calendar_" + variables.calendarperfolderCount.ToString() + ".ics";
										string allcalendarpath = destPath + "/AllCalendars.ics";
										Aspose.Email.Mapi.MapiCalendar calendar = (Aspose.Email.Mapi.MapiCalendar)mapiMessage.ToMapiMessageItem ();
										// A null result ends the folder's loop rather than
										// skipping just this item.
										if (calendar == null) {
											break;
										}
										calendar.Save (calendarpath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
										try{
											byte[] calendarbytes = System.IO.File.ReadAllBytes (calendarpath);
											string calendarstr = System.Text.Encoding.UTF8.GetString (calendarbytes);
											// CRLF is added only between entries, never before the
											// first one. An error while merging is ignored, and
											// the item is still counted.
											if (System.IO.File.Exists (allcalendarpath)) {
												System.IO.File.AppendAllText (allcalendarpath, "\r\n");
											}
											System.IO.File.AppendAllText (allcalendarpath, calendarstr);
											System.IO.File.Delete (calendarpath);
										}catch{}
									}catch{
										continue;
									}
									variables.calendarCount++;
									variables.calendarperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
								}
								else {
									if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25)) {
										break;
									}
									// Message files are numbered by the per-folder count, for
									// example message_0.xml and message_1.xml. Numbering restarts
									// in every folder, and each folder writes into its own
									// directory.
									string	emlPath = Path.Combine(destPath,"message_" + variables.emailperfolderCount.ToString () + ".xml");
									CreateXMLFile (mailMessage,mapiMessage, emlPath, destPath);
									variables.emailCount++;
									variables.emailperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
								}

								if (variables.stopExport) {
									break;
								}
							}
						}
					} catch {
						continue;
					}
					if (node.ContainerClass.Contains("IPF.Contact")) {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Contacts Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.contactperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}else if (node.ContainerClass.Contains("IPF.Appointment")) {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Calendar Count : " + node.MSGCount);
						Log.WriteLog ("Converted Count : " + variables.calendarperfolderCount.ToString ());
						Log.WriteLog ("\n");
					} else {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Messages Count : " + node.MSGCount.ToString ());
						Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
				}
				if (childinfo.HasSubFolders) {
					getmessagesOLM (childinfo.GetSubFolders (), node, exportpst, destPath);
				}
			}
		}

		/// <summary>
		/// Builds one message XML file by copying a template file from the working directory to
		/// strXMLPath and editing its text. Each section finds an element by its opening-tag
		/// prefix, removes everything up to its closing tag, and inserts a filled-in element at the
		/// same position. If a section fails, for example because a tag is missing and IndexOf
		/// returns -1, the error is logged with its own code and the section is left as it was in
		/// the template.
		/// </summary>
		public static void CreateXMLFile(Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage,string strXMLPath, string strFolderPath)
		{
			try{
				// The copy overwrites any file already at strXMLPath. Only its text is used
				// afterwards, so the copy acts as the starting content.
				File.Copy("messsage.dat", strXMLPath, true);

				byte[] fileBytes = File.ReadAllBytes(strXMLPath);
				string str = System.Text.Encoding.UTF8.GetString(fileBytes);

				//STRING OF MESSAGE ATTACHMENTS IN XML FORMAT
				try {
					string temp = string.Empty;
					string temp2 = string.Empty;
					// Attachments are saved into a fixed attachments subdirectory of the message's
					// folder. Their URLs in the XML are relative to variables.destination.
					string attachmentnamepath = strFolderPath + @"/" + @"com.microsoft.__Attachments";
					// The list element is opened only when either representation of the message
					// has attachments, and it is closed under the same condition further down.
					if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count >0) {
						if (!Directory.Exists(attachmentnamepath))
						{
							Directory.CreateDirectory(attachmentnamepath);
						}
						try
						{
							temp = "<OPFMessageCopyAttachmentList xml:space=\"preserve\">";
						}
						catch (Exception ex)
						{
							string strLogText = string.Format("{0} exception caught", ex);
							Log.WriteErrorLog(" " + strLogText + " CXF001");
						}
					}

					for (int attachIndex = 0; attachIndex < mapiMessage.Attachments.Count; attachIndex++)
					{
						Aspose.Email.Mapi.MapiAttachment inlineAttach = mapiMessage.Attachments[attachIndex];
						// An attachment counts as inline when its DisplayName appears in the HTML
						// body. A null HTML body or display name throws here and abandons the
						// whole attachment section with code CXF005.
						if (mapiMessage.BodyHtml.Contains (inlineAttach.DisplayName)) {
							try{
								string cid = string.Empty;
								try {
									// The content ID is taken from the narrow property if present,
									// otherwise from the wide one. An inline attachment without
									// either gets no content-ID attribute.
									if (inlineAttach.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || inlineAttach.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W)) 
									{
										cid = inlineAttach.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ? inlineAttach.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString() : inlineAttach.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString();
									}
								}
								catch(Exception ex) {
									string strLogText = string.Format("{0} exception caught", ex);
									Log.WriteErrorLog(" " + strLogText + " CXF002");
								}

								string fileName = string.Empty;
								if (inlineAttach.LongFileName != null)
								{
									fileName = inlineAttach.LongFileName;
								}
								else if (inlineAttach.DisplayName != null)
								{
									fileName = inlineAttach.DisplayName;
								}
								else if (inlineAttach.FileName != null)
								{
									fileName = inlineAttach.FileName;
								}
								// Path.GetFileName keeps only the last part of the name, so a name
								// containing separators cannot point outside the attachments
								// directory. Attachments with the same name overwrite each other.
								string finalFileName = attachmentnamepath + "/" + Path.GetFileName(fileName);
								inlineAttach.Save(finalFileName);
								if (File.Exists(finalFileName))
								{
									long bytes = new System.IO.FileInfo(finalFileName).Length;

									temp2 = "<messageAttachment xml:space=\"preserve\" ";

									string fileextension = string.Empty;
									if(inlineAttach.Extension!= null)
									{
										fileextension = inlineAttach.Extension;
									}
									else
									{
										// Without an Extension property, the extension is the text
										// after the last '.' of the name, for example "pdf" from
										// "a.b.pdf". A name without a dot gets an empty extension.
										int index = fileName.LastIndexOf(".");
										if(index != -1)
										{
											fileextension = fileName.Substring(index+1);
										}
									}
									temp2 = temp2 + "OPFAttachmentContentExtension=\"" + fileextension + "\" ";

									// The size is written in scientific notation with four
									// decimals. For example, 12345 bytes becomes "1.2345E+004".
									string size = bytes.ToString("E4");
									temp2 = temp2 + "OPFAttachmentContentFileSize=\"" + size + "\" ";
									if(cid.Length >0)
										temp2 = temp2 + "OPFAttachmentContentID=\"" + cid + "\" ";
									temp2 = temp2 + "OPFAttachmentContentType=\"" + inlineAttach.MimeTag + "\" ";
									temp2 = temp2 + "OPFAttachmentName=\"" + System.Security.SecurityElement.Escape(fileName) + "\" ";
									// Removes the destination prefix and one separator and uses
									// forward slashes. For example, destination "/out" and file
									// "/out/Local/x/a.png" give "Local/x/a.png". This assumes the
									// file lies under variables.destination.
									string URLPath = finalFileName.Remove(0, variables.destination.Length+1);
									URLPath = URLPath.Replace("\\", "/");
									temp2 = temp2 + "OPFAttachmentURL=\"" + System.Security.SecurityElement.Escape(URLPath) + "\"></messageAttachment>";
									temp += temp2;
								}
							}catch(Exception ex){
								string strLogText = string.Format("{0} exception caught", ex);
								Log.WriteErrorLog(" " + strLogText + " CXF003");
							}
						}
					}

					// The MailMessage attachments are then saved and listed too. This happens
					// without the inline check, so an inline attachment can appear in the list a
					// second time.
					foreach (Aspose.Email.Attachment mailmsgAttachment in mailMessage.Attachments)
					{
						try
						{
							string strSaveFinalPath = attachmentnamepath + @"/" + Path.GetFileName(mailmsgAttachment.Name);
							mailmsgAttachment.Save(strSaveFinalPath);
							if (File.Exists(strSaveFinalPath))
							{
								long bytes = new System.IO.FileInfo(strSaveFinalPath).Length;
								temp2 = "<messageAttachment xml:space=\"preserve\" ";
								string fileextension = string.Empty;

								int index = mailmsgAttachment.Name.LastIndexOf(".");
								if (index !=  -1)
								{
									fileextension = mailmsgAttachment.Name.Substring(index + 1);
								}

								temp2 = temp2 + "OPFAttachmentContentExtension=\"" + fileextension + "\" ";
								string size = bytes.ToString("E4");
								temp2 = temp2 + "OPFAttachmentContentFileSize=\"" + size + "\" ";
								temp2 = temp2 + "OPFAttachmentContentType=\"" + mailmsgAttachment.ContentType.MediaType + "\" ";
								temp2 = temp2 + "OPFAttachmentName=\"" + System.Security.SecurityElement.Escape(mailmsgAttachment.Name) + "\" ";
								string URLPath = strSaveFinalPath.Remove(0, variables.destination.Length+1);
								URLPath = URLPath.Replace("\\", "/");
								temp2 = temp2 + "OPFAttachmentURL=\"" + System.Security.SecurityElement.Escape(URLPath) + "\"></messageAttachment>";
								temp += temp2;
							}
						}catch(Exception ex){
							string strLogText = string.Format("{0} exception caught", ex);
							Log.WriteErrorLog(" " + strLogText + " CXF004");
						}
					}
					// The finished list is inserted just before the plain body element, so it
					// lands ahead of the body whether or not the body is rewritten next.
					if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count >0) {
						temp += "</OPFMessageCopyAttachmentList>";
						string temp1 = "<OPFMessageCopyBody";
						int index = str.IndexOf(temp1, 0);
						str = str.Insert(index, temp);
					}
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF005");
				}
				//STRING OF MESSAGE ATTACHMENTS IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE EMAIL CONTENT
				try
				{
					string temp = string.Empty;
					string temp2 = string.Empty;
					// An HTML message replaces the HTML body element, and any other body type
					// replaces the plain body element.
					if (mapiMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
					{
						temp = "<OPFMessageCopyHTMLBody";
						temp2 = "</OPFMessageCopyHTMLBody>";
					}
					else
					{
						temp = "<OPFMessageCopyBody";
						temp2 = "</OPFMessageCopyBody>";
					}
					int index = str.IndexOf(temp, 0);
					int end_index = str.IndexOf(temp2, index);
					end_index = end_index + temp2.Length;
					str = str.Remove(index, end_index - index);

					string tempvalue = string.Empty;
					string doctContent = string.Empty;
					if (mapiMessage.BodyType != Aspose.Email.Mapi.BodyContentType.Html)
					{
						doctContent = mapiMessage.Body;
					}
					else
					{
						doctContent = mapiMessage.BodyHtml;
					}
					// '&' is escaped first so that the '&' characters produced by the next two
					// replacements are not escaped again. For example, "a<b" becomes "a&lt;b", not
					// "a&amp;lt;b".
					doctContent = doctContent.Replace("&", "&amp;");
					doctContent = doctContent.Replace("<", "&lt;");
					doctContent = doctContent.Replace(">", "&gt;");
					tempvalue = temp + " xml:space=\"preserve\">" + doctContent + temp2;
					str = str.Insert(index, tempvalue);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF006");
				}
				//STRING OF MESSAGE EMAIL CONTENT ENDS HERE

				//STRING OF MESSAGE CC ACCOUNTS IN XML FORMAT
				try
				{
					string temp = string.Empty;
					// The CC element exists only when there is at least one CC recipient. It is
					// placed immediately before the To element instead of replacing anything in
					// the template.
					if (mailMessage.CC.Count > 0)
					{
						temp = "<OPFMessageCopyCCAddresses xml:space=\"preserve\">";
					}
					for (int ccIndex = 0; ccIndex < mailMessage.CC.Count; ccIndex++)
					{
						// Only display names go through SecurityElement.Escape. Addresses are
						// inserted as they are.
						string toccnamestring = System.Security.SecurityElement.Escape(mailMessage.CC[ccIndex].User);
						string toccaddrstring = mailMessage.CC[ccIndex].Address;

						temp += "<emailAddress xml:space=\"preserve\" ";
						temp = temp + "OPFContactEmailAddressAddress=\"" + toccaddrstring + "\" ";
						temp = temp + "OPFContactEmailAddressName=\"" + toccnamestring + "\" ";
						temp += "OPFContactEmailAddressType=\"0\"></emailAddress>";
					}
					if (mailMessage.CC.Count > 0)
					{
						temp += "</OPFMessageCopyCCAddresses>";
					}
					if (mailMessage.CC.Count > 0 && temp.Length > 0)
					{
						string toccString = "<OPFMessageCopyToAddresses";
						int toccindex = str.IndexOf(toccString, 0);
						str = str.Insert(toccindex, temp);
					}
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF007");
				}
				//STRING OF MESSAGE CC ACCOUNTS IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE SENDER ACCOUNT IN XML FORMAT 
				try
				{
					string fromtemp1 = "<OPFMessageCopyFromAddresses";
					string fromtemp2 = "</OPFMessageCopyFromAddresses>";
					int fromindex = str.IndexOf(fromtemp1, 0);
					int fromend_index = str.IndexOf(fromtemp2, fromindex);
					fromend_index = fromend_index + fromtemp2.Length;
					// The From element is removed and rebuilt in full. A message with no From
					// entries still gets an empty From element.
					str = str.Remove(fromindex, fromend_index - fromindex);
					string fromFinaltemp = "<OPFMessageCopyFromAddresses xml:space=\"preserve\">";
					for (int fromindex1 = 0; fromindex1 < mailMessage.From.Count; fromindex1++)
					{
						string fromnamestring = System.Security.SecurityElement.Escape(mailMessage.From[fromindex1].User);
						string fromaddrstring = mailMessage.From[fromindex1].Address;
						fromFinaltemp += "<emailAddress xml:space=\"preserve\" ";
						fromFinaltemp = fromFinaltemp + "OPFContactEmailAddressAddress=\"" + fromaddrstring + "\" ";
						fromFinaltemp = fromFinaltemp + "OPFContactEmailAddressName=\"" + fromnamestring + "\" ";
						fromFinaltemp += "OPFContactEmailAddressType=\"0\"></emailAddress>";
					}
					fromFinaltemp += "</OPFMessageCopyFromAddresses>";
					str = str.Insert(fromindex, fromFinaltemp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF008");
				}
				//STRING OF MESSAGE SENDER ACCOUNT IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE DISPLAYTO ACCOUNTS IN XML FORMAT
				try
				{
					string totemp1 = "<OPFMessageCopyToAddresses";
					string totemp2 = "</OPFMessageCopyToAddresses>";
					int toindex = str.IndexOf(totemp1, 0);
					int toend_index = str.IndexOf(totemp2, toindex);
					toend_index = toend_index + totemp2.Length;
					// The To element is rebuilt in the same way from mailMessage.To, one
					// emailAddress child per recipient.
					str = str.Remove(toindex, toend_index - toindex);
					string toFinaltemp = "<OPFMessageCopyToAddresses xml:space=\"preserve\">";
					for (int recipientIndex = 0; recipientIndex < mailMessage.To.Count; recipientIndex++)
					{
						string tonamestring = System.Security.SecurityElement.Escape(mailMessage.To[recipientIndex].User);
						string toaddrstring = mailMessage.To[recipientIndex].Address;
						toFinaltemp += "<emailAddress xml:space=\"preserve\" ";
						toFinaltemp = toFinaltemp + "OPFContactEmailAddressAddress=\"" + toaddrstring + "\" ";
						toFinaltemp = toFinaltemp + "OPFContactEmailAddressName=\"" + tonamestring + "\" ";
						toFinaltemp += "OPFContactEmailAddressType=\"0\"></emailAddress>";
					}
					toFinaltemp += "</OPFMessageCopyToAddresses>";
					str = str.Insert(toindex, toFinaltemp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF009");
				}
				//STRING OF MESSAGE DISPLAYTO ACCOUNTS IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE SUBJECT IN XML FORMAT 
				try
				{
					string temp1 = "<OPFMessageCopySubject";
					string temp2 = "</OPFMessageCopySubject>";
					int index = str.IndexOf(temp1, 0);
					int end_index = str.IndexOf(temp2, index);
					end_index = end_index + temp2.Length;
					str = str.Remove(index, end_index - index);
					// SecurityElement.Escape returns null for a null subject, and concatenation
					// turns that into an empty element.
					string temp = temp1 + " xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(mapiMessage.Subject) + temp2;
					str = str.Insert(index, temp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF010");
				}
				//STRING OF MESSAGE SUBJECT IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE MODIFIED TIME IN XML FORMAT 
				try
				{
					string temp1 = "<OPFMessageCopyModDate";
					string temp2 = "</OPFMessageCopyModDate>";
					int index = str.IndexOf(temp1, 0);
					int end_index = str.IndexOf(temp2, index);
					end_index = end_index + temp2.Length;
					str = str.Remove(index, end_index - index);
					// Date parts are joined without zero padding. Month 3, day 5, hour 9 and
					// minute 7 give "3-5T9:7" rather than "03-05T09:07". The modified, received
					// and sent dates all use DeliveryTime.
					string datestring = mapiMessage.DeliveryTime.Year.ToString() + "-" + mapiMessage.DeliveryTime.Month.ToString() + "-" + mapiMessage.DeliveryTime.Day.ToString() + "T" + mapiMessage.DeliveryTime.Hour.ToString() + ":" + mapiMessage.DeliveryTime.Minute.ToString() + ":" + mapiMessage.DeliveryTime.Second.ToString();
					string temp = temp1 + " xml:space=\"preserve\">" + datestring + temp2;
					str = str.Insert(index, temp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF011");
				}
				//STRING OF MESSAGE MODIFIED TIME IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE RECEIVED TIME IN XML FORMAT 
				try
				{
					string temp1 = "<OPFMessageCopyReceivedTime";
					string temp2 = "</OPFMessageCopyReceivedTime>";
					int index = str.IndexOf(temp1, 0);
					int end_index = str.IndexOf(temp2, index);
					end_index = end_index + temp2.Length;
					str = str.Remove(index, end_index - index);
					string datestring = mapiMessage.DeliveryTime.Year.ToString() + "-" + mapiMessage.DeliveryTime.Month.ToString() + "-" + mapiMessage.DeliveryTime.Day.ToString() + "T" + mapiMessage.DeliveryTime.Hour.ToString() + ":" + mapiMessage.DeliveryTime.Minute.ToString() + ":" + mapiMessage.DeliveryTime.Second.ToString();
					string temp = temp1 + " xml:space=\"preserve\">" + datestring + temp2;
					str = str.Insert(index, temp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF012");
				}
				//STRING OF MESSAGE RECEIVED TIME IN XML FORMAT ENDS HERE

				//STRING OF MESSAGE SENT TIME IN XML FORMAT 
				try
				{
					string temp1 = "<OPFMessageCopySentTime";
					string temp2 = "</OPFMessageCopySentTime>";
					int index = str.IndexOf(temp1, 0);
					int end_index = str.IndexOf(temp2, index);
					end_index = end_index + temp2.Length;
					str = str.Remove(index, end_index - index);
					string datestring = mapiMessage.DeliveryTime.Year.ToString() + "-" + mapiMessage.DeliveryTime.Month.ToString() + "-" + mapiMessage.DeliveryTime.Day.ToString() + "T" + mapiMessage.DeliveryTime.Hour.ToString() + ":" + mapiMessage.DeliveryTime.Minute.ToString() + ":" + mapiMessage.DeliveryTime.Second.ToString();
					string temp = temp1 + " xml:space=\"preserve\">" + datestring + temp2;
					str = str.Insert(index, temp);
				}
				catch (Exception ex)
				{
					string strLogText = string.Format("{0} exception caught", ex);
					Log.WriteErrorLog(" " + strLogText + " CXF013");
				}
				//STRING OF MESSAGE SENT TIME IN XML FORMAT ENDS HERE
				if (mapiMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
				{
					try
					{
						// The has-HTML flag is set to "1" only for HTML bodies. Other messages
						// keep the template's value.
						string temp1 = "<OPFMessageGetHasHTML";
						string temp2 = "</OPFMessageGetHasHTML>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + "1" + temp2;
						str = str.Insert(index, temp);
					}
					catch (Exception ex)
					{
						string strLogText = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + strLogText + " CXF014");
					}
				}
				// Writes the edited text as UTF-8. Encoding.GetBytes adds no byte-order mark.
				File.WriteAllBytes(strXMLPath, System.Text.Encoding.UTF8.GetBytes(str));
			}
			catch(Exception e)
			{
				System.Console.WriteLine (e);
			}
		}

		/// <summary>
		/// Builds one contact XML record from a second template file in the working directory and
		/// appends it to contactsPath. Each field replaces its template element only when the value
		/// is non-empty. A null value throws on Length inside that field's empty catch, so the
		/// template element stays. The resulting file holds bare records that FMove later wraps in
		/// a root element.
		/// </summary>
		public static void CreateContactsXMLFile(Aspose.Email.Mapi.MapiContact contact,string contactsPath)
		{
			try{
				byte[] fileBytes = System.IO.File.ReadAllBytes("messsagec.dat");
				string str = System.Text.Encoding.UTF8.GetString(fileBytes);
				//STRING OF CONTACT NOTES
				try
				{
					string temp = string.Empty;
					string temp2 = string.Empty;
					// HTML notes are written only for HTML-bodied contacts. The plain-text notes
					// below are attempted for every contact, in their own element.
					if (contact.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
					{
						string body = contact.BodyHtml;
						if (body.Length > 0)
						{
							// Notes escape '&' first and then '<' and '>'. The other contact
							// fields below escape only '&'.
							body = body.Replace("&", "&amp;");
							temp = "<OPFContactCopyNotes";
							temp2 = "</OPFContactCopyNotes>";
							int index = str.IndexOf(temp, 0);
							int end_index = str.IndexOf(temp2, index);
							end_index = end_index + temp2.Length;
							str = str.Remove(index, end_index - index);

							string tempvalue = string.Empty;
							body = body.Replace("<", "&lt;");
							body = body.Replace(">", "&gt;");
							tempvalue = temp + " xml:space=\"preserve\">" + body + temp2;
							str = str.Insert(index, tempvalue);
						}
					}
					try
					{
						string body = contact.Body;
						if (body != null)
						{
							if (body.Length > 0)
							{
								body = body.Replace("&", "&amp;");
								temp = "<OPFContactCopyNotesPlain";
								temp2 = "</OPFContactCopyNotesPlain>";
								int index = str.IndexOf(temp, 0);
								int end_index = str.IndexOf(temp2, index);
								end_index = end_index + temp2.Length;
								str = str.Remove(index, end_index - index);

								string tempvalue = string.Empty;
								body = body.Replace("<", "&lt;");
								body = body.Replace(">", "&gt;");
								tempvalue = temp + " xml:space=\"preserve\">" + body + temp2;
								str = str.Insert(index, tempvalue);
							}
						}
					}
					catch
					{
					}
				}
				catch
				{
				}

				//STRING OF CONTACT CITY IN XML FORMAT
				try
				{
					string value = contact.PhysicalAddresses.WorkAddress.City;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessCity";
						string temp2 = "</OPFContactCopyBusinessCity>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT COMPANY IN XML FORMAT
				try
				{
					string value = contact.ProfessionalInfo.CompanyName;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessCompany";
						string temp2 = "</OPFContactCopyBusinessCompany>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT COUNTRY IN XML FORMAT
				try
				{
					string value = contact.PhysicalAddresses.WorkAddress.Country;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessCountry";
						string temp2 = "</OPFContactCopyBusinessCountry>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT FAX IN XML FORMAT
				try
				{
					string value = contact.ElectronicAddresses.BusinessFax.FaxNumber;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessFax";
						string temp2 = "</OPFContactCopyBusinessFax>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT DEPARTMENT IN XML FORMAT
				try
				{
					// The department name is written into the business office element.
					string value = contact.ProfessionalInfo.DepartmentName;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessOffice";
						string temp2 = "</OPFContactCopyBusinessOffice>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT BUSINESS PHONE IN XML FORMAT
				try
				{
					string value = contact.Telephones.BusinessTelephoneNumber;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessPhone";
						string temp2 = "</OPFContactCopyBusinessPhone>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT STATE IN XML FORMAT
				try
				{
					string value = contact.PhysicalAddresses.WorkAddress.StateOrProvince;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessState";
						string temp2 = "</OPFContactCopyBusinessState>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT STREET IN XML FORMAT
				try
				{
					string value = contact.PhysicalAddresses.WorkAddress.Street;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessStreetAddress";
						string temp2 = "</OPFContactCopyBusinessStreetAddress>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT JOBTITLE IN XML FORMAT
				try
				{
					string value = contact.ProfessionalInfo.Title;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyBusinessTitle";
						string temp2 = "</OPFContactCopyBusinessTitle>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT DEFAULT EMAIL ADDRESS IN XML FORMAT
				try
				{
					// The default email address becomes a nested contactEmailAddress entry marked
					// as the default. The attribute value is escaped for '&' only.
					string value = contact.ElectronicAddresses.Email1.EmailAddress;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyDefaultEmailAddress";
						string temp2 = "</OPFContactCopyDefaultEmailAddress>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = "<OPFContactCopyDefaultEmailAddress xml:space=\"preserve\">";
						temp += "<contactEmailAddress xml:space=\"preserve\" ";
						temp = temp + "OPFContactEmailAddressAddress=\"" + value + "\" ";
						temp += "OPFContactEmailAddressIsDefault=\"1\" OPFContactEmailAddressType=\"0\">";
						temp += "</contactEmailAddress>";
						temp += "</OPFContactCopyDefaultEmailAddress>";
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT FIRSTNAME IN XML FORMAT
				try
				{
					string value = contact.NameInfo.GivenName;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyFirstName";
						string temp2 = "</OPFContactCopyFirstName>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT HOME FAX IN XML FORMAT
				try
				{
					string value = contact.ElectronicAddresses.HomeFax.FaxNumber;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyHomeFax";
						string temp2 = "</OPFContactCopyHomeFax>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT HOME PHONE IN XML FORMAT
				try
				{
					string value = contact.Telephones.HomeTelephoneNumber;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyHomePhone";
						string temp2 = "</OPFContactCopyHomePhone>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				//STRING OF CONTACT LASTNAME IN XML FORMAT
				try
				{
					string value = contact.NameInfo.Surname;
					if (value.Length > 0)
					{
						value = value.Replace("&", "&amp;");
						string temp1 = "<OPFContactCopyLastName";
						string temp2 = "</OPFContactCopyLastName>";
						int index = str.IndexOf(temp1, 0);
						int end_index = str.IndexOf(temp2, index);
						end_index = end_index + temp2.Length;
						str = str.Remove(index, end_index - index);
						string temp = temp1 + " xml:space=\"preserve\">" + value + temp2;
						str = str.Insert(index, temp);
					}
				}
				catch
				{
				}

				try
				{
					// The first contact creates the file and later contacts are appended, so
					// ContactsNew.xml grows across all contact folders of the run.
					if (!File.Exists(contactsPath))
					{
						File.WriteAllBytes(contactsPath, System.Text.Encoding.UTF8.GetBytes(str));
					}
					else
					{
						File.AppendAllText(contactsPath, str);
					}
				}
				catch
				{
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Export to an .olm archive. For each selected PST, nodes with items are written as XML
		/// files under variables.destination: messages under Local in a fixed messages directory
		/// plus the node.Tag path, contacts into Local/Address Book, and calendars into _Calendar.
		/// After all PSTs, the contacts file is wrapped, the whole destination tree is packed into
		/// an archive file, and the Local tree is deleted.
		/// </summary>
		public static void savetoOLM() 
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			string destPath;
			foreach(string pstfile in variables.selectedPST)
			{
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				Log.WriteLog("\n");
				Log.WriteLog("PST File : " + pstfile);
				Log.WriteLog("---------------------------------------------------------------");
				Log.WriteLog("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;
				variables.contactCount = 0;
				variables.calendarCount = 0;

				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;
				foreach (Node node in variables.selectedFiles)
				{
					if (variables.stopExport) 
					{
						break;
					}
					if (node.PST == pstfile && node.MSGCount >0)
					{
						destPath = variables.destination;
						variables.foldercount++;
						variables.folder = node.FullPath.Replace('\\',System.IO.Path.DirectorySeparatorChar);
						// Calendar nodes are matched by exact class equality, while contact nodes
						// below use Contains. A calendar folder with a longer class name therefore
						// falls through to the message branch.
						if(node.ContainerClass == "IPF.Appointment") 
						{
							string calendarFolder = "_Calendar/";
							destPath = System.IO.Path.Combine (destPath, calendarFolder);
							if (!System.IO.Directory.Exists (destPath)) 
							{
								System.IO.Directory.CreateDirectory (destPath);
							}
						}
						else if (node.ContainerClass.Contains ("IPF.Contact")) {
							// Splitting on the platform separator turns the leading and trailing
							// '/' into empty segments. Path.Combine with an empty segment returns
							// the path unchanged, so only "Local" and "Address Book" become
							// directories.
							foreach (string folder in "/Local/Address Book/".Split (System.IO.Path.DirectorySeparatorChar)) 
							{
								destPath = System.IO.Path.Combine (destPath, folder);
								if (!System.IO.Directory.Exists (destPath)) 
								{
									System.IO.Directory.CreateDirectory (destPath);
								}
							}
						} else {
							foreach (string folder in "/Local/com.microsoft.__Messages/".Split (System.IO.Path.DirectorySeparatorChar)) 
							{
								destPath = System.IO.Path.Combine (destPath, folder);
								if (!System.IO.Directory.Exists (destPath)) 
								{
									System.IO.Directory.CreateDirectory (destPath);
								}
							}
							// Message folders then add one directory per node.Tag segment below
							// the fixed messages directory, so the folder tree of the PST is
							// mirrored inside the archive.
							foreach (string folder in node.Tag.Split ("\\")) 
							{
								destPath = System.IO.Path.Combine (destPath, folder);
								if (!System.IO.Directory.Exists (destPath)) 
								{
									System.IO.Directory.CreateDirectory (destPath);
								}
							}
						}

						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(pstfile, false);
						getmessagesOLM(pstStorage.RootFolder.GetSubFolders(), node, pstStorage,destPath);
						pstStorage.Dispose ();
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
					}
				}
				if (variables.stopExport) 
				{
					variables.exportStatus = "Aborted";
					break;
				}
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
				variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
				variables.fileCount++;
				// totcontactCount becomes this PST's contactCount, which is reset for each PST.
				// The elementCount that FMove writes therefore reflects the last completed PST.
				variables.totcontactCount = variables.contactCount;
			}
			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
			try{
				// Wraps the accumulated records in a contacts root element under the final name.
				// FMove deletes ContactsNew.xml afterwards, so only Contacts.xml goes into the
				// archive.
				string contactsstr = variables.destination + "/Local/Address Book/ContactsNew.xml";
				string contactspath = variables.destination + "/Local/Address Book/Contacts.xml";
				FMove(contactsstr,contactspath);
			}
			catch{
			}

			try{
				// The archive is named from a fixed prefix and the current time as "dd-MM-yyyy
				// hh-mm", with a 12-hour clock. It is created directly in the destination folder.
				string strdate = System.DateTime.Now.ToString ("dd-MM-yyyy hh-mm");
				string name = "Outlook for Mac Archive_" + strdate + ".olm";
				string foldername = variables.destination + "/" + name;
				CreateOLMFile(variables.destination, foldername);
			}
			catch{
			}
			try{
				// The staged Local tree is deleted recursively after packing. Failures are
				// ignored, and _Calendar is not removed.
				Directory.Delete(variables.destination+"/Local",true);
				variables.totcontactCount = 0 ;
			}
			catch{
			}
		}

		/// <summary>
		/// Copies source into destination inside a contacts root element whose elementCount
		/// attribute comes from variables.totcontactCount, then deletes source. Any error is
		/// swallowed. In that case source stays, and destination may be partly written.
		/// </summary>
		public static void FMove (string source, string destination)
		{
			try{
				// 2^19 gives a 524288-byte buffer, used both as the FileStream buffer size and as
				// the read chunk size.
				int fileBuffer = (int)Math.Pow(2, 19);
				byte[] fbyte = new byte[fileBuffer];
				using (System.IO.FileStream sourceFile = new System.IO.FileStream(source, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None, fileBuffer))
				{
					using (BinaryReader sourceStream = new BinaryReader(sourceFile))
					{
						using (System.IO.FileStream destinationFile = new System.IO.FileStream(destination, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None, fileBuffer))
						{
							using (BinaryWriter destinationStream = new BinaryWriter(destinationFile))
							{
								var con = "<contacts xml:space=\"preserve\" ";
								con = con + "elementCount=\"" + variables.totcontactCount.ToString () + "\">";
								// BinaryWriter.Write(byte[]) writes the raw bytes without a length
								// prefix, so the opening tag appears in the file exactly as UTF-8
								// text.
								destinationStream.Write(System.Text.Encoding.UTF8.GetBytes(con));

								// loop until there is nothing to read.
								while (true)
								{
									// read a chunk of bytes
									int read = sourceStream.Read(fbyte, 0, fileBuffer);
									// A read that returns 0 bytes means the end of source, and
									// only the bytes actually read are copied.
									if (read == 0)
										break;

									destinationStream.Write(fbyte, 0, read);
								}
								var con1 = "</contacts>";
								destinationStream.Write(System.Text.Encoding.UTF8.GetBytes(con1));
							}
						}
					}
				}

				// The source is deleted only after the closing tag has been written and all
				// streams have been disposed.
				File.Delete (source);
			}
			catch {
			}
		}

		/// <summary>
		/// Packs every file and directory under strFolderPath into the archive at strOLMPath,
		/// written byte by byte. The first pass writes one local record and the raw, uncompressed
		/// contents for each entry and saves each record's start offset in entries. The second pass
		/// writes one central record per entry using those offsets. Trailing records then give the
		/// entry count, the size of the central area and its offset, followed by a final end
		/// record.
		/// </summary>
		public static void CreateOLMFile (string strFolderPath, string strOLMPath)
		{
			try{
				var entries = new List<long>();
				// Entries are listed before the archive file is created, so the archive never
				// includes itself.
				string[] strFiles = Directory.GetFileSystemEntries  (strFolderPath, "*", SearchOption.AllDirectories);
				FileStream ostream = System.IO.File.Create (strOLMPath);
				byte[] localHeaderStart = new byte[10]{ 0x50, 0x4B, 0x03, 0x04, 0x2D, 0x00,0x00,0x08,0x00,0x00};
				foreach (var file in strFiles)
				{
					try{
						FileInfo info = new FileInfo (file);
						// Entry names are relative to strFolderPath with the leading separator
						// removed. For example, "/out/Local/a.xml" under "/out" becomes
						// "Local/a.xml". A directory name gets a trailing "/" when its Attributes
						// equal Directory exactly.
						string realpath = file.Remove (0, strFolderPath.Length + 1);
						if (info.Attributes == System.IO.FileAttributes.Directory)
							realpath = realpath + "/";

						// The record's start position is saved before anything is written. The
						// central records use it, matching them by position in the same strFiles
						// order.
						entries.Add (ostream.Position);
						ostream.Write (localHeaderStart, 0, 10);

						try{
							byte[] dosDateTime = new byte[4] { 0x23,0x3E,0xA7,0x4C};
							ostream.Write (dosDateTime, 0, 4);
						}catch{}

						int contentLength = 0;
						// The CRC-32 of the file contents is written least-significant byte first.
						// For example, a CRC of 0x12345678 is written as 78 56 34 12. Directories
						// get four zero bytes instead.
						try{
							if (info.Attributes != System.IO.FileAttributes.Directory) {
								byte[] allbytes = System.IO.File.ReadAllBytes (file);
								uint crc = Crc32.CountCrc (allbytes);
								byte[] crcBytes = new byte[4];
								crcBytes [3] = (byte)((crc >> 24) & 0xFF);
								crcBytes [2] = (byte)((crc >> 16) & 0xFF);
								crcBytes [1] = (byte)((crc >> 8) & 0xFF);
								crcBytes [0] = (byte)((crc & 0xFF));
								ostream.Write (crcBytes, 0, 4);
								contentLength = allbytes.Length;
							}
							else {
								byte[] zerobytes = new byte[4];
								ostream.Write(zerobytes , 0, 4);
							}
						}catch{}

						byte[] zip64SizeMarkers = new byte[8] { 0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF};
						ostream.Write (zip64SizeMarkers, 0, 8);

						// The UTF-8 byte length of the name is written low byte first. For
						// example, a 300-byte name (0x012C) is written as 2C 01.
						short len = (short)System.Text.Encoding.UTF8.GetByteCount(realpath);
						ostream.WriteByte((byte)len);
						ostream.WriteByte((byte)(len >> 8));
						byte[] extraFieldLength = new byte[2]{0x14,0x00};
						ostream.Write (extraFieldLength, 0, 2);
						byte[] filenameBytes = System.Text.Encoding.UTF8.GetBytes (realpath);
						ostream.Write (filenameBytes, 0, filenameBytes.Length);
						byte[] zip64ExtraHeader = new byte[4]{ 0x01, 0x00, 0x10, 0x00 };
						ostream.Write (zip64ExtraHeader, 0, 4);

						// The content length is written as four little-endian bytes. For example,
						// 70000 (0x00011170) becomes 70 11 01 00.
						byte[] filesize = new byte[4];
						filesize [3] = (byte)((contentLength >> 24) & 0xFF);
						filesize [2] = (byte)((contentLength >> 16) & 0xFF);
						filesize [1] = (byte)((contentLength >> 8) & 0xFF);
						filesize [0] = (byte)((contentLength & 0xFF));
						ostream.Write (filesize, 0, 4);

						// The size is written twice, each time followed by four zero bytes, so
						// each copy fills eight bytes with the high half zero. Directories write
						// zero for both.
						byte[] zeromore = new byte[4];
						ostream.Write (zeromore, 0, 4);
						ostream.Write (filesize, 0, 4);
						ostream.Write (zeromore, 0, 4);
						// File contents follow their record directly and are read a second time,
						// apart from the CRC read above.
						if (info.Attributes != System.IO.FileAttributes.Directory) {
							byte[] filebytes = System.IO.File.ReadAllBytes (file);
							ostream.Write (filebytes, 0, filebytes.Length);
						}
					}catch{}
				}
				// End of the last local entry, which is also where the central records begin. Both
				// the central-area size and its offset are calculated from this position.
				long lastentry = ostream.Position;
				byte[] centralHeaderStart = new byte[12]{ 0x50, 0x4B, 0x01, 0x02, 0x2D, 0x00,0x0A,0x00,0x00,0x08,0x00,0x00};
				var entryCnt = 0;
				// Second pass over the same strFiles order. entryCnt indexes entries, so this pass
				// has to reach the same files in the same sequence as the first.
				foreach (var file in strFiles)
				{
					try {
						FileInfo info = new FileInfo (file);
						string realpath = file.Remove (0, strFolderPath.Length + 1);
						if (info.Attributes == System.IO.FileAttributes.Directory)
							realpath = realpath + "/";
						// Each central record repeats the CRC, name and sizes of its local record,
						// with its own fixed start bytes and extra-field length.
						ostream.Write (centralHeaderStart, 0, 12);

						try{
							byte[] dosDateTime = new byte[4] { 0x23,0x3E,0xA7,0x4C};
							ostream.Write (dosDateTime, 0, 4);
						} catch(Exception e) {
							string strLogText = string.Format("{0} exception caught", e);
							Log.WriteErrorLog(" " + strLogText + " COF04");
						}

						int contentLength = 0;
						try{
							if (info.Attributes != System.IO.FileAttributes.Directory) {
								byte[] allbytes = System.IO.File.ReadAllBytes (file);
								uint crc = Crc32.CountCrc (allbytes);
								byte[] crcBytes = new byte[4];
								crcBytes [3] = (byte)((crc >> 24) & 0xFF);
								crcBytes [2] = (byte)((crc >> 16) & 0xFF);
								crcBytes [1] = (byte)((crc >> 8) & 0xFF);
								crcBytes [0] = (byte)((crc & 0xFF));
								ostream.Write (crcBytes, 0, 4);
								contentLength = allbytes.Length;
							}
							else {
								byte[] zerobytes = new byte[4];
								ostream.Write (zerobytes, 0, 4);
							}
						}catch{}
						byte[] zip64SizeMarkers = new byte[8] { 0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF};
						ostream.Write (zip64SizeMarkers, 0, 8);

						short len = (short)System.Text.Encoding.UTF8.GetByteCount(realpath);
						ostream.WriteByte((byte)len);
						ostream.WriteByte((byte)(len >> 8));
						byte[] extraFieldLength = new byte[2]{0x1C,0x00};
						ostream.Write (extraFieldLength, 0, 2);
						byte[] highbytes = new byte[8];
						ostream.Write (highbytes,0,8);
						byte[] externalAttributesAndOffset = new byte[6]{ 0xED,0x41,0xFF,0xFF,0xFF,0xFF};
						ostream.Write (externalAttributesAndOffset, 0, 6);
						byte[] filenameBytes = System.Text.Encoding.UTF8.GetBytes (realpath);
						ostream.Write (filenameBytes, 0, filenameBytes.Length);
						byte[] zip64ExtraHeader = new byte[4]{ 0x01, 0x00, 0x18, 0x00 };
						ostream.Write (zip64ExtraHeader, 0, 4);

						byte[] filesize = new byte[4];
						filesize [3] = (byte)((contentLength >> 24) & 0xFF);
						filesize [2] = (byte)((contentLength >> 16) & 0xFF);
						filesize [1] = (byte)((contentLength >> 8) & 0xFF);
						filesize [0] = (byte)((contentLength & 0xFF));
						ostream.Write (filesize, 0, 4);

						byte[] zeromore = new byte[4];
						ostream.Write (zeromore, 0, 4);
						ostream.Write (filesize, 0, 4);
						ostream.Write (zeromore, 0, 4);
						// The saved local record offset is written as eight little-endian bytes,
						// least-significant byte first.
						byte[] localHeaderOffset = new byte[8];
						localHeaderOffset [7] = (byte)((entries [entryCnt] >> 56) & 0xFF);
						localHeaderOffset [6] = (byte)((entries [entryCnt] >> 48) & 0xFF);
						localHeaderOffset [5] = (byte)((entries [entryCnt] >> 40) & 0xFF);
						localHeaderOffset [4] = (byte)((entries [entryCnt] >> 32) & 0xFF);
						localHeaderOffset [3] = (byte)((entries [entryCnt] >> 24) & 0xFF);
						localHeaderOffset [2] = (byte)((entries [entryCnt] >> 16) & 0xFF);
						localHeaderOffset [1] = (byte)((entries [entryCnt] >> 8) & 0xFF);
						localHeaderOffset [0] = (byte)((entries [entryCnt] & 0xFF));
						ostream.Write (localHeaderOffset, 0, 8);
						// entryCnt advances only after a record has been written in full.
						entryCnt++;
					}catch{}
				}
				// End of the central records. endofcent - lastentry is the size of the central
				// area written into the trailer below.
				long endofcent = ostream.Position;
				byte[] centralDirectoryEnd = new byte[16]{ 0x50, 0x4B, 0x06, 0x06, 0x2C, 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x2D,0x00,0x0A,0x00 };
				try{
					ostream.Write(centralDirectoryEnd , 0, centralDirectoryEnd.Length);
				}catch{}
				byte[] zeros = new byte[8];
				ostream.Write (zeros, 0, 8);
				// The entry count is taken from entries, which has one offset per first-pass
				// record, and is written twice as four bytes followed by four zero bytes.
				byte[] centralDirectoryEntryCount = new byte[4];
				centralDirectoryEntryCount [3] = (byte)((entries.Count >> 24) & 0xFF);
				centralDirectoryEntryCount [2] = (byte)((entries.Count >> 16) & 0xFF);
				centralDirectoryEntryCount [1] = (byte)((entries.Count >> 8) & 0xFF);
				centralDirectoryEntryCount [0] = (byte)((entries.Count & 0xFF));
				ostream.Write (centralDirectoryEntryCount, 0, 4);
				ostream.Write (zeros, 0, 4);
				ostream.Write (centralDirectoryEntryCount, 0, 4);
				ostream.Write (zeros, 0, 4);
				// Size of the central area as eight little-endian bytes, for example 300 becomes
				// 2C 01 00 00 00 00 00 00.
				byte[] centralDirectorySize = new byte[8];
				centralDirectorySize [7] = (byte)(((endofcent - lastentry) >> 56) & 0xFF);
				centralDirectorySize [6] = (byte)(((endofcent - lastentry) >> 48) & 0xFF);
				centralDirectorySize [5] = (byte)(((endofcent - lastentry) >> 40) & 0xFF);
				centralDirectorySize [4] = (byte)(((endofcent - lastentry) >> 32) & 0xFF);
				centralDirectorySize [3] = (byte)(((endofcent - lastentry) >> 24) & 0xFF);
				centralDirectorySize [2] = (byte)(((endofcent - lastentry) >> 16) & 0xFF);
				centralDirectorySize [1] = (byte)(((endofcent - lastentry) >> 8) & 0xFF);
				centralDirectorySize [0] = (byte)(((endofcent - lastentry) & 0xFF));
				ostream.Write (centralDirectorySize, 0, 8);
				// Start offset of the central area (lastentry), written as eight little-endian
				// bytes.
				byte[] centralDirectoryOffset = new byte[8];
				centralDirectoryOffset [7] = (byte)((lastentry >> 56) & 0xFF);
				centralDirectoryOffset [6] = (byte)((lastentry >> 48) & 0xFF);
				centralDirectoryOffset [5] = (byte)((lastentry >> 40) & 0xFF);
				centralDirectoryOffset [4] = (byte)((lastentry >> 32) & 0xFF);
				centralDirectoryOffset [3] = (byte)((lastentry >> 24) & 0xFF);
				centralDirectoryOffset [2] = (byte)((lastentry >> 16) & 0xFF);
				centralDirectoryOffset [1] = (byte)((lastentry >> 8) & 0xFF);
				centralDirectoryOffset [0] = (byte)((lastentry & 0xFF));
				ostream.Write (centralDirectoryOffset, 0, 8);
				byte[] zip64LocatorSignature = new byte[4]{ 0x50, 0x4B, 0x06, 0x07 };
				try{
					ostream.Write(zip64LocatorSignature , 0, zip64LocatorSignature.Length);
				}
				catch
				{
				}
				ostream.Write (zeros, 0, 4);
				// The locator that follows points back to endofcent, where the record written just
				// above begins. The buffer used for the offset is reused for this value.
				centralDirectoryOffset [7] = (byte)((endofcent >> 56) & 0xFF);
				centralDirectoryOffset [6] = (byte)((endofcent >> 48) & 0xFF);
				centralDirectoryOffset [5] = (byte)((endofcent >> 40) & 0xFF);
				centralDirectoryOffset [4] = (byte)((endofcent >> 32) & 0xFF);
				centralDirectoryOffset [3] = (byte)((endofcent >> 24) & 0xFF);
				centralDirectoryOffset [2] = (byte)((endofcent >> 16) & 0xFF);
				centralDirectoryOffset [1] = (byte)((endofcent >> 8) & 0xFF);
				centralDirectoryOffset [0] = (byte)((endofcent & 0xFF));
				ostream.Write (centralDirectoryOffset, 0, 8);
				ostream.WriteByte (1);
				ostream.Write (zeros, 0, 3);

				byte[] lastPartCentral = new byte[4]{ 0x50, 0x4B, 0x05, 0x06 };
				try{
					ostream.Write(lastPartCentral , 0, lastPartCentral.Length);
				}catch{}
				byte[] endPart = new byte[18]{ 0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0xFF,0,0};
				try{
					ostream.Write(endPart , 0, endPart.Length);
				}catch{
				}
				// Closes the archive. If an error reaches the outer catch first, it is logged with
				// its code and the stream is left unclosed.
				ostream.Close ();
			}catch(Exception e) {
				string strLogText = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + strLogText + " COF011");
			}
		}

		/// <summary>
		/// Uploads the selected folders to a remote mailbox through variables.backupeWSClient. For
		/// each node, the folder chain is created or reused under a variables.rootname folder below
		/// the mailbox root. Then getmessageso365 appends every item of the matching source folder
		/// into the deepest folder.
		/// </summary>
		public static void savetoo365()
		{
			Aspose.Email.Storage.Pst.PersonalStorage pstStorage;
			foreach(string pstfile in variables.selectedPST)
			{
				if (variables.stopExport) {
					variables.exportStatus = "Aborted";
					break;
				}
				Log.WriteLog("\n");
				Log.WriteLog("PST File : " + pstfile);
				Log.WriteLog("---------------------------------------------------------------");
				Log.WriteLog("\n");
				variables.pst = pstfile;
				variables.exportStatus = "In Progress";
				variables.emailCount = 0;
				variables.contactCount = 0;
				variables.calendarCount = 0;

				variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
				variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
				variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.pstfilesList.Insert (variables.fileCount, pstfile);
				variables.fileCountdisp++;
				foreach (Node node in variables.selectedFiles)
				{
					if (variables.stopExport) 
					{
						variables.exportStatus = "Aborted";
						break;
					}
					if (node.PST == pstfile && node.MSGCount >0)
					{
						variables.foldercount++;
						variables.folder = node.FullPath.Replace('\\',System.IO.Path.DirectorySeparatorChar);

						try {
							// Mailbox information is fetched for every node. If it fails, the node
							// is skipped without being counted as converted.
							mailboxInfo = variables.backupeWSClient.GetMailboxInfo ();
						} catch {
							continue;
						}
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
						int count = 0;
						foreach (string folder in node.Tag.Split ("\\")) 
						{
							// The first Tag segment is not used as a folder name. It resolves to
							// the rootname folder under the mailbox root, which is created when
							// FolderExists returns nothing. If RootUri is null, parentUri keeps
							// the value left by the previous node.
							if (count == 0) {
								rootUri = mailboxInfo.RootUri;
								if (rootUri != null) {
									Aspose.Email.Clients.Exchange.ExchangeFolderInfo exlist = null;
									variables.backupeWSClient.FolderExists (rootUri, variables.rootname, out exlist);
									if (exlist == null) {
										root = variables.backupeWSClient.CreateFolder (rootUri, variables.rootname);
										variables.backupeWSClient.ListSubFolders (rootUri);
										exInfoUri = root.Uri;
									} else {
										exInfoUri = exlist.Uri;
									}
									parentUri = exInfoUri;
								}
								count++;
							} else {
								// Each later segment is looked up under parentUri and created when
								// missing. If the lookup throws, that segment is skipped and later
								// segments nest under the last folder that resolved.
								Aspose.Email.Clients.Exchange.ExchangeFolderInfo exlist = null;
								try{
									variables.backupeWSClient.FolderExists (parentUri, folder, out exlist);
								}catch{
									continue;
								}
								try {
									if (exlist == null) {
										parent = variables.backupeWSClient.CreateFolder (parentUri, folder);
										parentUri = parent.Uri;
									} else {
										parentUri = exlist.Uri;
									}
								} catch (Exception) {
								}
							}
						}

						// The source PST is opened only after the target folder URI is known.
						// parentUri is passed as the destination for every item of the node.
						pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile(pstfile, false);
						getmessageso365(pstStorage.RootFolder.GetSubFolders(), node, pstStorage,parentUri);
						pstStorage.Dispose ();
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}

						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}
					}
				}
				if (variables.stopExport) 
				{
					break;
				}
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
				variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
				variables.fileCount++;
			}
			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Recursive walker that appends each item of the folder matching node.FullPath to the
		/// remote folder at parenturi. Every item is sent as a converted MailMessage, and the
		/// counter that grows is chosen by the node's exact container class.
		/// </summary>
		public static void getmessageso365 (List<Aspose.Email.Storage.Pst.FolderInfo> pstfolders, Node node, Aspose.Email.Storage.Pst.PersonalStorage exportpst,  string parenturi)
		{
			Aspose.Email.Storage.Pst.MessageInfoCollection messageInfoCol;
			foreach (Aspose.Email.Storage.Pst.FolderInfo childinfo in pstfolders) 
			{
				if (variables.stopExport) {
					return;
				}
				messageInfoCol = null;

				if (childinfo.RetrieveFullPath () == node.FullPath) {
					variables.emailperfolderCount = 0;
					variables.calendarperfolderCount = 0;
					variables.contactperfolderCount = 0;
					try 
					{
						messageInfoCol = childinfo.GetContents ();
						if(messageInfoCol != null)
						{
							foreach (Aspose.Email.Storage.Pst.MessageInfo messageInfo in messageInfoCol) {
								// When productType is "1", the folder's upload stops once any of
								// the three per-folder counters reaches 25.
								if (variables.stopExport || (variables.productType == "1" && variables.emailperfolderCount >= 25) || (variables.productType == "1" && variables.contactperfolderCount >= 25) || (variables.productType == "1" && variables.calendarperfolderCount >= 25)) {
									break;
								}
								Aspose.Email.MailMessage mailMessage = null;
								Aspose.Email.Mapi.MailConversionOptions options = null;
								try 
								{
									Aspose.Email.Mapi.MapiMessage mapiMessage = exportpst.ExtractMessage (messageInfo);
									options = new MailConversionOptions ();
									options.ConvertAsTnef = false;
									mailMessage = mapiMessage.ToMailMessage (options);
								} catch {
									continue;
								}
								try{
									// An item the server rejects is skipped without counting.
									variables.backupeWSClient.AppendMessage (parenturi, mailMessage);
								}catch{
									continue;
								}
								// Classification uses exact equality on node.ContainerClass. A
								// class such as "IPF.Contact.X" is counted as email.
								if (node.ContainerClass == "IPF.Contact") {
									variables.contactCount++;
									variables.contactperfolderCount++;
									variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
									variables.item = "Contact - " + messageInfo.Subject;
								}else if (node.ContainerClass == "IPF.Appointment") {
									variables.calendarCount++;
									variables.calendarperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Calendar - " + messageInfo.Subject;
								}
								else {
									variables.emailCount++;
									variables.emailperfolderCount++;
									variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
									variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
									variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
									variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
									variables.item = "Email - " + messageInfo.Subject;
								}

								if (variables.stopExport) {
									break;
								}
							}
						}
					}catch {
						continue;
					}
					if (node.ContainerClass == "IPF.Contact") {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Contacts Count : " + node.MSGCount.ToString ());
						Log.WriteLog ("Converted Count : " + variables.contactperfolderCount.ToString ());
						Log.WriteLog ("\n");
					} else if (node.ContainerClass == "IPF.Appointment") {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Calendar Count : " + node.MSGCount.ToString ());
						Log.WriteLog ("Converted Count : " + variables.calendarperfolderCount.ToString ());
						Log.WriteLog ("\n");
					} else {
						Log.WriteLog ("Folder : " + node.FullPath);
						Log.WriteLog ("Total Messages Count : " + node.MSGCount.ToString ());     
						Log.WriteLog ("Converted Count : " + variables.emailperfolderCount.ToString ());
						Log.WriteLog ("\n");
					}
				}
				if (childinfo.HasSubFolders) {
					getmessageso365 (childinfo.GetSubFolders (), node, exportpst, parenturi);
				}
			}
		}

		/// <summary>
		/// Uploads the selected PST folders to an IMAP server through variables.imapClient. For
		/// each node, the rootname folder is ensured and the Tag path is built below it with "/"
		/// separators. getmessagesImap then appends the messages. The whole run sits in one try: an
		/// exception whose message contains "timeout" shows a modal alert and sets stopExport, any
		/// other exception ends the run quietly, and the totals are logged in both cases.
		/// </summary>
		public static void savetoImap ()
		{
			try{
				foreach(string pstfile in variables.selectedPST)
				{
					if (variables.stopExport) {
						break;
					}
					Log.WriteLog("\n");
					Log.WriteLog("PST File : " + pstfile);
					Log.WriteLog("---------------------------------------------------------------");
					Log.WriteLog("\n");
					variables.pst = pstfile;
					variables.exportStatus = "In Progress";
					variables.emailCount = 0;

					variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
					variables.totCalendarCountlist.Insert (variables.fileCount, variables.calendarCount);
					variables.totContactCountlist.Insert (variables.fileCount, variables.contactCount);
					variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
					variables.pstfilesList.Insert (variables.fileCount, pstfile);
					variables.fileCountdisp++;
					foreach (Node node in variables.selectedFiles) {
						if (variables.stopExport) {
							variables.exportStatus = "Aborted";
							break;
						}

						// The rootname folder is checked for every node, including nodes of other
						// PSTs, and imapParent is reset to it. Every node's path therefore starts
						// from the top again.
						string folderName = variables.rootname;

						Aspose.Email.Clients.Imap.ImapFolderInfo Info = null;
						variables.imapClient.ExistFolder (folderName, out Info);
						if (Info == null) {
							variables.imapClient.CreateFolder (folderName);
							variables.imapClient.ListFolders (folderName);
							imapParent = folderName;
						} else {
							imapParent = Info.Name;
						}

						// Only nodes of this PST with messages get folders and uploads.
						if (node.PST == pstfile && node.MSGCount > 0) {
							variables.foldercount++;
							variables.folder = node.FullPath.Replace ('\\', System.IO.Path.DirectorySeparatorChar);

							Aspose.Email.Clients.Imap.ImapFolderInfo Infoother = null;
							foreach (string folder in node.Tag.Split ("\\")) {
								string folderNameother = null;
								// One pass replaces each pair of spaces with a single space. "A
								// B" becomes "A B", while three spaces become two, because Replace
								// does not rescan its own output.
								if (folder.Contains ("  ")) {
									string cleanFolder = folder.Replace ("  ", " ");
									folderNameother = imapParent+ "/"+ cleanFolder;
								} else {
									folderNameother = imapParent + "/"+ folder;
								}
								// Each segment is looked up as a full path under imapParent and
								// created when missing. imapParent then moves to it, so the final
								// value is the deepest folder.
								variables.imapClient.ExistFolder(folderNameother, out Infoother);
								if(Infoother == null)
								{
									variables.imapClient.SelectFolder(folderName);
									variables.imapClient.CreateFolder (folderNameother);
									imapParent = folderNameother;
								}
								else
								{
									imapParent = Infoother.Name;
								}
							}
							if (variables.stopExport) {
								variables.exportStatus = "Aborted";
								break;
							}

							// The source PST is opened once per node after the IMAP path is known,
							// and disposed after the upload.
							Aspose.Email.Storage.Pst.PersonalStorage pstStorage = Aspose.Email.Storage.Pst.PersonalStorage.FromFile (pstfile, false);
							getmessagesImap (pstStorage.RootFolder.GetSubFolders (), node, pstStorage, imapParent);
							pstStorage.Dispose ();
							if (variables.stopExport) {
								variables.exportStatus = "Aborted";
								break;
							}
						}
					}
					if (variables.stopExport) 
					{
						break;
					}
					variables.exportStatus = "Completed";
					variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
					variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
					variables.fileCount++;
				}
			}catch(Exception e) {
				// Only timeouts reach the user. Setting stopExport makes any later export step
				// stop.
				if(e.Message.ToLower().Contains("timeout"))
				{
					AppKit.NSAlert al = new AppKit.NSAlert ();
					al.MessageText = "Timeout";
					al.InformativeText = "Please check your internet connection.";
					al.Icon = AppKit.NSImage.ImageNamed (AppKit.NSImageName.Caution);
					al.RunModal ();
					variables.stopExport = true;
				}
			}

			Log.WriteLog("\n");
			Log.WriteLog ("Total PST Converted : " + variables.fileCount.ToString () + "/" + variables.selectedPST.Count.ToString ());
			Log.WriteLog ("Total Folders Processed : "+ variables.foldercount.ToString() +"/"+variables.selectedFiles.Count.ToString() );
			Log.WriteLog ("Destination Path : " + variables.destination);
			variables.exportStatus = "";
		}

		/// <summary>
		/// Uploads mbox files, not PSTs, to IMAP. Each selected node's FullPath is an mbox file
		/// read with MboxrdStorageReader, and its Tag, split on the platform separator, gives the
		/// IMAP folder path under variables.rootname. Messages are appended one by one, with a cap
		/// of 25 per file when productType is "1". Each file gets a display row with its path and
		/// count.
		/// </summary>
		public static void savetoImap2 ()
		{
			foreach (Node node in variables.selectedFiles) {
				if (variables.stopExport) {
					break;
				}

				Log.WriteLog ("\n");

				Log.WriteLog ("Path : " + node.FullPath);
				variables.emailCount = 0;
				variables.exportStatus = "In Progress";

				variables.emailCount = 0;
				// The current mbox path is published for display, and the per-file email count
				// starts at zero.
				variables.mboxfile = node.FullPath;
				string folderName = variables.rootname;

				Aspose.Email.Clients.Imap.ImapFolderInfo Info = null;
				variables.imapClient.ExistFolder (folderName, out Info);
				if (Info == null) {
					variables.imapClient.CreateFolder (folderName);
					variables.imapClient.ListFolders (folderName);
					imapParent = folderName;
				} else {
					imapParent = Info.Name;
				}

				Aspose.Email.Clients.Imap.ImapFolderInfo Infoother = null;
				// Folder paths are built as in savetoImap, with double spaces collapsed once and
				// "/" as the separator.
				foreach (string folder in node.Tag.Split (System.IO.Path.DirectorySeparatorChar)) {
					string folderNameother = null;
					if (folder.Contains ("  ")) {
						string cleanFolder = folder.Replace ("  ", " ");
						folderNameother = imapParent+"/"+cleanFolder;
					} else {
						folderNameother = imapParent + "/" +folder;
					}
					variables.imapClient.ExistFolder(folderNameother, out Infoother);
					if(Infoother == null)
					{
						variables.imapClient.SelectFolder(folderName);
						variables.imapClient.CreateFolder (folderNameother);
						imapParent = folderNameother;
					}else
					{
						imapParent = Infoother.Name;
					}
				}

				if (variables.stopExport) {
					break;
				}

				Aspose.Email.MailMessage mailMessage = null;
				variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				variables.totExportedCountlist.Insert (variables.fileCount, 0);
				variables.pstfilesList.Insert (variables.fileCount, node.FullPath);
				// The denominator in the final log line comes from totItenCountlist at this index,
				// which is set to 0 here.
				variables.totItenCountlist.Insert (variables.fileCount, 0);
				variables.fileCountdisp++;

				Aspose.Email.Storage.Mbox.MboxrdStorageReader storage = new MboxrdStorageReader (new System.IO.FileStream (node.FullPath, System.IO.FileMode.Open, System.IO.FileAccess.Read), false);
				if (variables.stopExport) {
					break;
				}

				// The first message is read before the loop. If that read throws, the file is
				// disposed and skipped with no messages counted.
				try {
					mailMessage = storage.ReadNextMessage ();
					mailMessage.BodyEncoding = UTF8Encoding.UTF8;
				} catch {
					storage.Dispose ();
					continue;
				}

				// The loop runs until ReadNextMessage returns null. At the end of the file, the
				// BodyEncoding assignment after the read throws, the catch continues, and the
				// while condition then sees null and ends the loop.
				while (mailMessage != null) 
				{
					if (variables.stopExport || (variables.productType == "1" && variables.emailCount >= 25)) {
						break;
					}
					// Only successful appends are counted. A failed append reads the next message
					// and continues without updating the display lists.
					try {
						variables.imapClient.AppendMessage (imapParent, mailMessage);
						variables.emailCount++;
					}catch{
						mailMessage = storage.ReadNextMessage();
						if (mailMessage != null)
							mailMessage.BodyEncoding = UTF8Encoding.UTF8;
						continue;
					}
					if (variables.stopExport) {
						break;
					}
					// Bodies are decoded as UTF-8 for every message read.
					try {
						mailMessage = storage.ReadNextMessage ();
						mailMessage.BodyEncoding = UTF8Encoding.UTF8;
					} catch {
						continue;
					}
					variables.totExportedCountlist.Insert (variables.fileCount, variables.emailCount);
					variables.exportStatlist.Insert (variables.fileCount, variables.exportStatus);
				}
				storage.Dispose ();

				if (variables.stopExport)
				{
					break;
				}
				variables.exportStatus = "Completed";
				variables.totExportedCountlist.Insert(variables.fileCount,variables.emailCount);
				variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

				// Logs the converted count against totItenCountlist for this file before fileCount
				// moves on to the next file.
				Log.WriteLog ("Total Messages Converted : " + variables.emailCount.ToString()+"/"+ variables.totItenCountlist [variables.fileCount].ToString());

				variables.fileCount++;

				if (variables.stopExport) {
					break;
				}
			}
			variables.exportStatus = "";
			Log.WriteLog ("\n");
			Log.WriteLog ("Destination Path : Check your " + variables.exportType+ " account");
		}

		/// <summary>
		/// Stamps a fixed red text at half opacity on every page of the PDF at strFile. It writes a
		/// copy to "&lt;name&gt;1.pdf" and then swaps that copy into the original name, using the
		/// same temporary-name scheme as the PDF export.
		/// </summary>
		public static void WaterMarkPdf(string strFile)
		{
			// The temporary name drops the last four characters and adds "1.pdf", so "a.pdf" is
			// rewritten through "a1.pdf".
			String dest = strFile.Remove(strFile.Length - 4);
			dest += "1.pdf";
			//Initialize PDF writer
			PdfWriter writer = new PdfWriter(dest);
			//Initialize PDF document
			PdfDocument pdf = new PdfDocument(new PdfReader(strFile), writer);

			PdfCanvas canvas = new PdfCanvas(pdf.GetFirstPage().NewContentStreamBefore(), new PdfResources(), pdf);
			PdfFont f = PdfFontFactory.CreateFont(FontProgramFactory.CreateFont("Helvetica"));
			int n = pdf.GetNumberOfPages();
			for (int i = 1; i <= n; i++)
			{
				// The text is drawn over each page's existing content. It is centred at the fixed
				// point (297, 450) whatever the page size, in 35-point Helvetica.
				PdfCanvas over = new PdfCanvas(pdf.GetPage(i));
				over.SetFillColor(ColorConstants.RED);
				iText.Layout.Element.Paragraph p = new iText.Layout.Element.Paragraph("BelvoTo Demo Version")
					.SetFont(f)
					.SetFontSize(35);
				// The graphics state is saved before the 50% fill opacity is set and restored
				// afterwards, so the opacity does not carry over to later content on the page.
				over.SaveState();
				PdfExtGState gs1 = new PdfExtGState();
				gs1.SetFillOpacity(0.5f);
				over.SetExtGState(gs1);

				new iText.Layout.Canvas(over, pdf, pdf.GetDefaultPageSize()).ShowTextAligned (p, 297, 450, 1, TextAlignment.CENTER, VerticalAlignment.TOP, 0);
				over.RestoreState();
			}
			// The document is closed before the file swap, so the temporary file is complete when
			// it is moved over the original.
			pdf.Close();
			File.Delete(strFile);
			File.Move(dest, strFile);
			File.Delete(dest);
		}

		/// <summary>
		/// Builds one CSV row for the folder file written by getmessages. Each field is quoted and
		/// followed by a comma, in the order of that file's header. A field that throws, for
		/// example a null sender, becomes an empty quoted field, so the columns stay aligned.
		/// Attachments are also saved into strFolderPath as a side effect.
		/// </summary>
		public static string GetCSVStringFromEmail(Aspose.Email.Mapi.MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string strFolderPath)
		{
			string messageString = string.Empty;
			try
			{
				char quote = '"';
				char separator = ',';
				try
				{
					// The delivery time is written with DateTime.ToString(), so its layout follows
					// the current culture.
					System.DateTime receivedDate = mapiMessageObj.DeliveryTime;
					messageString += quote.ToString() + receivedDate.ToString() + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				try
				{
					messageString += quote.ToString() + mapiMessageObj.Subject + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				try
				{
					// Quotes are removed from the body so that it cannot end the quoted field
					// early, and the body is cut to 32500 characters. For example, a
					// 40000-character body keeps its first 32500.
					string bodyString = mapiMessageObj.Body;
					bodyString = bodyString.Replace("\"", "");
					if (bodyString.Length > 32500) {
						bodyString = bodyString.Remove(32500, bodyString.Length - 32500);
					}
					messageString += quote.ToString() + bodyString + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				try
				{
					// The sender, To and CC fields have quotes removed and commas turned into
					// semicolons. A list like "a, b" becomes "a; b" and stays in one column.
					string senderString = mapiMessageObj.SenderEmailAddress;
					senderString = senderString.Replace("\"", "");
					senderString = senderString.Replace(",", ";");
					messageString += quote.ToString() + senderString + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				try
				{
					string toString = mapiMessageObj.DisplayTo;
					toString = toString.Replace("\"", "");
					toString = toString.Replace(",", ";");
					messageString += quote.ToString() + toString + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				try
				{
					string ccString = mapiMessageObj.DisplayCc;
					ccString = ccString.Replace("\"", "");
					ccString = ccString.Replace(",", ";");
					messageString += quote.ToString() + ccString + quote.ToString() + separator.ToString();
				}
				catch
				{
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}
				// Attachment names are joined as "a; b; " in the same LongFileName, DisplayName,
				// FileName order used elsewhere. Each named attachment is saved under a cleaned
				// name, and save errors are ignored.
				string attachments = string.Empty;
				try {
					foreach (Aspose.Email.Mapi.MapiAttachment attach in mapiMessageObj.Attachments) {
						string displayname = string.Empty;
						if (attach.LongFileName != null) {
							displayname = attach.LongFileName;
						} else if (attach.DisplayName != null) {
							displayname = attach.DisplayName;
						} else if (attach.FileName != null) {
							displayname = attach.FileName;
						}
						if (displayname.Length > 0) {
							attachments += displayname;
							attachments += "; ";
							displayname.Trim ();
							displayname = displayname.Replace (':', '_');
							displayname = displayname.Replace ('*', '_');
							displayname = displayname.Replace ('?', '_');
							displayname = displayname.Replace ('>', '_');
							displayname = displayname.Replace ('<', '_');
							displayname = displayname.Replace ('|', '_');
							displayname = displayname.Replace ('"', '_');
							displayname = displayname.Replace ('\\', '_');
							displayname = displayname.Replace ('/', '_');
							displayname = displayname.Replace ('\t', '_');
							displayname = displayname.Replace ('\n', '_');
							try {
								string filepath = strFolderPath+ "/" + displayname;
								attach.Save (filepath);
							} catch (Exception) {
							}
						}
					}
					messageString += quote.ToString() + attachments + quote.ToString() + separator.ToString();
				} catch (Exception) {
					messageString += quote.ToString() + quote.ToString() + separator.ToString();
				}

				// The attachments-path column is added only when at least one attachment had a
				// name. Rows without attachments therefore end after the attachments column.
				try {
					if (attachments.Length > 0) {
						messageString += quote.ToString () + strFolderPath + quote.ToString () + separator.ToString ();
						return messageString;
					}else {
						return messageString;                        
					}
				} catch (Exception) {
					return messageString;
				}
			}
			catch (Exception)
			{
				return messageString;
			}
		}

		/// <summary>
		/// Builds the full path of one exported message file: folder_name, a separator, a name
		/// chosen by get_email_file_name, then "[message_num]" and variables.ext. The "[n]" suffix
		/// keeps files distinct even when the name part repeats or is empty.
		/// </summary>
		public static string get_email_file_path_using_message (Aspose.Email.Mapi.MapiMessage msg, int message_num, string folder_name)
		{
			char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
			// For example, message_num 3 with ext ".eml" gives "[3].eml", which is seven
			// characters long.
			string file_ext = "[" + message_num.ToString() + "]" + variables.ext;
			string msg_from = "";
			string msg_subject = "";
			// A null sender or subject is replaced with an empty string, so the name builder never
			// receives null.
			if (msg.SenderSmtpAddress != null) {
				msg_from = msg.SenderSmtpAddress;
			}
			if (msg.Subject != null) {
				msg_subject = msg.Subject;
			}

			string name;
			DateTime msg_date = msg.DeliveryTime;
			int folder_name_len = folder_name.Length;
			// pad_len counts the suffix plus one separator, for example 8 for "[3].eml". The name
			// builder uses it to keep the full path within its length budget.
			int pad_len = file_ext.Length + 1;
			name = get_email_file_name (msg_from, msg_subject, msg_date, folder_name_len, pad_len, message_num);
			// Invalid file-name characters are replaced only in the name part. folder_name is used
			// as given.
			foreach (Char invalidFileNameChar in invalidChars)
			{
				name = name.Replace(invalidFileNameChar.ToString(), "_");
			}
			return (folder_name + System.IO.Path.DirectorySeparatorChar + name + file_ext);
		}

		/// <summary>
		/// Returns the message name part according to variables.nameType, shortening only the
		/// subject when the full path would exceed 259 characters. excess is the number of
		/// characters over that budget, and the subject keeps subject_length - excess characters,
		/// or none if excess is larger. Types 5 and 6 ignore excess, and type 9 or any unknown type
		/// returns an empty name.
		/// </summary>
		public static string get_email_file_name (string msg_from, string msg_subject, System.DateTime msg_date, int folder_name_len, int pad_len, int count)
		{
			string email_name = "";
			int subject_length = msg_subject.Length;
			// date_length is the length of a "dd-MM-yyyy" or "yyyy-MM-dd" string and is added to
			// the budget for the layouts that include a date.
			int date_length = 10;
			int path_max_length = 259;
			//subject day
			if (variables.nameType == 0) {
				// Subject then date. For example, folder length 200, pad_len 8 and a 60-character
				// subject give excess 200 + 8 + 60 - 259 = 9, so the subject keeps its first 51
				// characters. The date itself is not included in the budget.
				int excess = folder_name_len + pad_len + subject_length - path_max_length;
				string date_str = msg_date.ToString ("dd-MM-yyyy");
				if (excess <= 0) {
					email_name = msg_subject + "-" + date_str;
				} else {
					email_name = msg_subject.Substring (0, Math.Max (0, subject_length - excess)) + "-" + date_str;
				}
			//sender subject day
			} else if (variables.nameType == 1) {
				// Sender, subject and date. The sender's length is not part of the budget here, so
				// a long sender can still push the path past 259.
				int excess = folder_name_len + pad_len + subject_length + date_length + 1 - path_max_length;
				string date_str = msg_date.ToString ("yyyy-MM-dd");
				if (excess <= 0) {
					email_name = msg_from + "-" + msg_subject + "-" + date_str;
				} else {
					email_name = msg_from + "-" + msg_subject.Substring (0, Math.Max (0, subject_length - excess)) + "-" + date_str;
				}
			//sender subject day
			} else if (variables.nameType == 2) {
				// Sender, subject and date. The budget counts the sender, subject, date and the
				// two '-' joiners.
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2- path_max_length;
				string date_str = msg_date.ToString ("dd-MM-yyyy");
				if (excess <= 0) {
					email_name = msg_from + "-"  + msg_subject+ "-" + date_str;
				} else {
					email_name = msg_from + "-"  + msg_subject.Substring (0, Math.Max (0, subject_length - excess)) + "-" + date_str;
				}
			//day sender subject
			} else if (variables.nameType == 3) {
				// Date, sender and subject, with the same budget as type 2.
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				string date_str = msg_date.ToString ("dd-MM-yyyy");
				if (excess <= 0) {
					email_name = date_str + "-" + msg_from + "-" + msg_subject;
				} else {
					email_name = date_str + "-" + msg_from + "-"+ msg_subject.Substring (0, Math.Max (0, subject_length - excess));
				}
			//date and time sender subject
			}else if (variables.nameType == 4) {
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				// The "hh" in this format is a 12-hour clock, and the format includes ':'
				// characters. Those are replaced afterwards only on platforms whose invalid
				// file-name list contains ':'.
				string date_str = msg_date.ToString ("yyyy-MM-dd hh:mm:ss");
				if (excess <= 0) {
					email_name = date_str + "-" + msg_from + "-" + msg_subject;
				} else {
					email_name = date_str + "-" + msg_from + "-"+ msg_subject.Substring (0, Math.Max (0, subject_length - excess));
				}
			// day
			}else if (variables.nameType == 5) {
				// Date and time only. excess is calculated but both branches produce the same
				// name, so no shortening happens.
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				string date_str = msg_date.ToString ("yyyy-MM-dd-hhmm");
				if (excess <= 0) {
					email_name = date_str;
				} else {
					email_name = date_str;
				}
			//sender day
			}else if (variables.nameType == 6) {
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				string date_str = msg_date.ToString ("yyyy-MM-dd-hhmm");
				if (excess <= 0) {
					email_name = msg_from + "-" + date_str;
				} else {
					email_name = msg_from + "-" + date_str;
				}
			// month
			}else if (variables.nameType == 7) {
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				// Date first, then subject, then sender. Only the subject is shortened when over
				// budget.
				string date_str = msg_date.ToString ("MM-dd-yyyy");
				if (excess <= 0) {
					email_name = date_str + "-" + msg_subject + "-" + msg_from;
				} else {
					email_name = date_str + "-" + msg_subject.Substring (0, Math.Max (0, subject_length - excess)) + "-" + msg_from;
				}
			// day sender subject
			}else if (variables.nameType == 8) {
				int excess = folder_name_len + pad_len + msg_from.Length + subject_length + date_length + 2 - path_max_length;
				string date_str = msg_date.ToString ("yyyy-MM-dd");
				if (excess <= 0) {
					email_name = date_str + "-" + msg_from + "-" + msg_subject;
				} else {
					email_name = date_str + "-" + msg_from + "-" + msg_subject.Substring (0, Math.Max (0, subject_length - excess));
				}
			}else if (variables.nameType == 9) {
				email_name = "";
			}

			return email_name;
		}
	}
}
