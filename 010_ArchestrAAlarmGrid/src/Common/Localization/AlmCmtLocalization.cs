using System;

namespace ArchestrA.AlarmGrid.Common.Localization
{
    /// <summary>Where the host application keeps its files (settings, security, hot-backup pairs): the folder it runs from.</summary>
    public static class AlmCmtLocalization
    {
        public static string InTouchAppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); }
        }
    }
}
