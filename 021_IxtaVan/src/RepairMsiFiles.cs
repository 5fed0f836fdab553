/*
 * Reinstalls each MSI product in a given list whose queried state is Default, logs each result and
 * passes any result other than 0 or 3010 to a shared error reporter. The constructor first
 * finishes any pending feature-data collection found in the shared property table and sets up MSI
 * logging in its install-info directory, so Repair runs only after that setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
//for the MSI things
using WW.MSI;
using System.Security;
//for the files


namespace IxtaVan
{
    class RepairMsiFiles
    {
        /// <summary>
        /// Shared property table from the caller; the constructor and Repair both look up their
        /// collaborators in it by StateConstants keys.
        /// </summary>
        Hashtable somedata;
        [SecuritySafeCritical]
        public RepairMsiFiles(Hashtable _props)
        {
            somedata = _props;
            CollectFeatureData featureData = somedata[StateConstants.FEATUREDATACOLLECTOR] as CollectFeatureData;
            // The `as` cast gives null if the entry is missing or of another type.
            if (featureData.NeedToWait)
            {
                featureData.EndCollectingMsiFeatureData();
            }

            IxtaVan.ReportErrors.SetupMsiLogging(somedata[StateConstants.INSTALLINFODIR] as string);
          }
       [SecuritySafeCritical]
        public void Repair(List< String> MsiGuids)
        {
            foreach (string guid in MsiGuids)
            {
                {
                    WW.MSI.Installer.SetInternalUI(35, IntPtr.Zero);
                    // Products in any other state are skipped without a trace line.
                    if (Installer.QueryProductState(guid) == InstallState.Default)
                    {
                        int result = Installer.ReinstallProduct(guid, 934);
                        Trace.WriteLine("ReinstallProduct returned " + result.ToString() + " for " + guid.ToString(), System.Diagnostics.TraceEventType.Information.ToString());
                        switch (result)
                        {
                            // Both 0 and 3010 end the case quietly; any other code goes to the
                            // error reporter, and the loop goes on to the next guid.
                            case 0:
                                break;
                            case 3010:   //restart needed.
                                break;
                            default:
                                ReportErrors reportErrors = somedata[StateConstants.REPORTERRORS] as ReportErrors;
                                reportErrors.ReportWin32Error(result);  //Report some errors.
                                break;
                        }
                           
                    }
                }
            }
            
        }
    }
}
