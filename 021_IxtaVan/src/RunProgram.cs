using System.Diagnostics;
using System.Security.Permissions;
using System.Security;

namespace IxtaVan
{
    public class RunProgram
    {
        private string Path;
        private string CommandLine;
        private bool WaitForFinish;

        public RunProgram(string _path, string _cmdline, bool _wait)
        {
            Path = _path;
            WaitForFinish = _wait;
            CommandLine = _cmdline; 
        }

        /// <summary>
        /// Returns the exit code only when WaitForFinish is set. Otherwise returns 0 right after
        /// starting, whatever the program later does. Start throws if the program cannot be
        /// launched.
        /// </summary>
        [SecuritySafeCritical]
        public int RunIt()
        {
            ProcessStartInfo theInfo = new ProcessStartInfo(Path, CommandLine);
            // Disposing the Process object releases its handle but does not stop a program that is
            // still running.
            using (Process theProcess = new Process())
            {
                theProcess.StartInfo = theInfo;
                theProcess.Start();

                Trace.WriteLine("RunProgram has started " + theInfo.FileName + " with Command line " + CommandLine, TraceEventType.Information.ToString());                
                if (WaitForFinish)
                {
                    theProcess.WaitForExit();
                    return theProcess.ExitCode;
                }
                else
                    return 0;
            }            
        }  
    }
}
