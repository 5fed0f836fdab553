using System;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>Session helpers: the trace log and the name of this machine.</summary>
    public static class WTSUtil
    {
        public static void WriteLog(string message)
        {
            ElleLix.Diagnostics.Logger.LogTrace(message);
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }
    }
}
