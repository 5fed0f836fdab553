using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaVan
{
    /// <summary>
    /// The install step of the page lists: runs InstallMsi for each package of the product in its
    /// order, with the features chosen (an upgrade adds the features it keeps), or, in a
    /// maintenance run, the feature change or the removal, and shows the installer's progress. A
    /// failed package goes into MSIERRORS for the completion page; a package that needs a restart
    /// sets REBOOTREQUIRED. A repair has run on the maintenance page already: the step is skipped.
    /// </summary>
    public class InstallProgressForm : Form
    {
        private Hashtable props;
        private Label InstallProgressText;
        private ProgressBar InstallProgressBar;

        public InstallProgressForm(Hashtable somedata)
        {
            props = somedata;
            if (Helper.DoingRepair(props))
            {
                props[StateConstants.SKIPTHISFORM] = 1;
                return;
            }
            Text = (props[StateConstants.LOCALIZECLASS] as LocalizedStrings).LocalizedFormTitle;
            ClientSize = new Size(518, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            InstallProgressText = new Label { Location = new Point(12, 20), Size = new Size(494, 20) };
            InstallProgressBar = new ProgressBar { Location = new Point(12, 55), Size = new Size(494, 23) };
            Controls.Add(InstallProgressText);
            Controls.Add(InstallProgressBar);
            Shown += delegate { DialogResult = Run(); };
        }

        public DialogResult SilentCall()
        {
            return Run();
        }

        private DialogResult Run()
        {
            MsiCollection msis = props[StateConstants.LISTMSIS] as MsiCollection;
            List<MsiResult> errors = new List<MsiResult>();
            bool changed = false;
            for (MsiForInstall msi = msis.GetFirstMsi(); msi != null; msi = msis.GetNextMsi(msi))
            {
                uint result;
                if (Helper.DoingUnInstall(props) || Helper.DoingModify(props))
                {
                    MsiChange change = new MsiChange(msi.MSIProductGuid);
                    bool any = Helper.DoingUnInstall(props);
                    if (any)
                        change.ToRemove("ALL");
                    else
                    {
                        foreach (string f in FeaturesOf(StateConstants.FEATURENODESADDED, msi))
                        {
                            change.ToAdd(f);
                            any = true;
                        }
                        foreach (string f in FeaturesOf(StateConstants.FEATURENODESREMOVED, msi))
                        {
                            change.ToRemove(f);
                            any = true;
                        }
                    }
                    if (!any)
                        continue;
                    result = new InstallMsi(props).DoChange(Progress, change);
                }
                else
                {
                    List<string> features = FeaturesOf(StateConstants.LISTFEATURENODES, msi);
                    foreach (DictionaryEntry de in msi.UpgradeFeatures)
                        if (!features.Contains((string)de.Value))
                            features.Add((string)de.Value);
                    // A package upgrading an installed product with no features chosen takes the
                    // package's own feature states.
                    if (features.Count == 0 && !msi.IsAnUpgradeTarget)
                        continue;
                    string cmd = msi.MsiCommandString;
                    if (features.Count > 0)
                        cmd += " ADDLOCAL=" + string.Join(",", features.ToArray());
                    Trace.WriteLine("Installing " + msi.PathTo + " with" + cmd, TraceEventType.Information.ToString());
                    result = new InstallMsi(msi.PathTo, cmd, props, Helper.SilentRunning(props) ? IntPtr.Zero : Handle).Run(Progress);
                }
                changed = true;
                // 3010 and 1641: done, the machine needs a restart.
                if (result == 3010 || result == 1641)
                    props[StateConstants.REBOOTREQUIRED] = "true";
                else if (result != 0)
                    errors.Add(new MsiResult { Result = result });
            }
            if (errors.Count > 0)
                props[StateConstants.MSIERRORS] = errors;
            if (!changed && Helper.DoingModify(props) && !Helper.SilentRunning(props))
            {
                using (NoFeaturesChangedMaint nfc = new NoFeaturesChangedMaint(props))
                    nfc.ShowDialog(this);
            }
            return DialogResult.OK;
        }

        /// <summary>The features of the package, in the list under key, chosen for install (or, in the removed list, all).</summary>
        private List<string> FeaturesOf(string key, MsiForInstall msi)
        {
            List<string> names = new List<string>();
            FeatureCollection fc = props[key] as FeatureCollection;
            if (fc == null)
                return names;
            foreach (FeatureNode fn in fc)
            {
                if (fn.MSIProdGuid != msi.MSIProductGuid)
                    continue;
                if (key == StateConstants.FEATURENODESREMOVED || fn.SelectedState == FeatureNode.SelectedStates.CheckedForInstall
                    || fn.SelectedState == FeatureNode.SelectedStates.ImplicitlyCheckedForInstall || fn.SelectedState == FeatureNode.SelectedStates.GreyChecked)
                    names.Add(fn.FeatureName);
            }
            return names;
        }

        private void Progress(double max, double current, string msg)
        {
            if (InstallProgressBar == null || InstallProgressBar.IsDisposed)
                return;
            if (msg != null)
                InstallProgressText.Text = msg;
            if (max > 0)
            {
                InstallProgressBar.Maximum = (int)max;
                InstallProgressBar.Value = (int)Math.Min(current, max);
            }
            Application.DoEvents();
        }
    }
}
