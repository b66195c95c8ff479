/*
 * Represents one named event parameter with its 1-based position in the event; an empty name makes
 * it invalid.
 */
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Events
{
    public class EventParameter : ISerialize
    {
        protected int m_nRID;
        protected string m_sName = "";

        /// <summary>
        /// nRID is the position assigned by the caller, not a string-table RID.
        /// </summary>
        public EventParameter(string sParam, int nRID)
        {
            m_sName = sParam;
            m_nRID = nRID;
        }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(m_sName); }
        }
        
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
            
        public int RID
        {
            get { return m_nRID; }
            set { m_nRID = value; }
        }

        /// <summary>
        /// Writes only the string-table RID of the lower-cased name; the position is written by
        /// EventCondition.Save instead.
        /// </summary>
        public void Save(CompilerStreamWriter writer)
        {
            writer.Write(StringMgr.GetRID(m_sName.ToLower(), 0));
        }
    }
}
