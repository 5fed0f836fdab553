/*
 * Runs a first Initialize pass over every plugin in every product collection as soon as it is
 * constructed. Each plugin's class object is cast to IWWFeature; on success Initialize is called,
 * then ConfigurationAllowed and the plugin's FeatureStatus are read only to be written to the
 * trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Configurator
{
    class CallInitialize
    {
        List<FeaturePluginCollection> Plugs = null;

        public CallInitialize(List<FeaturePluginCollection> _pfp)
        {
            Plugs = _pfp;
            // The work happens inside the constructor, so creating the object is enough to
            // initialize all plugins synchronously, in list order.
            DoCalls();
        }

        public void DoCalls()
        {
            foreach (FeaturePluginCollection FeaturePlugs in Plugs)
            {

                foreach (FeaturePlugin FeaturePlug in FeaturePlugs)
                {
                    //calling Initialize on client class
                    IWWPluginInterfaces.IWWFeature IWWFeatureClass = FeaturePlug.ClassObject as IWWPluginInterfaces.IWWFeature;

                    Trace.WriteLine("Calling First Initialize for " + FeaturePlug.ProductName      + " " + FeaturePlug.NameOfMsiFeature);

                    // A plugin whose object does not implement IWWFeature only gets the "Calling"
                    // trace line and is otherwise skipped.
                    if (IWWFeatureClass != null)
                    {
                        IWWFeatureClass.Initialize();

                        Boolean configAllowed = IWWFeatureClass.ConfigurationAllowed;
                        eFeatureStatus Status = FeaturePlug.FeatureStatus;

                        Trace.WriteLine("First Initialize for " + FeaturePlug.NameOfMsiFeature               + " returned ConfigurationAllowed " + configAllowed.ToString() + " status " +              Status.ToString());
                    }
                }
            }
        }

    }
}
