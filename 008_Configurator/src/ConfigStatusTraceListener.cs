using System;
using System.Diagnostics;

namespace Configurator
{
    /// <summary>
    /// Hands the messages traced with the category "log" (CreateMessage fragments) on: into the silent log, or
    /// to the main window's message list.
    /// </summary>
    public class ConfigStatusTraceListener : TraceListener
    {
        private Action<string> m_Log;

        public ConfigStatusTraceListener(SilentLogging sl) : this(sl.WriteLog)
        {
        }

        public ConfigStatusTraceListener(Action<string> log)
        {
            m_Log = log;
        }

        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
        }

        public override void WriteLine(string message, string category)
        {
            if (category == "log")
                m_Log(message);
        }
    }
}
