using System; 
using System.Reflection; 
using System.Resources; 
using System.Runtime.CompilerServices; 
using System.Windows.Forms; 
  
namespace IxtaVan 
{ 
  /// <summary> 
  /// The purpose of the localized strings class is to handle locale-sensitive 
  /// text display in form controls. This is where we get them out of the resx 
  /// files. 
  ///  
  /// Usage: 
  /// LocalizedStrings ls = new LocalizedStrings(); 
  /// m_progInitText.Text = ls.GetLocalizedTextFor(LocalizedStrings.ProgInit); 
  /// </summary> 
  public class LocalizedStrings 
  { 
    #region const strings 
    //These have to correspond to something in the resource file! 
    public const string ProgInit = "ProgInit"; 
    /// <summary>
    /// Each constant is both the public key name and the resource name, so renaming one needs the
    /// matching resource entry renamed too.
    /// </summary>
    public const string RunCasPol = "RunCasPol"; 
    public const string SecErr = "SecErr"; 
    public const string AdminReq = "AdminReq"; 
    public const string SetupErr = "SetupErr"; 
    public const string AlreadyInst = "AlreadyInst"; 
    public const string ToUpgrade = "ToUpgrade"; 
    public const string SetupInit = "SetupInit"; 
    public const string Installation = "Installation"; 
    public const string FailInst = "FailInst"; 
    public const string IsMet = "IsMet"; 
    public const string IsNotMet = "IsNotMet"; 
    public const string IsExceeded = "IsExceeded"; 
    public const string InstDepComps = "InstDepComps"; 
    public const string NoPrereqFile = "NoPrereqFile"; 
    public const string FollPrereqInst = "FollPrereqInst"; 
    public const string FollPrereqExceeds = "FollPrereqExceeds"; 
    public const string FollPrereqForFeatures = "FollPrereqForFeatures"; 
    public const string FollPrereqFeaturesExceed = "FollPrereqFeaturesExceed"; 
    public const string ClickOK = "ClickOK"; 
    public const string PrereqName = "PrereqName"; 
    public const string PrereqStatus = "PrereqStatus"; 
    public const string PrereqComment = "PrereqComment"; 
    public const string PrereqDetail = "PrereqDetail"; 
    public const string PrereqAddl = "PrereqAddl"; 
    public const string TextError = "TextError"; 
    public const string ProductNameInstall = "ProductNameInstall"; 
    public const string CTAProcessName = "CTAProcessName"; 
    public const string CTADesc = "CTADesc"; 
    public const string CTAId = "CTAId"; 
    public const string DestFolder = "DestFolder"; 
    public const string InstallingProd = "InstallingProd"; 
    public const string BrowseForFile = "BrowseForFile"; 
    public const string BMIncorrectFile = "BMIncorrectFile"; 
    public const string BMDoesntMatch = "BMDoesntMatch"; 
    public const string PasswordPolicy = "PasswordPolicy"; 
    public const string FailedGettingPasswordPolicy = "FailedGettingPasswordPolicy"; 
    public const string FeatsRemovedByUpgrade = "FeatsRemovedByUpgrade"; 
    public const string RebootIfRequired = "RebootIfRequired"; 
    public const string WaitForAdminUserForm = "WaitForAdminUserForm"; 
    public const string CancelPrerequisites = "CancelPrerequisites"; 
    public const string UnableToLoad = "UnableToLoad"; 
    public const string Exceededwarning = "Exceededwarning"; 
    public const string MaxVersion = "MaxVersion"; 
    public const string InvalidCDPath = "InvalidCDPath"; 
    #endregion 
 
    /// <summary>
    /// Strings resolve for the current UI culture, falling back to the neutral resources when a
    /// culture has no entry.
    /// </summary>
    ResourceManager rm; 
    string FormHeadingText; 
     
    /// <summary> 
    /// Constructor 
    /// </summary> 
    public LocalizedStrings() 
    { 
      // Resources are looked up in the entry assembly, not this one, so the executable that starts
      // setup must embed FormLoaderStringMessages.
      rm = new ResourceManager("IxtaVan.FormLoaderStringMessages", Assembly.GetEntryAssembly()); 
    } 
 
