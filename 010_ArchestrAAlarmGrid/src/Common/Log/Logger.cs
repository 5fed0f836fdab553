namespace ArchestrA.AlarmGrid.Common.Log
{
    /// <summary>The grid's log, written through the suite's log (ElleLix.Diagnostics).</summary>
    public class Logger
    {
        private static readonly Logger m_Log = new Logger();

        public static Logger GetLog()
        {
            return m_Log;
        }

        public void Trace(string message)
        {
            ElleLix.Diagnostics.Logger.LogTrace(message);
        }

        public void Warn(string message)
        {
            ElleLix.Diagnostics.Logger.LogWarning(message);
        }

        public void Error(string message)
        {
            ElleLix.Diagnostics.Logger.LogError(message);
        }

        public int LogRegisterCustomFlag(string name)
        {
            return ElleLix.Diagnostics.Logger.LogRegisterCustomFlag(name);
        }
    }
}
