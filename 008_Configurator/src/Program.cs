/*
 * Entry point of the configurator. After the help and full-trust checks it registers itself to run
 * again at next logon and reads a saved command from the current user's registry. It then either
 * builds a plugin list from all registered plugin assemblies (no arguments, or a lone
 * /InstallAction= argument) or parses a command line and keeps only the requested features,
 * grouping them per product into FeaturePluginCollection objects. LoadFeature is run on all of
 * them; in silent mode Initialize, response-file values and Configure or UnConfigure follow and
 * the program exits, otherwise the Configurator form is shown. Every early exit after the registry
 * writes calls Cleaner.DeleteEntries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Security.Principal;
using System.Security.Permissions;
using System.Security;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace Configurator
{
    static class Program
    {
        /// <summary>
        /// Shared message helper; it is created for each path before any DisplayMessage call and
        /// replaced once the silent flag is known from the parsed command line.
        /// </summary>
        static public MessageHandler resourceManager = null;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        /// 
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //Check to see if /? passed in..if so print information and return
            string commandLine = System.Environment.CommandLine;
            // The whole raw command line is searched, so "/?" anywhere in it, even inside another
            // argument, shows help and exits.
            if (commandLine.Contains("/?"))
            {
                Win32Calls.ProcessCommandHelp();
                return;
            }
            
            // Check to see if the application has permission to run.
            if (!HasSecurityFullTrust())
            {
                // resourceManager does not exist yet at this point, so the message is shown
                // directly.
                MessageBox.Show("Please use CasPol.exe to give security permissions for running this program from this location.", "Configurator");
                return;
            }
            string CmdInstallLine = null;
            string LoadFileCmdLine = null;
            FeaturePluginCollection pfp; //Each FeaturePluginCollection represents one product
            List<FeaturePluginCollection> configClientList = new List<FeaturePluginCollection>();
            RegistryKey mykey = null;

            // A RunOnce value naming this executable makes Windows start it again at the next
            // logon; Windows removes RunOnce values once it has run them.
            RegistryKey key2 = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce");
            using (key2)
            {
                key2.SetValue("WWConfiguratorRestart",
                    System.Reflection.Assembly.GetEntryAssembly().GetModules()[0].FullyQualifiedName);
            }

            // Opened writable because the command-line path stores ConfiguratorCmd here; created
            // if it does not exist yet.
            mykey = Registry.CurrentUser.OpenSubKey("Software\\Galleto", true);
            if (mykey == null)
                mykey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\\\Galleto");

            // CmdInstallLine is still null here; a saved command is only consulted when the
            // process was started with no arguments.
            if (CmdInstallLine == null && args.Length==0 && mykey != null)
            {
                // A saved command is reused only if it contains "/InstallAction=", so a saved
                // ordinary command is not replayed on a later no-argument start.
                if (mykey.GetValue("ConfiguratorCmd") != null)
                {
                    //Control will be here only when configurator is called from install
                    if (mykey.GetValue("ConfiguratorCmd").ToString().Contains("/InstallAction="))
                        CmdInstallLine = mykey.GetValue("ConfiguratorCmd").ToString();
                }
            }

            // With more than one argument LoadFileCmdLine stays null.
            if (args.Length == 1) //Might be /InstallAction=install from unconfigure in install
            {
                LoadFileCmdLine = args[0];
            }

            //*****************Running with no command line arguments***********************************************
            if ((args.Length == 0 && String.IsNullOrEmpty(CmdInstallLine)) || ((LoadFileCmdLine != null) && LoadFileCmdLine.StartsWith("/InstallAction=") &&
                (CmdInstallLine == null || CmdInstallLine == string.Empty)))
            {                
                       
                Trace.WriteLine("Running with no command line");                
                resourceManager = new MessageHandler(false);

                // Check to see if the app is running with admin privileges
                if (!IsAnAdministrator())
                {
                    resourceManager.DisplayMessage("adminprivrequired");
                    // Cleaned up before every early return on this path.
                    Cleaner.DeleteEntries();
                    return;
                }
                               

                // Build a list of all assemblies
                AssemblyCollection myAssemblies = new AssemblyCollection(true);

                // Both a null array and an empty one mean no registered plugins.
                if (myAssemblies.Assemblies == null || myAssemblies.Assemblies.Length == 0)
                {
                    resourceManager.DisplayMessage("noplugins");
                    Cleaner.DeleteEntries();
                    return;
                }

                foreach (AssemblyData myAssemblyCollection in myAssemblies)
                {
                    // Only the location of the first registered feature is used, once per product,
                    // to refresh the plugin files before the features are examined.
                    if (myAssemblyCollection.Count > 0)
                    {
                        RegisteredFeature rf = myAssemblyCollection[0];
                        CopyFeaturePluginFromCommonBin(rf.m_szLocation);
                    }
                    pfp = new FeaturePluginCollection(myAssemblyCollection.m_szProductname);
                    foreach (RegisteredFeature rf in myAssemblyCollection)
                    {
                        //Check if rf.m_szFeaturename is present in msi file.
                        MsiFeatureList lstMsiFeature = new MsiFeatureList(rf.m_szProductCode);
                        if (lstMsiFeature.ProductHasFeature(rf.m_szFeaturename))
                        {
                            List<String> stringList = new List<String>();
                            //build dependency list
                            if (rf.Dependencies != null)
                            {
                                // Split on commas without trimming, so a Dependencies value of "A,
                                // B" gives the entries "A" and " B".
                                String[] arrayOfStrings = rf.Dependencies.Split(',');
                                foreach (String s in arrayOfStrings)
                                    stringList.Add(s);
                            }

                            // The no-argument path uses no install action, not silent, not remove
                            // and not upgrading for every plugin.
                            FeaturePlugin fp = new FeaturePlugin(rf, null, myAssemblyCollection.m_szProductname, false,
                                false ,stringList,CommandLineParser.UpgradeStatus.NotUpgrading);
                            pfp.Add(fp);
                        }                                                                       
                    }
                    // Products where none of the registered features exists in their MSI are
                    // dropped rather than added empty.
                    if (pfp.m_FeaturePluginList.Count > 0) { configClientList.Add(pfp); }
                }
                if (configClientList.Count == 0)
                {
                    resourceManager.DisplayMessage("nopluginfeatures");
                    Cleaner.DeleteEntries();
                    return;
                }
                
                // Returns only after every plugin's LoadFeature has finished; execution then falls
                // through to the form at the end of Main.
                LoadFeatureCaller lfc = new LoadFeatureCaller(configClientList);
            }
            //*******************Running with command line arguments***********************************************
            else
            {
                StringBuilder sbCommandLine = new StringBuilder("Cmdline ");
                                
                resourceManager = new MessageHandler(false);

                String commandStr = null;
                // A saved install command takes precedence over the process's own command line,
                // which also contains the executable path.
                if (!String.IsNullOrEmpty(CmdInstallLine))
                    commandStr = CmdInstallLine;
                else
                    commandStr = commandLine;

                // Copy the command line into the registry for potential restarts
                if (mykey != null && commandStr != null)
                {
                    // Stored so that a restart without arguments can pick it up again, which
                    // happens only when it contains "/InstallAction=".
                    mykey.SetValue("ConfiguratorCmd", commandStr);
                }
                if (String.IsNullOrEmpty(commandStr))
                {
                    resourceManager.DisplayMessage("Invalid Command Line argument", null);
                    Cleaner.DeleteEntries();
                    return;
                }

                sbCommandLine.Append(commandStr);
                Trace.WriteLine(sbCommandLine.ToString());
                CommandLineParser parser = new CommandLineParser();
                parser.Parse(commandStr);                  
                // Recreated so every message from here on follows the parsed silent setting.
                resourceManager = new MessageHandler(parser.Silent);

                // Check to see if the app has permissions to run
                if (!HasSecurityFullTrust())
                {
                    resourceManager.DisplayMessage("caspol", null);
                    Cleaner.DeleteEntries();
                    return;
                }

                // Check to see if the app is running with admin privileges
                if (!IsAnAdministrator())
                {
                    resourceManager.DisplayMessage("adminprivrequired", null);
                    Cleaner.DeleteEntries();
                    return;
                }

                // Check to see if the commandline was valid
                string parseError = parser.ErrorMsg;
                if (parseError != null)
                {
                    resourceManager.DisplayMessage(parseError, null);
                    Cleaner.DeleteEntries();
                    return;
                }
                               
                
                // Loop through the product list collecting assemblies, & building the FeaturePluginCollections
                foreach (Product p in parser.ProductList)
                {                    
                    AssemblyCollection myAssemblies = new AssemblyCollection(p.ProductName);

                    // Exactly one assembly set must match the product name; otherwise that product
                    // is reported and skipped while the remaining products are still processed.
                    if (myAssemblies.Assemblies.Length != 1)
                    {
                        resourceManager.DisplayMessage("noproductname", p.ProductName);
                        continue;
                    }

                    if (myAssemblies.Assemblies[0].Count > 0)
                    {
                        AssemblyData myAssemblyCollection  = myAssemblies.Assemblies[0];
                        RegisteredFeature rf = myAssemblyCollection[0];
                        CopyFeaturePluginFromCommonBin(rf.m_szLocation);
                    }
                    pfp = new FeaturePluginCollection(p.ProductName);
                    foreach (RegisteredFeature rf in myAssemblies.Assemblies[0])
                    {
                        //Check if rf.m_szFeaturename is present in msi file.
                        MsiFeatureList lstMsiFeature = new MsiFeatureList(rf.m_szProductCode);

                        if (lstMsiFeature.ProductHasFeature(rf.m_szFeaturename))
                        {  
                            foreach (Feature f in p.Features)
                            {
                            // Case-insensitive comparison, so "/feature=WIS:Feat1" selects a
                            // registered feature named "feat1"; registered features not named on
                            // the command line are left out.
                            if (f.FeatureName.ToLower() == rf.m_szFeaturename.ToLower())
                            {
                                List<String> stringList = new List<String>();
                                //build dependency list
                                if (rf.Dependencies != null)
                                {
                                    String[] arrayOfStrings = rf.Dependencies.Split(',');
                                    foreach (String s in arrayOfStrings)
                                        stringList.Add(s);
                                }

                                FeaturePlugin fp = new FeaturePlugin(rf, parser.InstallAction, p.ProductName, 
                                    parser.Silent, (parser.Action == CommandLineParser.eAction.Remove),stringList,parser.Upgrading);

                                if (fp != null)
                                    pfp.Add(fp);
                                else
                                {
                                    resourceManager.DisplayMessage("cannotcreatefeatureplugin", rf.m_szFeaturename, 
                                        rf.m_szLocation);
                                    // Leaves only the loop over the requested features of this
                                    // product.
                                    break;
                                }                                
                            }
                            }
                        }                      
                    }
                    if (pfp.m_FeaturePluginList.Count > 0) { configClientList.Add(pfp); }
                }

                // Make sure there is at least one feature to indicate
                if (configClientList.Count == 0)
                {
                    resourceManager.DisplayMessage("nopluginfeatures");
                    Cleaner.DeleteEntries();
                    return;
                }                
                

                // LoadFeature runs for every selected plugin before anything else, in both silent
                // and UI modes.
                LoadFeatureCaller lfc = new LoadFeatureCaller(configClientList);
                
                //Silent option
                //if command line contains Silent flag and Action = Add then call Configure, 
                //else if command line contains Silent flag and Action = Remove 
                //then call UnConfigure of each clientObject
               
                if (parser.Silent)
                {
                    // Order in silent mode: LoadFeature, then Initialize, then response-file
                    // values, then Configure or UnConfigure.
                    CallInitialize ci = new CallInitialize(configClientList);
                    SilentLogging sl = new SilentLogging();
                    // Added after Initialize, so trace output written during LoadFeature and
                    // Initialize does not reach this listener.
                    Trace.Listeners.Add(new ConfigStatusTraceListener(sl));

                    // If there is a response file, verify / collect the CustomProperties
                    GetSilentResponses sr = null;
                    ListDictionary responses = null;
                    List<MethodOrPropertyItem> membersList = new List<MethodOrPropertyItem>();
                    // Without a response file no property or method values are applied before
                    // configuring.
                    if (parser.ResponseFile != null)
                    {
                        sr = new GetSilentResponses(parser.ResponseFile);
                        responses = sr.GetResponsePropertyValues();

                        foreach (FeaturePluginCollection pfc in configClientList)
                        {
                            foreach (FeaturePlugin cp in pfc.m_FeaturePluginList)
                            {                           
                                CollectPropertiesAndMethods cpm = new
                                CollectPropertiesAndMethods(pfc.m_Productname, cp.NameOfMsiFeature);
                                // Members from all plugins of all products go into one list, so a
                                // response entry is matched across every plugin.
                                membersList.AddRange(cpm.AllPropertiesAndMethods(cp.ClassObject, cp.ClassObject.GetType()));
                            }
                        }


                        // Loop through the response and call explicit methods.
                        foreach (DictionaryEntry r in responses)
                        {
                            MethodOrPropertyItem mi;
                            string par1 = r.Key.ToString().Trim();
                            string par2 = r.Value.ToString().Trim();
                            // Keys starting with "method." in any case are treated as method calls
                            // and all others as properties, e.g. "method.Reset" versus "Port".
                            if (par1.StartsWith("method.",StringComparison.OrdinalIgnoreCase))
                                mi = new MethodOrPropertyItem(par1,par2,true,null,null,null);                            
                            else
                                mi = new MethodOrPropertyItem(par1,par2,false,null,null,null);

                            Trace.WriteLine("Looking for " + mi.ObjectName);

                                // Find returns the first member whose ObjectName matches exactly
                                // and case-sensitively; an entry with no match is skipped after
                                // the trace line above.
                                MethodOrPropertyItem found = membersList.Find(delegate(MethodOrPropertyItem mm)
                                {
                                    return mm.ObjectName == mi.ObjectName;
                                });

                                if (found != null)
                                {
                                    // The trimmed response value is passed as the argument.
                                    found.DoCall(par2);
                                }
                        }
                    }

                    // Start the actual Install / UnInstall process
                    foreach (FeaturePluginCollection pfp1 in configClientList)
                    {                       
                        foreach (FeaturePlugin fp in pfp1.m_FeaturePluginList)
                        {
                        IWWPluginInterfaces.IWWFeature c = fp.ClassObject as IWWPluginInterfaces.IWWFeature;
                        if (parser.Action == CommandLineParser.eAction.Add)
                        {                            
                            // Configure is called only when the plugin allows configuration;
                            // UnConfigure below is called without that check.
                            if (c.ConfigurationAllowed)
                            {
                                Trace.WriteLine("Calling Configure for " + fp.FeatureNameForDisplay);
                                c.Configure();
                            }
                            else
                                Trace.WriteLine("Configure not called - Config not allowed for " + fp.FeatureNameForDisplay);
                        }
                        else if (parser.Action == CommandLineParser.eAction.Remove)
                        {
                            Trace.WriteLine("Calling UnConfigure for " + fp.FeatureNameForDisplay);
                            c.UnConfigure();
                        }
                            }
                    }
                        // The silent path always ends here and never shows the form.
                        sl.Dispose();
                        Cleaner.DeleteEntries();
                        return;
                }

                // Reached only when not silent, so a remove request without the silent option is
                // rejected.
                if (parser.Action == CommandLineParser.eAction.Remove)
                {
                    resourceManager.DisplayMessage("invalidcmdlineparameters", "Silent=true and Action=remove");
                    Cleaner.DeleteEntries();
                    return;
                }
            }
            // Creat the form or the uninstall
            Application.Run(new Configurator(configClientList));
        }

       
        /// <summary>
        /// Passes the plugin's registered location to CheckForNewPlugin.UpdatePlugins.
        /// </summary>
        private static void CopyFeaturePluginFromCommonBin(string FeaturePluginLocation)
        {
            CheckForNewPlugin obj = new CheckForNewPlugin();
            obj.UpdatePlugins(FeaturePluginLocation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool HasSecurityFullTrust()
        {
            // The check passes only when the current AppDomain's permission set contains the
            // unrestricted set, that is, when it grants full trust.
            PermissionSet fulltrust = new PermissionSet(PermissionState.Unrestricted);

            if (fulltrust.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet))
            {
                return true;
            }
            return false;
        }

        //Check if the logged on user has admin privileges
        private static bool IsAnAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Under UAC a non-elevated token makes IsInRole return false even for a member of
            // Administrators, so the program must be started elevated.
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }
}
