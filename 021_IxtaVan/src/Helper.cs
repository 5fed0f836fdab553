using System.Windows.Forms;
using System.Collections;

namespace IxtaVan
{
    public class Helper
    {
        public static string INSTALLFILESFOLDERNAME = "InstallFiles";


        /// <summary>
        /// is a boolean indicating we are installing.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool DoingInstall(Hashtable state)
        {
            // The unbox throws if INSTALLACTION is missing or holds any type other than
            // InstallActions, so callers must set it first. The same holds for the other Doing*
            // methods.
            StateConstants.InstallActions action =
                (StateConstants.InstallActions)state[StateConstants.INSTALLACTION];

            return action == StateConstants.InstallActions.DoingInstall;
        }
        /// <summary>
        /// Does the state indicate we are doing an uninstall.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool DoingUnInstall(Hashtable state)
        {
            StateConstants.InstallActions  action =
                (StateConstants.InstallActions)state[StateConstants.INSTALLACTION];

            return action == StateConstants.InstallActions.DoingUninstall;
        }

        public static bool DoingRepair(Hashtable state)
        {
            StateConstants.InstallActions action =
                (StateConstants.InstallActions)state[StateConstants.INSTALLACTION];

            return action == StateConstants.InstallActions.DoingRepair;
        }

        public static bool DoingModify(Hashtable state)
        {
            StateConstants.InstallActions action =
                (StateConstants.InstallActions)state[StateConstants.INSTALLACTION];

            return action == StateConstants.InstallActions.DoingModify;
        }

        public static bool DoingUpgrade(Hashtable state)
        {
            StateConstants.InstallActions action =
                (StateConstants.InstallActions)state[StateConstants.INSTALLACTION];

            return action == StateConstants.InstallActions.DoingUpgrade;
        }

        public static bool SilentRunning(Hashtable state)
        {
            bool silent = false;

            // Treats a missing SILENTINSTALL entry as not silent, but a value that is not a bool
            // still throws.
            if (state[StateConstants.SILENTINSTALL] != null)
                silent = (bool)state[StateConstants.SILENTINSTALL];

            return silent;
        }

        /// <summary>
        /// Mono closes a modal form as soon as a button sets its result, before the button's Click
        /// handler runs; the forms' Cancel handlers ask first and set Cancel themselves, so under
        /// Mono their buttons give up the Cancel result.
        /// </summary>
        public static void AskBeforeCancel(Form form)
        {
            if (System.Type.GetType("Mono.Runtime") != null)
                foreach (Control c in form.Controls)
                    if (c is Button && ((Button)c).DialogResult == DialogResult.Cancel)
                        ((Button)c).DialogResult = DialogResult.None;
        }
    }
}