    /// <summary> 
    /// This is the main function of the class. It takes a const string value and 
    /// tries to grab a localized version of it. 
    /// </summary> 
    /// <param name="keyname">used as the first parm for rm.GetString()</param> 
    /// <returns>a string.</returns>     
    public string    GetLocalizedTextFor(string keyname) 
    { 
      string ret = rm.GetString(keyname); 
      // A missing key fails loudly instead of showing blank text, naming the key so the resource
      // file can be corrected.
      if (ret == null)  
      { 
        throw  new ApplicationException("No localized text string for item "+keyname); 
      } 
      return ret;  
    } 
 
    /// <summary> 
    /// This creates a localized formatted string that gets the product name from the setupConfig.xml 
    /// file. This is the text that appears at the top of the form. 
    /// </summary> 
    /// <param name="ProdName">what the client wants to see as the name of the product</param> 
    public void CreateLocalizedProductInstallString(string ProdName) 
    { 
      string initialLocale = GetLocalizedTextFor(LocalizedStrings.ProductNameInstall); 
      // The ProductNameInstall text is a format string whose {0} takes the product name, e.g.
      // "Installing {0}" with "Tools" gives "Installing Tools"; stray braces in the resource make
      // Format throw.
      string localeMessage = string.Format(initialLocale, ProdName); 
      FormHeadingText = localeMessage; 
    } 
     
    /// <summary> 
    /// This is the property you want to assign to the form's title to easily get the right 
    /// string. 
    ///  
    /// this.Text = LocalizedFormTitle 
    ///  
    /// As opposed to  
    ///  
    /// this.Text = GetLocalizedTextFor(LocalizedStrings.ProgInit); 
    /// </summary> 
    public string LocalizedFormTitle 
    { 
      get { 
            // Stays null until CreateLocalizedProductInstallString has been called, so that call
            // must come before the title is read.
            return FormHeadingText; 
          } 
    } 
     
    /// <summary>
    /// Looks up a fixed list of keys so a missing resource surfaces in one place at start-up; the
    /// first missing key throws and the rest are not checked. Only the keys listed here are
    /// covered, so keys added above need adding here to be checked.
    /// </summary>
    public void TestMessages() 
    { 
      // a simple wrapper for tracking down exceptions on strings 
      // such as wrong key values etc 
      #region TestMessages 
      this.GetLocalizedTextFor(ProgInit); 
      this.GetLocalizedTextFor(RunCasPol); 
      this.GetLocalizedTextFor(SecErr); 
      this.GetLocalizedTextFor(AdminReq); 
      this.GetLocalizedTextFor(SetupErr); 
      this.GetLocalizedTextFor(AlreadyInst); 
      this.GetLocalizedTextFor(ToUpgrade); 
      this.GetLocalizedTextFor(SetupInit); 
      this.GetLocalizedTextFor(Installation); 
      this.GetLocalizedTextFor(FailInst); 
      this.GetLocalizedTextFor(IsMet); 
      this.GetLocalizedTextFor(IsNotMet); 
      this.GetLocalizedTextFor(InstDepComps); 
      this.GetLocalizedTextFor(NoPrereqFile); 
      this.GetLocalizedTextFor(FollPrereqInst); 
      this.GetLocalizedTextFor(FollPrereqForFeatures); 
      this.GetLocalizedTextFor(PrereqName); 
      this.GetLocalizedTextFor(PrereqStatus); 
      this.GetLocalizedTextFor(PrereqComment); 
      this.GetLocalizedTextFor(PrereqDetail); 
      this.GetLocalizedTextFor(PrereqAddl); 
      this.GetLocalizedTextFor(TextError); 
      this.GetLocalizedTextFor(CTADesc); 
      this.GetLocalizedTextFor(CTAProcessName); 
      this.GetLocalizedTextFor(CTAId); 
      this.GetLocalizedTextFor(WaitForAdminUserForm); 
      this.GetLocalizedTextFor(CancelPrerequisites); 
      #endregion 
    } 
  } 
} 
