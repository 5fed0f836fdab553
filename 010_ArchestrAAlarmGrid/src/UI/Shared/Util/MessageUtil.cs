using System.Windows.Forms;

namespace ArchestrA.AlarmGrid.UI.Shared.Util
{
    /// <summary>The grid's log entries (through the suite's log) and its message boxes.</summary>
    public static class MessageUtil
    {
        private const string Caption = "Alarm Client";

        public static void LogTraceMessage(string message)
        {
            ElleLix.Diagnostics.Logger.LogTrace(message);
        }

        public static void LogInfoMessage(string message)
        {
            ElleLix.Diagnostics.Logger.LogInfo(message);
        }

        public static void LogWarningMessage(string message)
        {
            ElleLix.Diagnostics.Logger.LogWarning(message);
        }

        public static void LogErrorMessage(string message)
        {
            ElleLix.Diagnostics.Logger.LogError(message);
        }

        public static void LogCustom(int flag, string message)
        {
            ElleLix.Diagnostics.Logger.LogCustom(flag, message);
        }

        public static void DisplayErrorMessage(string message)
        {
            LogErrorMessage(message);
            OnWindowThread(delegate { MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error); });
        }

        /// <summary>
        /// The connection checks report from worker threads; Mono's windows all run on one thread, so the box is
        /// opened there (the caller waits until it is closed).
        /// </summary>
        private static void OnWindowThread(MethodInvoker show)
        {
            Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (main != null && main.InvokeRequired)
                main.Invoke(show);
            else
                show();
        }

        public static void DisplayErrorDialog(string message)
        {
            DisplayErrorMessage(message);
        }

        public static void ShowErrorMessage(string message)
        {
            DisplayErrorMessage(message);
        }

        public static void DisplayInfoMessage(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult DisplayYesNoMessage(string message, string caption)
        {
            return MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult DisplayYesNoCancelMessage(IWin32Window owner, string message, string caption)
        {
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }
    }
}
