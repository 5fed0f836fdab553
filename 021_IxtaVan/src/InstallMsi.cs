using System;
using System.Security.Principal;
using WW.MSI;
using System.Diagnostics;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Text;
using System.Security;
using System.Security.Permissions;
namespace IxtaVan
{
	/// <summary>
	/// Runs one Windows Installer package or change while routing installer messages to a progress
	/// callback, trace output and, unless running silently, message boxes and the files-in-use
	/// dialog.
	/// </summary>
	public class InstallMsi
	{
        [System.Security.SecuritySafeCritical]
		public InstallMsi(System.Collections.Hashtable _state)
		{
			props = _state;
			lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
			SilentInstall = Helper.SilentRunning(props);
		}
        private IntPtr ParentWindowHandle = IntPtr.Zero;

        /// <summary>
        /// This constructor is the one that prepares a package install: it reads the silent flag
        /// from the state table and creates the record handler delegate that Run registers.
        /// </summary>
        [System.Security.SecuritySafeCritical]
		public InstallMsi(string _pathtomsi, string _msicommandline, System.Collections.Hashtable _props,
            IntPtr _windowhandle)
		{
			PathToMsiFile = _pathtomsi;
			MsiCommandLine = _msicommandline;
			props = _props;
			lss = props[StateConstants.LOCALIZECLASS] as LocalizedStrings;
			SilentInstall = Helper.SilentRunning(props);
			RecordDelegate = new WW.MSI.Installer.UIHandlerDelegateRecord(UIHandlerRecord);
			ParentWindowHandle = _windowhandle;
		}
		private Hashtable props;
		private string PathToMsiFile;
		private string MsiCommandLine;
		private double maxticks;
		private double currentticks;
		private bool GotProgressReset;
		private bool SilentInstall;
		private LocalizedStrings lss;
		private WW.MSI.Installer.UIHandlerDelegateRecord RecordDelegate;

        // Delegate to handle displaying status
        private SendProgress LocalSendProgress;
		public delegate void SendProgress(double max, double current, string msg);

        [System.Security.SecuritySafeCritical]
		public uint DoChange(SendProgress CallBack, MsiChange mc)
		{
			// The callback is stored in a field because UIHandlerRecord reports progress through
			// it while the installer runs.
			LocalSendProgress = new SendProgress(CallBack.Invoke);
			System.Int32 messagefilter = -1;
			// A new delegate is created for each change, and KeepAlive below keeps it from being
			// collected while native code still holds it during mc.DoChange.
			WW.MSI.Installer.UIHandlerDelegateRecord recordDelegate = new WW.MSI.Installer.UIHandlerDelegateRecord(UIHandlerRecord);

			// A filter of -1 sets every bit, so every message type reaches UIHandlerRecord.
			WW.MSI.Installer.SetExternalUIRecord(recordDelegate, messagefilter,IntPtr.Zero,IntPtr.Zero);

			System.IntPtr hwnd = System.IntPtr.Zero;
			// The internal UI level is set before the change starts, so it applies to that run.
			WW.MSI.Installer.SetInternalUI(258, hwnd);
			int result = mc.DoChange();
			// Without this call the delegate could be collected in the middle of the change, and
			// the installer would then call into freed memory.
			System.GC.KeepAlive(recordDelegate);
			return (uint) result;
		}

        [System.Security.SecuritySafeCritical]
		public uint Run(SendProgress CallBack)
		{

			System.Int32 messagefilter = -1;
			// Delegate to handle displaying status
			LocalSendProgress = new SendProgress(CallBack.Invoke);

			// RecordDelegate is created in the second constructor, so Run needs that constructor
			// to have been used; after the first constructor it is still null.
			WW.MSI.Installer.SetExternalUIRecord(RecordDelegate, messagefilter,IntPtr.Zero,IntPtr.Zero);
			System.IntPtr hwnd = System.IntPtr.Zero;
			WW.MSI.Installer.SetInternalUI(258, hwnd);

			WW.MSI.Package msi = new WW.MSI.Package(PathToMsiFile);

			// The return value is the installer's result code, passed back to the caller
			// unchanged.
			uint result = msi.Install(MsiCommandLine);

			//// MSDN KeepAlive documentation : insures that callbacks remain available for duration of install
			System.GC.KeepAlive(LocalSendProgress);
			System.GC.KeepAlive(RecordDelegate);
			return result;
		}

