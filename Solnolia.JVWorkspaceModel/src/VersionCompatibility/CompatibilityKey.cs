/*
 * Holds one compatibility finding: a key number, its relevance, and the XPath where it was found
 * in a file.
 */
namespace Solnolia.JVWorkspaceModel.VersionCompatibility
{
    public class CompatibilityKey
    {
        protected int m_nKey;
        protected int m_nRelevance;

        /// <summary>
        /// The constructor does not set this flag, so it starts as false until the property is
        /// assigned.
        /// </summary>
        protected bool m_bHasPrintDefaultText;
        protected string m_sXPath = "";


        public CompatibilityKey(int nKey, int nRelevance, string sXPath)
        {
            m_nKey = nKey;
            m_nRelevance = nRelevance;
            m_sXPath = sXPath;
        }


        public int Key
        {
            get { return m_nKey; }
            set { m_nKey = value; }
        }

        public int Relevance
        {
            get { return m_nRelevance; }
            set { m_nRelevance = value; }
        }

        public string XPath
        {
            get { return m_sXPath; }
            set { m_sXPath = value; }
        }

        public bool HasPrintDefaultText
        {
            get { return m_bHasPrintDefaultText; }
            set { m_bHasPrintDefaultText = value; }
        }
    }
}
