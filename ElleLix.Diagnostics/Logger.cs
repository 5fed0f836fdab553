using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace ElleLix.Diagnostics
{
    /// <summary>
    /// The log the parts write to. Each entry is one line, "time [process:thread] identity category: message",
    /// handed to the Trace listeners, so the program's .config (system.diagnostics/trace/listeners, e.g. a
    /// TextWriterTraceListener writing a file or a ConsoleTraceListener) or MONO_TRACE_LISTENER decides
    /// where it can be read. The "ElleLix.Diagnostics" switch (TraceSwitch, default Info) chooses what is written:
    /// Error, Warning, Info at their levels; Trace, entry/exit, constructor/destructor, start/stop and the custom
    /// flags at Verbose.
    /// </summary>
    public static class Logger
    {
        static readonly TraceSwitch level = new TraceSwitch("ElleLix.Diagnostics", "Entries the logger writes", "Info");
        static readonly List<string> customFlags = new List<string>();
        static string identityName = AppDomain.CurrentDomain.FriendlyName;
        static readonly int processId = Process.GetCurrentProcess().Id;

        /// <summary>Names the component the following entries come from.</summary>
        public static void LogSetIdentityName(string name)
        {
            identityName = name;
        }

        /// <summary>Registers a custom category; the number returned is passed to LogCustom.</summary>
        public static int LogRegisterCustomFlag(string name)
        {
            lock (customFlags)
            {
                customFlags.Add(name);
                return customFlags.Count - 1;
            }
        }

        public static void LogCustom(int flag, string message)
        {
            string name;
            lock (customFlags)
            {
                name = flag >= 0 && flag < customFlags.Count ? customFlags[flag] : "Custom" + flag;
            }
            Write(TraceLevel.Verbose, name, message);
        }

        public static void LogError(string message) { Write(TraceLevel.Error, "Error", message); }
        public static void LogWarning(string message) { Write(TraceLevel.Warning, "Warning", message); }
        public static void LogInfo(string message) { Write(TraceLevel.Info, "Info", message); }
        public static void LogTrace(string message) { Write(TraceLevel.Verbose, "Trace", message); }
        public static void LogEntryExit(string message) { Write(TraceLevel.Verbose, "EntryExit", message); }
        public static void LogCtorDtor(string message) { Write(TraceLevel.Verbose, "CtorDtor", message); }
        public static void LogStartStop(string message) { Write(TraceLevel.Verbose, "StartStop", message); }

        static void Write(TraceLevel entryLevel, string category, string message)
        {
            if (level.Level < entryLevel)
                return;
            try
            {
                Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}:{2}] {3} {4}: {5}",
                    DateTime.Now, processId, Thread.CurrentThread.ManagedThreadId,
                    identityName, category, message));
                Trace.Flush();
            }
            catch (Exception) when (Environment.HasShutdownStarted)
            {
                // A finalizer's entry after the listeners' streams were closed at exit is dropped.
            }
        }
    }
}
