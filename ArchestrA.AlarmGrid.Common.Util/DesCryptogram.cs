using System;

namespace ArchestrA.AlarmGrid.Common.Util
{
    /// <summary>
    /// Text conversions of saved settings. A password saved encrypted (attribute Encrypted="true") was encrypted
    /// with a key that is not part of this source: such a password cannot be read back, and the load reports it.
    /// </summary>
    public static class DesCryptogram
    {
        /// <summary>The key of saved passwords; not part of this source.</summary>
        public static readonly string DesKeyValue = null;

        public static string Decryption(string cipherText, string key, bool hexText)
        {
            if (string.IsNullOrEmpty(key))
                throw new NotSupportedException("The key of the saved password is not available.");
            throw new NotSupportedException("Encrypted passwords are not supported.");
        }

        /// <summary>Text hidden in a saved setting (hexadecimal); the code hides it, and it is not decoded here.</summary>
        public static string FromBinaryToText(string binary)
        {
            throw new NotSupportedException("Hidden texts are not decoded.");
        }

        /// <summary>Text hidden in a saved setting (hexadecimal); the code hides it, and it is not decoded here.</summary>
        public static string FromHexToText(string hex)
        {
            throw new NotSupportedException("Hidden texts are not decoded.");
        }
    }
}
