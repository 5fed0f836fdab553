using System;

namespace IxtaVan
{
    /// <summary>
    /// Return codes of the network-management and account calls.
    /// </summary>
    public static class NativeErrors
    {
        public const int NERR_Success = 0;
        public const int ERROR_MEMBER_IN_ALIAS = 1378;
        public const int NERR_UserExists = 2224;
    }

    /// <summary>
    /// The installer's action codes, with the values of StateConstants.InstallActions.
    /// </summary>
    public class QInstaller
    {
        public enum WW_MSI_INSTALLATION
        {
            Install = 0,
            Modify = 1,
            Upgrade = 4,
        }
    }

    public class NorlaTecConstants
    {
        public enum InstallAction
        {
            repair = 3,
        }
    }
}
