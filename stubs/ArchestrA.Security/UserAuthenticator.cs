// Stands in for the platform's user authentication service (ArchestrA.Security): the security mode of the
// local node and the sign-in of a user, by name and password or by smart card. No such service exists on this
// machine: the mode is "no security" and every sign-in is refused with an error message.
namespace ArchestrA.Security
{
    public enum EAUTHMODE
    {
        NONE,
        AUTHENTICATE_OS,
        AUTHENTICATE_TRUST,
        AUTHENTICATE_SECURITYGROUP,
        AUTHENTICATE_SECURITYGROUPANDWINDOWS,
        AM_PURE_NT,
        AM_MIXED_MODE,
        AM_ACTIVE_DIRECTORY,
        AM_TRUSTED,
        EAUTHMODE_SMARTCARD,
        EAUTHMODE_BIOMETRIC
    }

    public enum ELOGIN
    {
        LOGIN_ERROR_LIMIT
    }

    /// <summary>The credentials of a signed-in user.</summary>
    public interface ISecurityToken
    {
    }

    public class UserAuthenticatorClass
    {
        private const string NoService = "No user authentication service is available on this machine.";

        /// <summary>The security mode of the galaxy (empty name: the local node): none here.</summary>
        public void GetAuthenticationMode(string galaxyName, out EAUTHMODE mode)
        {
            mode = EAUTHMODE.NONE;
        }

        /// <summary>Whether security is enabled for the galaxy: not here.</summary>
        public void IsSecurityEnabled(string galaxyName, out bool enabled)
        {
            enabled = false;
        }

        public ISecurityToken ChangeLogin(string galaxyName, string nodeName, string userName, string password, object reserved1, object reserved2, out ELOGIN result, out string errorMessage)
        {
            result = ELOGIN.LOGIN_ERROR_LIMIT;
            errorMessage = NoService;
            return null;
        }

        public ISecurityToken SmartCardLogIn(string galaxyName, string nodeName, string certificate, string userName, string pin, out ELOGIN result, out string errorMessage, out string authBrowseName)
        {
            result = ELOGIN.LOGIN_ERROR_LIMIT;
            errorMessage = NoService;
            authBrowseName = string.Empty;
            return null;
        }
    }
}
