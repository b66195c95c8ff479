/*
 * Stores users twice: a dictionary keyed by username for existence checks and lookups, and a plain
 * list of the same objects for display through IJetUserList. Adds and removals touch both. A
 * rename moves only the dictionary key, because the list already holds the renamed object. The
 * class also counts and rewrites the level numbers users hold, which level removal and renumbering
 * rely on.
 */
using System.Collections.Generic;

namespace Solnolia.JetUserManagementDotNet
{
    /// <inheritdoc cref="Dictionary{TKey,TValue}" />
    /// <summary>
    ///     Acts as a database for managing JetUsers.
    /// </summary>
    internal class JetUserDictionary : Dictionary<string, JetUser>, IJetUserList
    {
        /// <summary>
        ///     A List of JetUsers used for selecting users through the IJetUserList interface.
        /// </summary>
        private List<JetUser> m_JetUserList;

        /// <summary>
        ///     Creates a JetUserDictionary.
        /// </summary>
        public JetUserDictionary()
        {
            // Unlike the level mirror, this list is never sorted, so users appear in the order
            // they were added.
            m_JetUserList = new List<JetUser>();
        }

        /// <summary>
        ///     Gets the JetUserList used for selecting users through the IJetUserList interface.
        /// </summary>
        /// <value>
        ///     The JetUserList used for selecting users through the IJetUserList interface.
        /// </value>
        public List<JetUser> UserList => m_JetUserList;

        /// <summary>
        ///     Adds a JetUser with the specified username to the JetUserDictionary.
        /// </summary>
        /// <param name="strUserName">The username to use when creating the JetUser.</param>
        /// <param name="strPassword">The password of the new JetUser.</param>
        /// <param name="nLevel">The level of the new JetUser.</param>
        /// <returns>True if a JetUser with the specified username could be created in the JetUserDictionary, otherwise false.</returns>
        public bool AddJetUser(string strUserName, string strPassword, uint nLevel)
        {
            // This is to make sure we dont create a user with same user name
            if (!JetUserExists(strUserName))
            {
                // This line is reached only for a name that is not yet a key. The default string
                // comparer is ordinal and case-sensitive, so names that differ only in case are
                // distinct users. The password is kept as passed, already encrypted.
                JetUser jetUser = new JetUser(strUserName, strPassword, nLevel);

                if (jetUser != null)
                {
                    Add(strUserName, jetUser); // For quick searches if a user exists
                    m_JetUserList.Add(jetUser); // For GUI
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Removes a JetUser with the specified username in the JetUserDictionary.
        /// </summary>
        /// <param name="strUserName">The username to remove the JetUser for.</param>
        /// <returns>True if the JetUser with the specified username in the JetUserDictionary could removed, otherwise false.</returns>
        public bool RemoveJetUser(string strUserName)
        {
            // An unknown name changes nothing and returns false.
            if (TryGetValue(strUserName, out var jetUser))
            {
                // Remove the user from the user list for the IJetUserList interface
                UserList.Remove(jetUser);

                // Remove the user from the dictionary list
                Remove(strUserName);

                return true;
            }

            return false;
        }

        /// <summary>
        ///     Changes the username of a JetUser in the JetUserDictionary.
        /// </summary>
        /// <param name="strNewUserName">The new username to change the old username to.</param>
        /// <param name="jetUser">The JetUser to change the username for.</param>
        /// <returns>True if the username of the jetUser in the JetUserDictionary could be set, otherwise false.</returns>
        public bool ChangeUserName(string strNewUserName, JetUser jetUser)
        {
            if (jetUser != null)
            {
                // Ignore if the two usernames are the same.
                if (jetUser.Username.Equals(strNewUserName) || JetUserExists(strNewUserName))
                {
                    // The rename is refused when the name is unchanged or already taken, so the
                    // key move below never collides.
                    return false;
                }

                // Remove the old dictionary list entry
                Remove(jetUser.Username);

                // Set the new username
                jetUser.Username = strNewUserName;

                // Append the user with the new username to the dictionary list
                Add(jetUser.Username, jetUser);

                // The entry is removed under the old name before the setter runs, because the key
                // must follow the name. The setter also re-encrypts the stored password under the
                // new name. The list holds the same object, so it needs no change.
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Checks if a JetUser with a specified username exists in the JetUserDictionary.
        /// </summary>
        /// <param name="strUserName">The username to check for in the JetUserDictionary.</param>
        /// <returns>True if a JetUser with the specified username exists in the JetUserDictionary, otherwise false.</returns>
        public bool JetUserExists(string strUserName)
        {
            if (ContainsKey(strUserName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Checks if a JetLevel is used by an associated JetUser.
        /// </summary>
        /// <param name="nLevel">The level to check for usage.</param>
        /// <param name="nNoOfUsers">The number of users using the specified level.</param>
        /// <returns>True if a JetUser in the JetUserDictionary uses the specified level, otherwise false.</returns>
        public bool IsJetLevelUsed(uint nLevel, out uint nNoOfUsers)
        {
            // Counts every user whose level matches exactly. For example, three users at level 10
            // give nNoOfUsers 3 and true, while no users give 0 and false.
            nNoOfUsers = 0;

            foreach (var jetUser in UserList)
            {
                if (jetUser.HasUserLevel(nLevel))
                {
                    nNoOfUsers++;
                }
            }

            if (nNoOfUsers > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Changes a specified level to a new level for each JetUser in the JetUserDictionary.
        /// </summary>
        /// <param name="nOldLevel">The old level to change.</param>
        /// <param name="nNewLevel">The new level to change the old level to.</param>
        public void ReplaceJetLevels(uint nOldLevel, uint nNewLevel)
        {
            // Writes Level directly on each matching user, without the administrator bookkeeping
            // that JetUserManagement.ChangeUserLevel performs.
            foreach (var jetUser in UserList)
            {
                if (jetUser.HasUserLevel(nOldLevel))
                {
                    jetUser.Level = nNewLevel;
                }
            }
        }
    }
}
