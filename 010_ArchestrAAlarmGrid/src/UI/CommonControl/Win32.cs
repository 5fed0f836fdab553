using System.Runtime.InteropServices;

namespace ArchestrA.AlarmGrid.UI.CommonControl
{
    /// <summary>Windows calls of the signature dialogs.</summary>
    internal static class Win32
    {
        /// <summary>The number of the window message registered under the name (smart-card insert/remove notices).</summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern uint RegisterWindowMessage(string message);
    }
}