        // The problem here is showing the Dialog. If we don't show it in the context of whoever started the install,
        // then MSI will just barf on a GP fault.
        [System.Security.SecuritySafeCritical]
		private DialogResult ShowFilesInUse(List<string> filetxt)
		{
			// The dialog runs modally on the calling thread and is disposed once the user answers.
			using (FilesInUse fiu = new FilesInUse(filetxt, props))
			{
				DialogResult result = fiu.ShowDialog();
				return result;
			}
		}

		// This delegate is used to handle messages from Windows Installer
        [System.Security.SecurityCritical]
		private int UIHandlerRecord (System.IntPtr context, System.UInt32 messageType, System.IntPtr hRecord)
		{

			// The top byte of messageType holds the message type and the low three bytes hold the
			// message box style flags.
			WW.MSI.InstallMessage message = (WW.MSI.InstallMessage) (0xFF000000 &
				messageType);

			// Default return value is IDOK to continue the install
			int returnValue = WW.MSI.ConstantsCore.IDOK;

			// The two least significant bytes of messageType contain the MessageBox style.

			System.UInt32 uiFlags = 0x00FFFFFF & messageType;

			// Handle to the record that contains the message data.
			WW.MSI.Record record = null;

			// After retrieving the message text from the record, store it in
			// the strMessage variable.
			string strMessage = null;

			// A message without a record is still answered, with IDOK.
			if (hRecord != IntPtr.Zero)
			{
				// If the record is not empty, load it into a WW.MSI.Record object.
				using (record = new WW.MSI.Record(hRecord))
				{
					switch (message)
					{
						case WW.MSI.InstallMessage.INSTALLMESSAGE_ACTIONDATA:
							// Just send out the display message, format it first of course
							returnValue = WW.MSI.ConstantsCore.IDOK;
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								// A value of -1 for max and current marks a text-only update,
								// leaving the progress position unchanged.
								LocalSendProgress(-1, -1, strMessage);
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_ACTIONSTART:
							returnValue = WW.MSI.ConstantsCore.IDOK;
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_PROGRESS:

							returnValue = WW.MSI.ConstantsCore.IDOK;
							if (record != null)
							{

								int messageSubType = record.GetInteger(1);
								int field2 = record.GetInteger(2);
								int field3 = record.GetInteger(3);
								int field4 = record.GetInteger(4);

								switch (messageSubType)
								{
									case 0:
										// Sets maxium progress bar value
										// Field2 maxium position ticks, field3 direction milliseconds/tick
										// field4 progress bar behavior ( 0 for forward, non zero for backward )
										strMessage = "Reset progress - ticks = " + field2.ToString() + " Field3 = " +
                                            field3.ToString() + " Field4=" + field4.ToString();
										// A reset starts a new range: for example, field2 = 5000
										// gives a bar from 0 to 5000 ticks.
										maxticks = field2;
										currentticks = 0;
										// We should only update the progress bar if we've seen a Reset progress  message earlier
										GotProgressReset = (field4 == 0 ? true : false);
										break;
									case 1:
										// Field2 is ProgressTicksPerActionData
										// Field3 is CollectOnl always for now
										// field4 progress bar behavior ( 0 for forward, non zero for backward )
										// Field2 number of ticks for each Actiondata message
										// field3, non zero value means real work to follow
										if (GotProgressReset)
										{
											// Update progress bar with what we got earlier
											// Field3 says to do it
											if (field3 != 0)
											{
												// Each ActionData step adds field2 ticks, but only
												// when field3 is not 0.
												currentticks += field2;
												LocalSendProgress(maxticks, currentticks, null);
											}
											strMessage = "Progress Ticks per ActionData = " + field2.ToString();
											Trace.WriteLine(strMessage, TraceEventType.Information.ToString());
										}
										break;
									case 2:
										// We ignore stuff if we haven't seen a reset progress first
										if (GotProgressReset)
										{
											// Move progress forward, field2 contains #ticks to move
											strMessage = "Progress has moved " + field2.ToString() + " ticks and is now "
																	+ currentticks.ToString() + " out of " +
																	maxticks.ToString();
											// The trace text above is built before the increment,
											// so it shows the position before this step.
											currentticks += field2;
											// update progress bar
											LocalSendProgress(maxticks, currentticks, null);
										}
										break;
									case 3:
										// Add field2 to end of progress bar, used nested installs, embedded UI
										if (GotProgressReset)
										{
											strMessage = "Add " + field2.ToString() + " ticks to total progress";
											// This makes the total bigger without moving the
											// position, so the bar falls back in proportion: 1000
											// of 5000 becomes 1000 of 6000 after 1000 ticks are
											// added.
											maxticks += field2;
											Trace.WriteLine(strMessage, TraceEventType.Information.ToString());
										}
										break;
									default:
										break;

								}
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_COMMONDATA:

							// Used for user interface language and UI initialization data
							// Used when UI initialized and when language is sent as well
							// Field1 = oem : 0 means language, 1 = Caption data for user, 2 = if user pressed cancel button
							// non zero means user pressed cancel. This is for embedded UI

							if (record != null)
							{
								int type = 0;
								type = record.GetInteger(1);
								if (type == 0)
								{
									// This record has the localized language id and codepage in the 2nd and 3rd
									// fields
									Trace.WriteLine("Langid=" + record.GetInteger(2) + " Codepage=" +
                                        record.GetInteger(3), TraceEventType.Information.ToString());
								}
								if (type == 1)
								{
									Trace.WriteLine("Caption=" + record.GetString(2), TraceEventType.Information.ToString());
								}
								if (type == 2)
								{
									Trace.WriteLine("Cancel Show = " + record.GetInteger(2), TraceEventType.Information.ToString());
								}
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_ERROR:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage + " uiFlags = " + uiFlags.ToString(),
									TraceEventType.Warning.ToString());
								// Interactive errors go to a message box using the installer's own
								// button flags, and the button the user clicks is returned; silent
								// installs abort instead.
								if (!SilentInstall)
								{
									// 0x30 is MB_ICONEXCLAMATION
									returnValue = WindowFunctions.MessageBox(ParentWindowHandle, strMessage,
										lss.GetLocalizedTextFor("TextError"), uiFlags | 0x30u);
								}
								else
								{
									// In silent mode there is no one to answer, so the error ends
									// the install.
									returnValue = (int) WW.MSI.ConstantsCore.IDABORT;
								}
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_INSTALLSTART:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine("InstallStart " + strMessage, TraceEventType.Information.ToString());
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_INSTALLEND:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine("InstallEnd " + strMessage, TraceEventType.Information.ToString());
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_FATALEXIT:

							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage, TraceEventType.Error.ToString());

							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_FILESINUSE:
							returnValue = (int) WW.MSI.ConstantsCore.IDOK;
							if (record != null)
							{
								// returnValue is set to IDOK first, so it stays IDOK unless the
								// user picks Retry, Ignore or Cancel in the dialog.
								this.InstallMsgFileInUse(ref returnValue, record, ref strMessage);
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_RMFILESINUSE:

							if (record != null)
							{
								strMessage = record.FormatRecord(record);
							}
							Trace.WriteLine("RMFilesInUse " + strMessage, TraceEventType.Information.ToString());
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_INFO:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);

							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_OUTOFDISKSPACE:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage, TraceEventType.Error.ToString());
								if (!SilentInstall)
								{
									// ServiceNotification shows the box even when no parent window
									// is available.
									MessageBox.Show(strMessage, lss.GetLocalizedTextFor("TextError"),
										MessageBoxButtons.OK,
										MessageBoxIcon.Hand,
										MessageBoxDefaultButton.Button1,
										MessageBoxOptions.ServiceNotification);
								}
								// The install is aborted on low disk space whether or not the
								// message was shown.
								returnValue = (int) WW.MSI.ConstantsCore.IDABORT;
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_RESOLVESOURCE:
							if (record != null)
							{
								// Normal messages to log file
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage, TraceEventType.Information.ToString());
								// Zero is returned here in place of IDOK.
								returnValue = 0;
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_SHOWDIALOG:
							if (record != null)
							{
								// Normal messages to log file
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage, TraceEventType.Information.ToString());
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_TERMINATE:
							if (record != null)
							{
								// Normal messages to log file
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage, TraceEventType.Error.ToString());
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_USER:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								LocalSendProgress(-1, -1, strMessage);

							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_WARNING:
							if (record != null)
							{
								strMessage = record.FormatRecord(record);
								Trace.WriteLine(strMessage);
								LocalSendProgress(-1, -1, strMessage);
							}
							break;
						case WW.MSI.InstallMessage.INSTALLMESSAGE_INITIALIZE:
							break;
						default:
							Trace.WriteLine("Unknown message " + message.ToString(), TraceEventType.Warning.ToString());
							break;

					}
				}
			}
			return returnValue;

		}

