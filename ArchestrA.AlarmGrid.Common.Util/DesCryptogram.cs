using System;
using System.Text;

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

        /// <summary>Text from its bytes written as hexadecimal pairs, 2 bytes per character (UTF-16).</summary>
        public static string FromBinaryToText(string binary)
        {
            return Encoding.Unicode.GetString(FromHex(binary));
        }

        /// <summary>Text from its UTF-8 bytes written as hexadecimal pairs.</summary>
        public static string FromHexToText(string hex)
        {
            return Encoding.UTF8.GetString(FromHex(hex));
        }

        private static byte[] FromHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }
    }
}
