/*
 * Starts LoadFeature on every plugin of every product at once, then waits for all of them to
 * finish. The first loop gives each plugin the full product list, wraps its LoadFeature in an
 * Async_LoadFeature, starts it with BeginInvoke and keeps the wrapper in las. The second loop
 * calls EndInvoke on each wrapper in start order, so the constructor returns only after every call
 * has ended. Failures in either stage are written to the "log" trace category as an XML message;
 * failures seen at EndInvoke also raise a message box.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using IWWPluginInterfaces;

namespace Configurator
{
    class LoadFeatureCaller
    {
        List<Async_LoadFeature> las = new List<Async_LoadFeature>();
        List<FeaturePluginCollection> pfp = null;
        
        public LoadFeatureCaller(List<FeaturePluginCollection> _pfp)
        {
            pfp = _pfp;
            DoCalls();
        }

        private void DoCalls()
        {
            foreach (FeaturePluginCollection FeaturePlugs in pfp)
            {
                
                foreach (FeaturePlugin FeaturePlug in FeaturePlugs)
                {
                    // Each plugin receives the same list reference, so every plugin can see all
                    // products and features being loaded together.
                    FeaturePlug.PluginList = pfp;
                    //calling LoadFeature on client class
                    IWWPluginInterfaces.IWWFeature IWWFeatureClass = FeaturePlug.ClassObject as IWWPluginInterfaces.IWWFeature;

                    Async_LoadFeature alf = new Async_LoadFeature(new Async_LoadFeature.CallLoadFeature(IWWFeatureClass.LoadFeature), FeaturePlug.ProductName, 
                        FeaturePlug.NameOfMsiFeature);                                        

                    Trace.WriteLine("Calling LoadFeature for " + FeaturePlug.ProductName + " " +
                        FeaturePlug.NameOfMsiFeature);
                    
                    CreateMessage cmsg = null;
                    try
                    {
                        // No callback is passed; completion is collected later through iaclf, and
                        // all calls are started before any is waited on so they can run at the
                        // same time.
                        alf.iaclf = alf.CallLoad.BeginInvoke(null, null);

                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("Exception occurred in LoadFeatureCaller.Docalls " + e.Message + "\n" + e.StackTrace);
                        cmsg = new CreateMessage(alf.m_ProductName, alf.m_FeatureName);
                        String message = cmsg.CreateXmlMessage(Environment.UserName, e.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"),
                        e.Message, "LoadFeature", "Error");
                        Trace.WriteLine(message, "log");
                    }
                    las.Add(alf);
                }
            }

            // EndInvoke blocks until that call completes and rethrows any exception thrown inside
            // LoadFeature, so plugin failures surface here rather than when the call is started.
            foreach (Async_LoadFeature alf in las)
            {
                try
                {
                    alf.CallLoad.EndInvoke(alf.iaclf);
                }
                catch (Exception e)
                {
                    CreateMessage cmsg = new CreateMessage(alf.m_ProductName, alf.m_FeatureName);
                    String message = cmsg.CreateXmlMessage(Environment.UserName, e.StackTrace, DateTime.Now.ToString("yyyyMMddHHmmss"),
                    e.Message, "LoadFeature", "Error");
                    Trace.WriteLine(message, "log");
                    
                    // Shown for each failing plugin in turn, so several failures produce several
                    // message boxes before the constructor returns.
                    System.Windows.Forms.MessageBox.Show(e.StackTrace, "LoadFeature " + e.Message);
                }
            }
        }


    }
}
