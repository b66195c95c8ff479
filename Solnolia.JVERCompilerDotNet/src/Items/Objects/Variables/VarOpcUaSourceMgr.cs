using System.Collections.Generic;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects.Variables
{
    /// <summary>
    /// Manages the OPC UA variables (VarSources). 
    /// </summary>
    public class VarOpcUaSourceMgr
    {
        /// <summary>
        /// Tracks variable RIDs already registered, so adding the same variable twice returns its
        /// existing source ID.
        /// </summary>
        protected static List<int> m_listAllVariableID = new List<int>();
        protected static Dictionary<int, VariableOpcUaSource> m_dictAllItems = new Dictionary<int, VariableOpcUaSource>();

        /// <summary>
        /// Mininmum database ID for OPC UA variables
        /// </summary>
        public static int MinID => 200000;

        /// <summary>
        /// Maximum database ID for OPC UA variables
        /// </summary>
        public static int MaxID => 299999;

        /// <summary>
        /// Returns the next unused database ID for OPC UA variables
        /// </summary>
        private static int NextId => MinID + m_dictAllItems.Count;

        /// <summary>
        /// Adds a variable to the OPC UA database
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public static int Add(VariableBase variable)
        {
            // Returns -1 for null variables or those without an OPC UA source, matching the
            // source's unregistered default.
            if (variable == null || !variable.HasOpcUaSource)
            {
                return -1;
            }

            if (m_listAllVariableID.Contains(variable.RID))
            {
                return variable.VarOpcUaSource.RID;
            }

            m_listAllVariableID.Add(variable.RID);

            variable.VarOpcUaSource.RID = VarOpcUaSourceMgr.NextId;
            m_dictAllItems[variable.VarOpcUaSource.RID] = variable.VarOpcUaSource;
            return variable.VarOpcUaSource.RID;
        }

        public static VariableOpcUaSource GetItemFromRID(int nRID)
        {
            if (m_dictAllItems.TryGetValue(nRID, out var opcUaSource))
            {
                return opcUaSource;
            }

            return null;
        }

        /// <summary>
        /// Clears all OPC UA variables from the database
        /// </summary>
        public static void Clear()
        {
            m_dictAllItems.Clear();
            m_listAllVariableID.Clear();
        }

        /// <summary>
        /// Save all OPC UA variables to the JPB file
        /// </summary>
        /// <param name="writer"></param>
        public static void Save(CompilerStreamWriter writer)
        {
            // Items are written in dictionary key order.
            var collection = new CollectionWriter(writer);
            var list = new List<ISerialize>(m_dictAllItems.Count);
            foreach (var key in m_dictAllItems.Keys)
            {
                list.Add(m_dictAllItems[key]);
            }
            collection.WriteItems(list, CollectionType.OpcUaItems);
        }
    }
}
