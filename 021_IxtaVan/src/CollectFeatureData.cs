using System;
using System.Collections.Generic;

namespace IxtaVan
{
    /// <summary>
    /// Reads the features and costs of every package in the background while the first pages are
    /// shown; a page that needs them waits for the end.
    /// </summary>
    public class CollectFeatureData
    {
        private MsiCollection Msis;
        private List<Async_SetFeatureCosts> Running = new List<Async_SetFeatureCosts>();

        /// <summary>Starts reading each package's features and costs (for a change when doingModify).</summary>
        public CollectFeatureData(MsiCollection msis, bool doingModify)
        {
            Msis = msis;
            foreach (MsiForInstall mfi in msis)
            {
                Async_SetFeatureCosts call = new Async_SetFeatureCosts(new Async_SetFeatureCosts.DelSetFeaturesAndCosts(mfi.SetRequiredFeaturesAndCosts));
                call.iarsfc = call.SetFC.BeginInvoke(doingModify, null, null);
                Running.Add(call);
            }
        }

        /// <summary>True while reading has started and has not been waited for.</summary>
        public bool NeedToWait
        {
            get { return Running.Count > 0; }
        }

        /// <summary>Waits for every package to be read and marks the costs complete.</summary>
        public void EndCollectingMsiFeatureData()
        {
            foreach (Async_SetFeatureCosts call in Running)
                call.SetFC.EndInvoke(call.iarsfc);
            Running.Clear();
            Msis.CostingComplete = true;
        }
    }
}
