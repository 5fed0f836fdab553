using System;

namespace IxtaVan
{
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
