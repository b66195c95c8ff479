// Encryption of the user management (usernames, levels and passwords in the .jsr file and the
// .jqsr file for the runtime). The original algorithm of this class is unknown, so this is a
// plain reversible one: files written by the original tool cannot be read with it.
using System;
using System.Text;

namespace Solnolia.JetUserManagementEncryption
{
    public static class Encryption
    {
        public enum CryptDirectionType
        {
            Encrypt,
            Decrypt,
            CryptDirectionEncrypt = Encrypt
        }

        /// <summary>
        ///     Encrypts src with key to a Base64 text, or decrypts such a text, into dst.
        ///     The same src and key always give the same dst.
        /// </summary>
        public static void StringCrypt(string src, string key, ref string dst, CryptDirectionType direction)
        {
            if (direction == CryptDirectionType.Encrypt)
                dst = Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(src), key));
            else
                dst = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(src), key));
        }

        /// <summary>
        ///     Like StringCrypt, but the encrypted text is written as hexadecimal digits (the form of the
        ///     converted user file for the Qt based runtime).
        /// </summary>
        public static void StringQCrypt(string src, string key, ref string dst, CryptDirectionType direction)
        {
            if (direction == CryptDirectionType.Encrypt)
            {
                dst = BitConverter.ToString(Xor(Encoding.UTF8.GetBytes(src), key)).Replace("-", string.Empty);
            }
            else
            {
                var bytes = new byte[src.Length / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = Convert.ToByte(src.Substring(2 * i, 2), 16);
                dst = Encoding.UTF8.GetString(Xor(bytes, key));
            }
        }

        private static byte[] Xor(byte[] data, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);
            if (keyBytes.Length > 0)
            {
                for (int i = 0; i < data.Length; i++)
                    data[i] ^= keyBytes[i % keyBytes.Length];
            }
            return data;
        }
    }
}
