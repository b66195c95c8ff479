/*
 * Collects compatibility keys found in one file. Add merges repeated key numbers, so each number
 * appears once and keeps the highest relevance reported for it. FileNameAsKey and FormatKey both
 * lower-case the path and turn forward slashes into backslashes, so paths that differ only in case
 * or separator style compare equal.
 */
using System.Collections.Generic;

namespace Solnolia.JVWorkspaceModel.VersionCompatibility
{
    public class CompatibilityItem
    {
        #region private members

        protected string m_sFileName = "";

        /// <summary>
        /// Built with the same normalization as FormatKey, so it can be compared with keys produced
        /// by that method.
        /// </summary>
        protected string m_sFileNameAsKey = "";

        /// <summary>
        /// Indexes the same CompatibilityKey objects as m_listKeys by key number, so Add can find
        /// duplicates without scanning the list.
        /// </summary>
        protected Dictionary<int, CompatibilityKey> m_dictKeys = new Dictionary<int, CompatibilityKey>();

        /// <summary>
        /// Holds the keys in the order their numbers were first added.
        /// </summary>
        protected List<CompatibilityKey> m_listKeys = new List<CompatibilityKey>();

        #endregion


        /// <summary>
        /// Constructor
        /// </summary>
        public CompatibilityItem(string sFileName)
        {
            m_sFileName = sFileName;
            m_sFileNameAsKey = sFileName.Replace("/", "\\").ToLower();
            m_listKeys = new List<CompatibilityKey>();
        }


        public string FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }

        public string FileNameAsKey
        {
            get { return m_sFileNameAsKey; }
        }

        /// <summary>
        /// Assigning a new list does not change m_dictKeys, so Add keeps finding and updating the
        /// objects that were indexed earlier.
        /// </summary>
        public List<CompatibilityKey> Keys
        {
            get { return m_listKeys; }
            set { m_listKeys = value; }
        }


        public void Add(int nKey, int nRelevance, string sXPath)
        {
            // For a repeated key only the relevance can rise. After Add(5,1,"a") and then
            // Add(5,3,"b"), the single entry has relevance 3 and XPath "a".
            if (m_dictKeys.ContainsKey(nKey))
            {
                CompatibilityKey item = m_dictKeys[nKey];
                if (item.Relevance < nRelevance)
                {
                    item.Relevance = nRelevance;
                }
            }
            else
            {
                CompatibilityKey item = new CompatibilityKey(nKey, nRelevance, sXPath);
                m_listKeys.Add(item);
                m_dictKeys[nKey] = item;
            }
        }


        /// <summary>
        /// For example, "Sub/Page.JVI" becomes "sub\\page.jvi".
        /// </summary>
        public static string FormatKey(string sName)
        {
            return sName.Replace("/", "\\").ToLower();
        }
    }
}
