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
}
