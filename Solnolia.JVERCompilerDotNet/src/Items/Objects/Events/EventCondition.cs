/*
 * Stores one parsed condition of an event and writes it in a fixed binary layout. It holds the
 * parameter it tests, the resolved integer value (-1 while unresolved) and an optional bit filter.
 * For Linux projects it also holds the string-table RID of a structure access path.
 */
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Events
{
    public class EventCondition : ISerialize
    {
        protected EventParameter m_pParam;
        public BitFilter BitFilter
        {
            get { return m_BitFilter; }
        }

        /// <summary>
        /// -1 is also what gets written when the condition could not be resolved.
        /// </summary>
        protected int m_nValue = -1;
        protected string m_sSourceValue = "";
        protected int m_nVarSourceRID = -1;
        public int VarSourceRID
        {
            get { return m_nVarSourceRID; }
            set { m_nVarSourceRID = value; }
        }
        protected BitFilter m_BitFilter = new BitFilter("");
        protected string m_sEndpoint = "";
        public string Endpoint
        {
            get { return m_sEndpoint; }
            set { m_sEndpoint = value; }
        }
        protected int _LinuxStructureItemAccessPathRID;
        public int LinuxStructureItemAccessPathRID
        {
            get { return _LinuxStructureItemAccessPathRID; }
            set { _LinuxStructureItemAccessPathRID = value; }
        }

        public EventCondition(EventParameter p, string sSourceValue)
        {
            m_pParam = p;
            m_nValue = -1;
            m_sSourceValue = sSourceValue;
        }

        public int Value
        {
            get { return m_nValue; }
            set { m_nValue = value; }
        }

        public string SourceValue
        {
            get { return m_sSourceValue; }
            set { m_sSourceValue = value; }
        }

        /// <summary>
        /// Writes the parameter's 1-based position rather than its name, followed by the value and
        /// the bit mask. The trailing access-path RID is present only for Linux projects, so the
        /// record length depends on the project type.
        /// </summary>
        public void Save(CompilerStreamWriter writer)
        {
            writer.Write(m_pParam.RID);
            writer.Write(m_nValue);
            writer.Write(BitFilter.BitMask);
            if (ProjectMgr.Instance.IsJVERLinux)
            {
                writer.Write(LinuxStructureItemAccessPathRID);
            }
        }
    }
}
