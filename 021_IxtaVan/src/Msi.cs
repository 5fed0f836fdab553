using IxtaVan;
using Microsoft.Win32;

namespace IxtaVan
{
    /// <summary>
    /// Holds Windows Installer return codes, so a raw result casts straight to this type; unlisted
    /// codes cast too but match no name.
    /// </summary>
    internal enum msiReturn : int
    { // see http://msdn.microsoft.com/en-us/library/aa368539(v=VS.85).aspx
        ERROR_SUCCESS = 0,                  // success, ok
        ERROR_MORE_DATA = 234,              // buffer too small, retry
        ERROR_INVALID_PARAMETER = 87,
        ERROR_INSTALL_USEREXIT = 1602,      // user cancelled
        ERROR_INSTALL_FAILURE = 1603,       // aka fatal error during installation
        ERROR_INSTALL_SUSPEND = 1604,       // on resume after failed or suspended installs
        ERROR_INVALID_HANDLE_STATE = 1609,
        /// <summary>
        /// Shares 1626 with ERROR_FUNCTION_NOT_CALLED, so a switch can only take one, and ToString
        /// may print either name.
        /// </summary>
        ERROR_INVALID_DATA = 1626,
        ERROR_INSTALL_ALREADY_RUNNING = 1618, // in rare cases, explorer was hooking into MsiInstaller, which caused this
        ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619, // install file could not be opened
        // The function is not called within an ActionCustom event.
        ERROR_FUNCTION_NOT_CALLED = 1626,
        ERROR_CREATE_FAILED = 1631,
    }

    public delegate void DelegateMinGuiText(string msg);

    /// <summary>
    /// Failed is 0, so an unset value reads as Failed, not Invalid.
    /// </summary>
    public enum InstallResult
    {
        Failed,
        Succeeded,
        Canceled,
        NoAction,
        InProgress,
        Invalid  // msi was never initialized, probably because of ctor failure due to missing msi file
    }
    /// <summary>
    /// Values run 0 to 6 in declaration order; inserting a member shifts all later ones.
    /// </summary>
    public enum MsiCommandIndex
    {
        Install,
        Uninstall,
        Update,  // or patch in the case of newer msi runtime libs, but not for .NET3.5's lib
        Repair,  // apparently the Modify menu item calls this, not REINSTALL properties.
        All,  // reinstall mode - d=different file version e=equal file version o=older file version m=machine data (registry) s=shortcuts
        UninstallPartial, // ONLY removes files that were actually installed, unlike major uninstall
        UninstallMatchingComp // an MSI Uninstall using the Component Code of an installed msi file (not the product code)
    }
}
