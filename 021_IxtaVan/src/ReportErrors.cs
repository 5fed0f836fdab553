/*
 * Routes installer diagnostics into a timestamped log file and, for errors and warnings, into
 * message boxes. The ReportErrors constructor reads the shared state table, creates a per-product
 * folder under the common program files directory, writes that folder back into the state and
 * opens an auto-flushing writer. AddTraceErr must then be called to register a MyListener on
 * Trace; after that, each Trace.WriteLine reaches the file, and lines prefixed "mingui:" also go
 * to the minimal GUI. SetupMsiLogging points Windows Installer logging at its own file once per
 * process.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Security.Principal;
using System.Reflection.Emit;
using WW.MSI;
namespace IxtaVan
{
    public class MyListener : TraceListener
    {
        StreamWriter elog;
        DelegateMinGuiText minguidel;
        public MyListener(StreamWriter _elog)
        {
            this.elog = _elog;
        }

        public MyListener(StreamWriter _elog, DelegateMinGuiText del)
        {
            this.elog = _elog;
            this.minguidel = del;
        }

        /// <summary>
        /// A line starting with "mingui:" in any letter case loses those seven characters and the
        /// rest is forwarded, so "MinGui:Copying files" passes "Copying files". The whole line,
        /// prefix included, is still logged. The callback runs outside the try, so its exceptions
        /// reach the caller of Trace.WriteLine.
        /// </summary>
        public override void WriteLine(string s)
        {
            if (minguidel != null && s.ToLower().StartsWith("mingui:"))
            {
                minguidel(s.Remove(0, 7));
            }
            // Writing after the writer is closed raises ObjectDisposedException, which is
            // swallowed so tracing during or after Dispose doesn't throw.
            try
            {
                // "hh" is a 12-hour clock with no AM/PM marker, so 1 AM and 1 PM both show as 01.
                if (elog != null)
                    elog.WriteLine(System.DateTime.Now.ToString("hh:mm:ss") + " " + s);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public override void Write(string s)
        {
            this.WriteLine(s);
        }
    }
    [Serializable()]
    public class ReportErrors : IDisposable
    {
        private bool SilentInstall;
        public static string InstallInfoDir = @"ArchestrA\Install";
        private StreamWriter errlog;
        private Hashtable m_StateValues;
        /// <summary>
        /// Shared by all instances and set only after EnableLog returns, so a call that throws
        /// leaves it false and the next call tries again.
        /// </summary>
        private static bool AlreadyLogging = false;
        private LocalizedStrings lss;
        DelegateMinGuiText delmin;



        [System.Security.SecuritySafeCritical]
        public static void SetupMsiLogging(string DirPath)
        {
            // The MSI logging is only setup once (it is shared by all Installers).
            if (AlreadyLogging)
            {
                return;
            }

            StringBuilder msilogpath = new StringBuilder();
            string filename = "MSI" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".log";
            string path = Path.Combine(DirPath, filename);
            msilogpath.Append(path);

            InstallLogMode installLogMode = (InstallLogMode)8191;

            Installer.EnableLog(installLogMode, msilogpath.ToString(), (InstallLogAttributes)1);
            Trace.WriteLine("Logging path is " + msilogpath.ToString(), TraceEventType.Information.ToString());
            AlreadyLogging = true;
        }

        [System.Security.SecuritySafeCritical]
        public ReportErrors(Hashtable aState)
        {
            m_StateValues = aState;
            lss = m_StateValues[StateConstants.LOCALIZECLASS] as LocalizedStrings;
            // Unboxes the entry directly, so the SILENTINSTALL entry must be present as a bool;
            // Helper.SilentRunning, by contrast, treats a missing entry as false.
            SilentInstall = (bool)aState[StateConstants.SILENTINSTALL];
            string ILOGLOCATION = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);

            string fileManagerLocation = System.IO.Path.Combine(ILOGLOCATION, InstallInfoDir);
            Directory.CreateDirectory(fileManagerLocation);
            string genericiLogLocation = System.IO.Path.Combine(fileManagerLocation,
                (string)aState[StateConstants.MAINPRODUCTGUID]);
            Directory.CreateDirectory(genericiLogLocation);

            // Modifies the caller's table, so later readers find the log folder under
            // INSTALLINFODIR.
            aState[StateConstants.INSTALLINFODIR] = genericiLogLocation;

            string s = "ILog" + System.DateTime.Now.ToString("yyyyMMddhhmmss") + ".log";
            string Logfilename = Path.Combine(genericiLogLocation, s);
            errlog = new StreamWriter(Logfilename);
            errlog.AutoFlush = true;
            Trace.UseGlobalLock = true;
        }

        public void AddTraceErr(MinGuiForm mingui)
        {
            if (mingui != null)
            {
                delmin = new DelegateMinGuiText(mingui.WriteMinGuiText);
                Trace.Listeners.Add(new MyListener(errlog, delmin));
            }
            else
                Trace.Listeners.Add(new MyListener(errlog));

            // The per-line stamp holds only the time, so the date is written once as the first
            // line through the new listener.
            Trace.WriteLine(DateTime.Now.ToLongDateString());
        }
        public string ReportAnWarning(string txt)
        {
            Trace.WriteLine(txt, TraceEventType.Warning.ToString());
            if (!SilentInstall)
            {
                MessageBox.Show(txt, lss.LocalizedFormTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return txt;
        }
        public string ReportAnError(string txt)
        {
            Trace.WriteLine(txt, TraceEventType.Error.ToString());
            if (!SilentInstall)
            {
                MessageBox.Show(txt, lss.LocalizedFormTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return txt;
        }

        [System.Security.SecuritySafeCritical]
        public void ReportWin32Error(int errnum)
        {
            Win32Exception w = new Win32Exception(errnum);
            string txt = w.Message + " (" + errnum.ToString() + ")";
            this.ReportAnError(txt);
        }

        /// <summary>
        /// Trace.Close closes every listener in Trace.Listeners, not only those added here. Any
        /// MyListener still attached after errlog closes drops its writes through the
        /// ObjectDisposedException catch.
        /// </summary>
        public void Dispose()
        {
            Trace.Close();
            errlog.Close();
            errlog.Dispose();
        }
    }
}
