/*
 * Keeps the set of levels in two synchronized forms: a dictionary keyed by level number for
 * lookups and duplicate checks, and a JetLevelList mirror kept sorted ascending for binding
 * through IJetLevelList. Every add, remove and renumber updates both, so the list and the keys
 * always hold the same JetLevel objects. Level numbers are unique, and a duplicate is refused
 * rather than overwritten. The administrator and guest levels can never be removed here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Solnolia.JetUserManagementDotNet
{
    /// <inheritdoc cref="Dictionary{TKey,TValue}" />
    /// <summary>
    ///     Acts as a database for managing JetLevels.
    /// </summary>
    internal class JetLevelDictionary : Dictionary<uint, JetLevel>, IJetLevelList
    {
        /// <summary>
        ///     A JetLevelList used for selecting levels through the IJetLevelList interface.
        /// </summary>
        private JetLevelList m_JetLevelList;

        /// <summary>
        ///     Creates a JetLevelDictionary.
        /// </summary>
        public JetLevelDictionary()
        {
            // The mirror list starts empty and is filled only through AddLevel, so it begins in
            // step with the empty dictionary.
            m_JetLevelList = new JetLevelList();
        }

        /// <summary>
        ///     Gets the JetLevelList used for selecting levels through the IJetLevelList interface.
        /// </summary>
        /// <value>
        ///     The JetLevelList used for selecting levels through the IJetLevelList interface.
        /// </value>
        public JetLevelList LevelList => m_JetLevelList;

        /// <summary>
        ///     Creates a default JetLevel not using by any of the levels defined in the JetLevelDictionary.
        /// </summary>
        /// <param name="jetLevel">The created JetLevel. Null if no JetLevel could be created.</param>
        /// <returns>True if a JetLevel could be created, otherwise false.</returns>
        public bool CreateAndAddJetLevel(out JetLevel jetLevel)
        {
            jetLevel = null;

            // Scans upward from admin level 1 and stops short of m_nLastLevel, so 65535 itself is
            // never chosen. For example, with levels 1, 2, 3 and 255 present, 1 to 3 are refused
            // as duplicates and 4 is added with the description "Level4". The method returns false
            // only when every number from 1 to 65534 is taken.
            for (uint nLevel = JetLevel.m_nAdminLevel; nLevel < JetLevel.m_nLastLevel; nLevel++)
            {
                if (AddLevel(nLevel))
                {
                    // Find the corresponding JetLevel
                    TryGetValue(nLevel, out jetLevel);
                    // AddLevel has just inserted this key, so the lookup above always fills
                    // jetLevel before true is returned.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Checks if a JetLevel with a specified level exists in the JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to check for in the JetLevelDictionary.</param>
        /// <returns>True if a JetLevel with the specified level exists in the JetLevelDictionary, otherwise false.</returns>
        public bool JetLevelExists(uint nLevel)
        {
            // Level numbers are the dictionary keys, so this is a keyed lookup rather than a scan
            // of the list.
            if (ContainsKey(nLevel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Gets the JetLevel with the specified level in the JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to get the JetLevel for.</param>
        /// <param name="jetLevel">The JetLevel with the specified level. Null if no JetLevel with the specified level could be found.</param>
        /// <returns>True if the JetLevel with the specified level in the JetLevelDictionary exists, otherwise false.</returns>
        public bool GetLevel(uint nLevel, out JetLevel jetLevel)
        {
            jetLevel = null;

            // TryGetValue leaves jetLevel null for an unknown number, so a false result always
            // comes with null.
            if (TryGetValue(nLevel, out jetLevel))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Adds a JetLevel with the specified level and JetLevel to the JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to use when creating the JetLevel.</param>
        /// <param name="strDescription">The description of the JetLevel.</param>
        /// <returns>True if a JetLevel with the specified level and JetLevel could be created in the JetLevelDictionary, otherwise false.</returns>
        public bool AddLevel(uint nLevel, string strDescription)
        {
            // A number already present is refused, and the existing level keeps its description
            // unchanged.
            if (!JetLevelExists(nLevel))
            {
                JetLevel jetLevel = new JetLevel(nLevel, strDescription);

                if (jetLevel != null)
                {
                    // Add the to the dictionary list
                    Add(jetLevel.Level, jetLevel);

                    // Add the to the level list for the IJetLevelList interface
                    LevelList.Add(jetLevel);
                    // Appending and then re-sorting keeps the bound list in ascending order after
                    // each insertion; for example, adding 4 to 1, 10, 255 yields 1, 4, 10, 255.
                    LevelList.SortByLevel(ListSortDirection.Ascending);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Adds a JetLevel with the specified level and generates a Description based on the level to the
        ///     JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to use when creating the JetLevel.</param>
        /// <returns>True if a JetLevel with the specified level and description could be created in the JetLevelDictionary, otherwise false.</returns>
        public bool AddLevel(uint nLevel)
        {
            // Follows the same steps as the overload above, except that the JetLevel constructor
            // generates the description from the number.
            if (!JetLevelExists(nLevel))
            {
                JetLevel jetLevel = new JetLevel(nLevel);

                if (jetLevel != null)
                {
                    // Add the to the dictionary list
                    Add(jetLevel.Level, jetLevel);

                    // Add the to the level list for the IJetLevelList interface
                    LevelList.Add(jetLevel);
                    LevelList.SortByLevel(ListSortDirection.Ascending);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Removes a JetLevel with the specified level in the JetLevelDictionary.
        ///     You cannot delete the administrator and guest level.
        /// </summary>
        /// <param name="nLevel">The level to remove the JetLevel for.</param>
        /// <returns>True if the JetLevel with the specified level in the JetLevelDictionary could be removed, otherwise false.</returns>
        public bool RemoveJetLevel(uint nLevel)
        {
            // You cannot delete the administrator or guest level.
            if (nLevel.Equals(JetLevel.m_nAdminLevel) || nLevel.Equals(JetLevel.m_nGuestLevel))
            {
                // The two built-in levels are refused before any lookup, whether or not they exist
                // in the dictionary.
                return false;
            }

            // Try to remove the level from the dictionary list
            if (TryGetValue(nLevel, out var jetLevel))
            {
                // Remove the level from the level list for the IJetLevelList interface
                m_JetLevelList.Remove(jetLevel);

                // Remove the level from the dictionary list
                Remove(nLevel);

                // Both copies are gone at this point. Removing an item leaves the mirror list
                // sorted, so unlike adding, no re-sort follows.
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Gets the next highest level to the one specified in the JetLevelDictionary.
        /// </summary>
        /// <param name="nLevel">The level to find the next highest level for.</param>
        /// <returns>The next highest level in the JetLevelDictionary.</returns>
        public uint GetNextHighestLevel(uint nLevel)
        {
            // Returns the largest level strictly below nLevel, with the admin level as a floor, so
            // "next highest" here means the nearest lower level. For example, with levels 1, 10,
            // 50, 255, an nLevel of 50 gives 10 and an nLevel of 10 gives 1. An nLevel of 1 also
            // gives 1, since nothing lies below it.
            uint nNextHighestLevel = JetLevel.m_nAdminLevel;

            foreach (var jetLevel in LevelList)
            {
                if ((jetLevel.Level < nLevel) && (jetLevel.Level > nNextHighestLevel))
                {
                    nNextHighestLevel = jetLevel.Level;
                }
            }

            return nNextHighestLevel;
        }

        /// <summary>
        ///     Changes a specified level to a new level in the JetLevelDictionary.
        /// </summary>
        /// <param name="nOldLevel">The old level to change.</param>
        /// <param name="nNewLevel">The new level to change the old level to.</param>
        /// <returns>
        ///     True if the level with the specified old level in the JetLevelDictionary could be changed,
        ///     otherwise false.
        /// </returns>
        public bool ChangeLevel(uint nOldLevel, uint nNewLevel)
        {
            // Cannot change to the new level is already used be another level in the JetLevelDictionary
            if (JetLevelExists(nNewLevel))
            {
                // This check runs first so that an existing level at nNewLevel is never
                // overwritten. An nOldLevel equal to nNewLevel is also refused, because that key
                // already exists.
                return false;
            }

            // Try to find the level in the dictionary list
            if (TryGetValue(nOldLevel, out var jetLevel))
            {
                // Remove the old level from the dictionary list
                Remove(nOldLevel);

                // Set the new level
                jetLevel.Level = nNewLevel;

                // Append the level with the new level to the dictionary list
                Add(jetLevel.Level, jetLevel);

                // Sort the level list for the IJetLevelList interface
                LevelList.SortByLevel(ListSortDirection.Ascending);
                // The key is the level number, so the entry is removed under the old number and
                // re-added under the new one. The list already holds the same object, so it only
                // needs re-sorting. The description stays as it was; for example, "Level5" remains
                // after 5 becomes 7.
                return true;
            }

            // An unknown nOldLevel changes nothing.
            return false;
        }
    }
}
