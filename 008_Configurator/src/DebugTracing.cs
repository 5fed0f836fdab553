/*
 * Sends System.Diagnostics.Trace output to a new log file under the user's local application data,
 * in Galleto\ConfigLogs, creating folders as needed. AutoFlush writes each trace line at once, and
 * the global lock serializes listener access. Dispose closes the writer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;

namespace Configurator
{ 
    public class DebugTracing : IDisposable
    {
        private StreamWriter errlog = null;

        [SecurityCritical]
        public DebugTracing()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galleto");

            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            string logfolder = Path.Combine(folder, "ConfigLogs");
            if (!Directory.Exists(logfolder))
                Directory.CreateDirectory(logfolder);

            // The name is stamped to the second, so two instances created within one second open
            // the same file.
            string filename = "ConfigLog" + DateTime.Now.ToString("yyyyMMddhhmmss") + ".log";
            string sLogFile = Path.Combine(logfolder, filename);
            errlog = new StreamWriter(sLogFile);
            errlog.AutoFlush = true;
            Trace.UseGlobalLock = true;
            Trace.Listeners.Add(new TextWriterTraceListener(errlog));
        }

        public void Dispose()
        { 
            errlog.Dispose();
        }
    }
}
