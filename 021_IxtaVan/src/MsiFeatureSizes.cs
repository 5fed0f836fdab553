/*
 * Computes per-feature disk costs through a Windows Installer session opened on the held database
 * handle, and records them in the install object's FeatureCosts, keyed by feature name. Both entry
 * points run CostInitialize, FileCost and CostFinalize, then set the install level, and run
 * InstallValidate before any cost is read. The fresh-install path prices every feature as
 * installed locally. The modify path first requests the opposite of each feature's current
 * installed state and then prices that change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Security;
using System.Runtime.CompilerServices;
using System.Collections;

using WW.MSI;

namespace IxtaVan
{
    class MsiFeatureSizes
    {
        /// <summary>
        /// Receives the results: each computed cost is added to its FeatureCosts under the feature
        /// name.
        /// </summary>
        MsiForInstall mfi;
        /// <summary>
        /// Features to price. A repeated name makes the Add into SavedStates throw in the modify
        /// path.
        /// </summary>
        List<String> FeatureNames;
        Database dba;

        /// <summary>
        /// Stores the three collaborators once. Each sizing method opens its own session on the
        /// database handle.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public MsiFeatureSizes(MsiForInstall _mfi, List<String> _featurenames, WW.MSI.Database _dba)
        {
            mfi = _mfi;
            FeatureNames = _featurenames;
            dba = _dba;
        }

        [System.Security.SecuritySafeCritical]
        public void SetFeatureSizesFreshInstall()
        {
            // A nonzero result from any step is only traced, and the sequence carries on to the
            // next step.
            int hr;
            WW.MSI.Session Msi = new WW.MSI.Session(dba.Handle);

            hr = Msi.DoAction("CostInitialize");
            if (hr != 0) Trace.WriteLine("DoAction CostInitialize returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.DoAction("FileCost");
            if (hr != 0) Trace.WriteLine("DoAction FileCost returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.DoAction("CostFinalize");
            if (hr != 0) Trace.WriteLine("DoAction CostFinalize returned " + hr.ToString(), TraceEventType.Information.ToString());

            // Both methods use the same install level of 5000 before costs are read.
            hr = Msi.SetInstallLevel(5000);
            if (hr != 0) Trace.WriteLine("SetInstallLevel returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.DoAction("InstallValidate");
            if (hr != 0) Trace.WriteLine("DoAction InstallValidate returned " + hr.ToString(), TraceEventType.Information.ToString());

            long FeatureDiskCost;
            foreach (String FeatureName in FeatureNames)
            {
                FeatureDiskCost = Msi.FeatureCost(FeatureName, CostTree.Children, InstallState.Local);
                // The cost is scaled by 512, treating the returned figure as 512-byte blocks, so a
                // result of 8 records 4096.
                FeatureDiskCost *= 512;
                Trace.WriteLine("Adding fresh install feature cost " + FeatureDiskCost.ToString() + " for feature " + FeatureName, TraceEventType.Information.ToString());
                mfi.FeatureCosts.Add(FeatureName, FeatureDiskCost);
            }
        }

        /// <summary>
        /// Always returns 0, because step failures are traced rather than returned.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public int SetModifyFeatureSizes()
        {
            int hr;
            WW.MSI.Session Msi = new WW.MSI.Session(dba.Handle);
            Hashtable SavedStates = new Hashtable();

            hr = Msi.DoAction("CostInitialize");
            if (hr != 0) Trace.WriteLine("Modify DoAction CostInitialize returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.DoAction("FileCost");
            if (hr != 0) Trace.WriteLine("Modify DoAction FileCost returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.DoAction("CostFinalize");
            if (hr != 0) Trace.WriteLine("Modify DoAction CostFinalize returned " + hr.ToString(), TraceEventType.Information.ToString());

            hr = Msi.SetInstallLevel(5000);
            if (hr != 0) Trace.WriteLine("SetInstallLevel returned " + hr.ToString(), TraceEventType.Information.ToString());

            InstallState state;

            foreach (String FeatureName in FeatureNames)
            {
                state = mfi.IsFeatureInstalled(FeatureName);

                // Requesting the opposite state lets the later FeatureCost call price the change
                // instead of the current layout.
                if (state == InstallState.Local)  // only if they are already installed
                {
                    hr = Msi.SetFeatureState(FeatureName, InstallState.Absent);
                    if (hr != 0) Trace.WriteLine("Modify SetFeatureState absent for " + FeatureName + "  returned " + hr.ToString(), TraceEventType.Information.ToString());
                    else Trace.WriteLine("Feature state for " + FeatureName + " is set to absent", TraceEventType.Information.ToString());
                }
                else if (state == InstallState.Absent)
                {
                    hr = Msi.SetFeatureState(FeatureName, InstallState.Local);
                    if (hr != 0) Trace.WriteLine("Modify SetFeatureState local for " + FeatureName + "  returned " + hr.ToString(), TraceEventType.Information.ToString());
                    else Trace.WriteLine("Feature state for " + FeatureName + " set to local", TraceEventType.Information.ToString());
                }
                else
                {
                    // Features in any other state get no new request but are still saved, so below
                    // they are priced as if going Local.
                    Trace.WriteLine("Features state for " + FeatureName + " is unexpectedly " + state.ToString(), TraceEventType.Information.ToString());
                }
                // The saved state drives the choice of test state after validation, since
                // SetFeatureState has changed the session's request.
                SavedStates.Add(FeatureName, state);
            }

            hr = Msi.DoAction("InstallValidate");
            if (hr != 0) Trace.WriteLine("Modify DoAction InstallValidate returned " + hr.ToString(), TraceEventType.Information.ToString());

            String SavedFeatureName;
            InstallState SavedState, TestState;
            long FeatureDiskCost;
            // Hashtable enumeration order is unspecified, so costs are added in no fixed feature
            // order.
            foreach (DictionaryEntry SavedFeatureState in SavedStates)
            {
                SavedFeatureName = SavedFeatureState.Key as String;
                SavedState = (InstallState)(SavedFeatureState.Value);
                TestState = InstallState.Local;
                // Local features are priced for removal, and every other saved state is priced for
                // a local install.
                if (SavedState == InstallState.Local) TestState = InstallState.Absent;

                FeatureDiskCost = Msi.FeatureCost(SavedFeatureName, CostTree.Children, TestState);
                // Abs keeps the recorded size non-negative: a cost of -20 becomes 20 * 512 =
                // 10240.
                FeatureDiskCost = System.Math.Abs(FeatureDiskCost) * 512;
                Trace.WriteLine("Adding modify feature cost " + FeatureDiskCost.ToString() + " for feature " + SavedFeatureName + " current state is " + SavedState.ToString() + " and test status was " + TestState.ToString(), TraceEventType.Information.ToString());
                mfi.FeatureCosts.Add(SavedFeatureName, FeatureDiskCost);

            }
            return 0;
        }

    }
}