        /// <summary>
        /// Builds the list of locked files from the record and asks the user how to proceed; in
        /// silent mode it only writes the list to the trace.
        /// </summary>
        [System.Security.SecuritySafeCritical]
		private void InstallMsgFileInUse(ref int result, WW.MSI.Record rec, ref string msg)
		{
			// This event happens when someone is holding a file in use that needs replacing during the
			// install
			msg = rec.FormatRecord(rec);
			Trace.WriteLine("FilesInUse " + msg, TraceEventType.Information.ToString());

			List<string> inusetext = new List<string>();
			// Each entry in the record takes 2 fields
			int numfiles = rec.FieldCount / 2;
			int i = 1;
			// Used for a count of the entries we place in the event list
			int entries = 0;

			// Field 0, if present, is the heading text, followed by a blank spacer line.
			if (rec.DataSize(0) > 0)
			{
				// Clean up before starting, sometimes get an null first entry
				inusetext.Add(rec.GetString(0));
				inusetext.Add(" ");
			}
			while (numfiles > 0)
			{
				StringBuilder strbuilder = new StringBuilder();
				// The fields contain the filename that's in use followed by the application it resides in
				int size1 = 0;
				int size2 = 0;
				size1 = rec.DataSize(i);
				size2 = rec.DataSize(i + 1);
				strbuilder.Append("Rec " + i.ToString() + " Size 1=" + size1.ToString());
				strbuilder.Append(" Size 2=" + size2.ToString());
				Trace.WriteLine(strbuilder.ToString(), TraceEventType.Information.ToString());
				// A pair whose file field is empty is skipped and is not counted.
				if (size1 > 0)
				{
					string s1 = rec.GetString(i);
					string s2 = rec.GetString(i + 1);
					string eventmsg = s1 + " in use by application " + s2;
					Trace.WriteLine(eventmsg, TraceEventType.Information.ToString());
					inusetext.Add(eventmsg);
					entries++;
				}
				numfiles--;
				i += 2;
			}
			// If every pair was empty, no dialog is shown and result keeps the value the caller
			// set.
			if (entries > 0)
			{
				if (!SilentInstall)
				{
					DialogResult DiagResult = ShowFilesInUse(inusetext);

					// Any other dialog result leaves result unchanged.
					if (DiagResult == DialogResult.Retry)
					{
						result = (int) WW.MSI.ConstantsCore.IDRETRY;
					}
					else if (DiagResult == DialogResult.Ignore)
					{
						result = (int) WW.MSI.ConstantsCore.IDIGNORE;
					}
					else if (DiagResult == DialogResult.Cancel)
					{
						result = (int) WW.MSI.ConstantsCore.IDCANCEL;
					}
					Trace.WriteLine("FilesInUse returned " + DiagResult.ToString(), TraceEventType.Information.ToString());

				}
				else
				{
					Trace.WriteLine("FilesInUse " + string.Join(" ", inusetext.ToArray()), TraceEventType.Information.ToString());
				}
			}

		}
	}
}
