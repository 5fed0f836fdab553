using System;
using System.Collections;

namespace IxtaVan
{
    /// <summary>
    /// Decides the check state a feature starts with on the feature pages.
    /// </summary>
    public class FeatureStates
    {
        public delegate FeatureNode.SelectedStates SetCheckedFunction(FeatureNode fn);

        private Hashtable props;

        public FeatureStates(Hashtable _props)
        {
            props = _props;
        }

        /// <summary>
        /// For an install: an installed feature stays installed, one the package requires is
        /// checked and greyed, one the user or an upgrade requires is checked, others unchecked.
        /// </summary>
        public FeatureNode.SelectedStates GetCheckedStateForInstall(FeatureNode fn)
        {
            if (fn.MSIProdGuid != null && MsiForInstall.IsFeatureInstalled(fn.MSIProdGuid, fn.FeatureName) == WW.MSI.InstallState.Local)
                return FeatureNode.SelectedStates.InstalledPreviously;
            if (fn.ContainsFeatureState(FeatureNode.FeatureStates.MsiRequiredForInstall))
                return FeatureNode.SelectedStates.GreyChecked;
            if (fn.ContainsFeatureState(FeatureNode.FeatureStates.UserRequiredForInstall)
                || fn.ContainsFeatureState(FeatureNode.FeatureStates.MsiRequiredForUpgrade)
                || fn.ContainsFeatureState(FeatureNode.FeatureStates.UserRequiredForUpgrade)
                || fn.ContainsFeatureState(FeatureNode.FeatureStates.RequiredByAnotherFeature))
                return FeatureNode.SelectedStates.CheckedForInstall;
            return FeatureNode.SelectedStates.NotCheckedForInstall;
        }
    }
}
