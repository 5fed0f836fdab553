// Stands in for the platform's user authentication service (ArchestrA.Security): the security mode of the
// local node and the sign-in of a user, by name and password or by smart card. No such service exists on this
// machine. Security is off ("no security") unless the environment variable SECURITY_USERS_FILE names a local user
// list (one "user:password" a line, '#' comments): then the mode is AUTHENTICATE_OS and a sign-in by name and
// password is checked against that list. No smart card is present: a smart-card sign-in is always refused.
using System;
using System.IO;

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
        private const string NoCard = "No smart card is present.";
        private const string BadLogin = "The user name or password is not correct.";

        private class SecurityToken : ISecurityToken
        {
        }

        private static string UsersFile
        {
            get { return Environment.GetEnvironmentVariable("SECURITY_USERS_FILE"); }
        }

        /// <summary>The security mode of the galaxy (empty name: the local node).</summary>
        public void GetAuthenticationMode(string galaxyName, out EAUTHMODE mode)
        {
            mode = string.IsNullOrEmpty(UsersFile) ? EAUTHMODE.NONE : EAUTHMODE.AUTHENTICATE_OS;
        }

        /// <summary>Whether security is enabled for the galaxy.</summary>
        public void IsSecurityEnabled(string galaxyName, out bool enabled)
        {
            enabled = !string.IsNullOrEmpty(UsersFile);
        }

        /// <summary>Signs the user in when the list holds the name (with or without its domain) and password.</summary>
        public ISecurityToken ChangeLogin(string galaxyName, string nodeName, string userName, string password, object reserved1, object reserved2, out ELOGIN result, out string errorMessage)
        {
            result = ELOGIN.LOGIN_ERROR_LIMIT;
            errorMessage = NoService;
            if (string.IsNullOrEmpty(UsersFile) || !File.Exists(UsersFile))
                return null;
            string name = userName ?? "";
            string shortName = name.Substring(name.LastIndexOf('\\') + 1);
            foreach (string line in File.ReadAllLines(UsersFile))
            {
                int colon = line.IndexOf(':');
                if (line.TrimStart().StartsWith("#") || colon < 0)
                    continue;
                string user = line.Substring(0, colon).Trim();
                if ((string.Equals(user, name, StringComparison.OrdinalIgnoreCase) || string.Equals(user, shortName, StringComparison.OrdinalIgnoreCase))
                    && line.Substring(colon + 1) == password)
                {
                    errorMessage = string.Empty;
                    return new SecurityToken();
                }
            }
            errorMessage = BadLogin;
            return null;
        }

        public ISecurityToken SmartCardLogIn(string galaxyName, string nodeName, string certificate, string userName, string pin, out ELOGIN result, out string errorMessage, out string authBrowseName)
        {
            result = ELOGIN.LOGIN_ERROR_LIMIT;
            errorMessage = NoCard;
            authBrowseName = string.Empty;
            return null;
        }
    }
}
