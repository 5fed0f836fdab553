using System; 
using System.Text; 

namespace IxtaVan
{ 
    /// <summary> 
  /// This class assists in doing Msi ADDLOCAL and REMOVE object configuration. 
    /// It takes a guid for a Msi and configures it so that it is the Installed 
    /// version. The remove, is used to remove things like a Core config 
    /// feature etc. 
    ///  
    /// You can chain calls to ToAdd & ToRemove - Comma Delimiting is taken care of 
    /// ToRemove("featurename"); 
    ///  
    /// DoChange will then call the Msi API to insert the ADDLOCAL and REMOVE param 
    /// strings. 
    /// </summary> 
  [Serializable] 
  public class MsiChange 
  { 
    string PGuid; 
    bool GotAdd=false; 
    bool GotRemove=false; 
    StringBuilder AddLocals = new StringBuilder("ADDLOCAL="); 
    StringBuilder Removes = new StringBuilder("REMOVE="); 
               
    public MsiChange(string _guid) 
    { 
      this.PGuid=_guid; 
    } 
    public void ToAdd(string FeatureName) 
    { 
      AddLocals.Append(FeatureName+","); 
      this.GotAdd=true; 
    } 
    public void ToRemove(string FeatureName) 
    { 
      Removes.Append(FeatureName+","); 
      this.GotRemove=true; 
    } 
    [System.Security.SecuritySafeCritical]  
    public int DoChange() 
    { 
      int ret=0; 
      // REBOOT=ReallySuppress keeps Windows Installer from restarting the machine during the
      // change; any reboot is left to the caller.
      StringBuilder CmdParms = new StringBuilder(" REBOOT=ReallySuppress LAUNCHFROMEXE=True "); 
               
      // Each ToAdd call leaves a trailing comma, so exactly one is trimmed; with no ToAdd call the
      // bare "ADDLOCAL=" prefix is never sent.
      if(GotAdd) { 
        // trim last comma... 
        AddLocals.Remove(AddLocals.Length-1,1); 
        CmdParms.Append(AddLocals+" "); 
      } 
      if(GotRemove) 
      { 
        // get rid of last comma... 
        Removes.Remove(Removes.Length-1,1); 
        // REMOVE is appended last with no trailing space, so it must stay after ADDLOCAL or a
        // separator must be added.
        CmdParms.Append(Removes); 
      } 
      // The full property string is traced before the call so a failed configuration can be
      // matched to what was sent.
      System.Diagnostics.Trace.WriteLine("Configuring "+this.PGuid+" with "+CmdParms.ToString(),System.Diagnostics.TraceEventType.Information.ToString()); 
      // configure command parms... 
      ret=QUAVIRA.MSI.Installer.ConfigureProduct(this.PGuid,0,QUAVIRA.MSI.InstallState.INSTALLSTATE_DEFAULT,CmdParms.ToString()); 
      // The value returned by ConfigureProduct is passed through unchanged to the caller.
      return ret; 
    } 
  } 
} 
