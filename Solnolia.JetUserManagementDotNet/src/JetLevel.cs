/*
 * Represents one access level as a number plus a free-text description, and checks it against the
 * shared administrator and guest level numbers. The number is what the level dictionary keys on
 * and what users store. The description feeds ComboDescription, which ToString returns, so
 * controls that list levels show both together.
 */
using System;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.DataTypes.Resources;

namespace Solnolia.JetUserManagementDotNet
{
    /// <inheritdoc cref="IJetLevel" />
    /// <summary>
    ///     Defines an implementation of a JetLevel.
    /// </summary>
    public class JetLevel : IJetLevel
    {
        #region Private Members

        /// <summary>
        ///     The level of the JetLevel.
        /// </summary>
        private uint m_nLevel;

        /// <summary>
        ///     The description of the JetLevel.
        /// </summary>
        private string m_strDescription;

        #endregion

        /// <summary>
        ///     The default level of the administrator JetLevel.
        /// </summary>
        public static readonly uint m_nAdminLevel = 1;

        /// <summary>
        ///     The default level of the guest JetLevel.
        /// </summary>
        public static uint m_nGuestLevel = 255;

        /// <summary>
        ///     The last level of a JetLevel.
        /// </summary>
        public static uint m_nLastLevel = 65535;

        /// <summary>
        ///     Creates a JetLevel with a specified level.
        /// </summary>
        /// <param name="nLevel">The level of the JetLevel.</param>
        internal JetLevel(uint nLevel)
        {
            // A level built from the number alone gets a generated description; for example, 7
            // gives "Level7".
            Level = nLevel;
            Description = "Level" + nLevel;
        }

        /// <summary>
        ///     Creates a JetLevel with a specified level and description.
        /// </summary>
        /// <param name="nLevel">The level of the JetLevel.</param>
        /// <param name="strDescription">The description of the JetLevel.</param>
        internal JetLevel(uint nLevel, string strDescription)
        {
            Level = nLevel;
            Description = strDescription;
        }

        /// <summary>
        ///     Checks if the instance is the administrator level.
        /// </summary>
        /// <returns>True if the instance is the 'administrator' level, otherwise false.</returns>
        public bool IsAdministrator()
        {
            // This is a plain numeric comparison with the shared admin number 1, and the
            // description plays no part. JetUserManagement.IsAdministrator differs because it also
            // requires the administrator description.
            return Level.Equals(m_nAdminLevel);
        }

        /// <summary>
        ///     Checks if the instance is the guest level.
        /// </summary>
        /// <returns>True if the instance is the 'guest' level, otherwise false.</returns>
        public bool IsGuest()
        {
            // Compares with the static guest number, which is 255 unless reassigned. That field is
            // not readonly, so assigning it shifts this check and every guard in the level
            // dictionary that uses it.
            return Level.Equals(m_nGuestLevel);
        }

        #region General Properties

        public uint Level
        {
            get { return m_nLevel; }
            set { m_nLevel = value; }
        }

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public string ComboDescription
        {
            get
            {
                // A null or empty description falls back to the EMPTY_DESCRIPTION resource, so
                // level 7 gives "7 - " followed by that resource text. With a description it gives
                // "7 - Level7".
                if (string.IsNullOrEmpty(m_strDescription))
                {
                    return m_nLevel + " - " + Properties.Resources.EMPTY_DESCRIPTION;
                }
                return m_nLevel + " - " + m_strDescription;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        ///     Overrides the ToString() function.
        /// </summary>
        /// <returns>A string representation of the JetLevel instance.</returns>
        public override string ToString()
        {
            // Returning ComboDescription lets controls that display items through ToString show
            // the number and description together.
            return ComboDescription;
        }
        #endregion
    }
}
