/*
 * Holds one user's name, level number and password, where the password is kept only in encrypted
 * form keyed by the username. Login encrypts the candidate the same way and compares the two
 * encrypted strings. Renaming re-encrypts the stored password under the new name, so later logins
 * still match. The setters are internal, so only this assembly changes a user.
 */
using System.ComponentModel;
using Solnolia.JetUserManagementEncryption;

namespace Solnolia.JetUserManagementDotNet
{
    /// <summary>
    ///     Defines an implementation of a JetUser.
    /// </summary>
    public class JetUser
    {
        #region Private Members

        /// <summary>
        ///     The username of the JetUser
        /// </summary>
        private string m_strUsername;

        /// <summary>
        ///     The password of the JetUser
        /// </summary>
        private string m_strPassword;

        /// <summary>
        ///     The level of the JetUser
        /// </summary>
        private uint m_nLevel;
        #endregion

        /// <summary>
        ///     Creates a JetUser with a specified username, password, and level.
        /// </summary>
        /// <param name="strUsername">The username of the JetUser.</param>
        /// <param name="strPassword">The password of the JetUser.</param>
        /// <param name="nLevel">The level of the JetUser.</param>
        internal JetUser(string strUsername, string strPassword, uint nLevel)
        {
            // The password is stored exactly as given, so callers must pass it already encrypted
            // with this username as the key, as the values loaded from the file are.
            m_strUsername = strUsername;
            m_strPassword = strPassword;
            m_nLevel = nLevel;
        }

        /// <summary>
        ///     Overrides the ToString() function.
        /// </summary>
        /// <returns>A string representation of the JetUser instance.</returns>
        public override string ToString()
        {
            return Username;
        }

        /// <summary>
        ///     Verifies the password against the JetUser password.
        /// </summary>
        /// <param name="strPassword">The password to verify.</param>
        /// <returns>True if the passwords match, otherwise false.</returns>
        public bool Login(string strPassword)
        {
            // First encrypt the password
            Encryption.StringCrypt(strPassword, Username, ref strPassword, Encryption.CryptDirectionType.Encrypt);

            // The candidate has been encrypted in place with the username as the key.
            // string.Equals then compares it ordinally and case-sensitively against the stored
            // encrypted text.
            if (strPassword.Equals(Password))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Verifies if the JetUser has a specified level..
        /// </summary>
        /// <param name="nLevel">The level to verify.</param>
        /// <returns>True if the levels match, otherwise false.</returns>
        public bool HasUserLevel(uint nLevel)
        {
            // Only an exact numeric match counts; a higher or lower level does not.
            return Level.Equals(nLevel);
        }


        #region General Properties

        public string Username
        {
            get { return m_strUsername; }
            internal set
            {
                // Prevent new name being the same as current
                if (m_strUsername == value)
                {
                    return;
                }

                // First decrypt the current password with the current username..
                var strPassword = string.Empty;
                // Decryption must use the old name as the key, which is why it runs before
                // m_strUsername changes. The early return above skips the decrypt and re-encrypt
                // round trip when the name is unchanged.
                Encryption.StringCrypt(m_strPassword, Username, ref strPassword, Encryption.CryptDirectionType.Decrypt);

                // ..then encrypt it with the new username before setting the internal username.
                Encryption.StringCrypt(strPassword, value, ref m_strPassword, Encryption.CryptDirectionType.Encrypt);

                // The name is updated last because the Username getter supplied the old key above.
                m_strUsername = value;
            }
        }

        /// <summary>
        /// Marks the property so that property grids and similar designers display it as password
        /// characters.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            get { return m_strPassword; }
            // Nothing is re-encrypted here; the value is stored as given.
            internal set { m_strPassword = value; }
        }

        public uint Level
        {
            get { return m_nLevel; }
            internal set { m_nLevel = value; }
        }
        #endregion
    }
}
