/*
 * Describes one input-dialog entry of a grid, read from the Label, ResourceID and Flags
 * attributes, which default to empty or 0. It is written as a GridInputDlgItem object holding the
 * label's string RID, the resolved runtime resource id and the flags.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    /// <summary>
    /// GridInputDlgItem
    /// </summary>
    public class GridInputDlgItem : ISerialize
    {
        protected int m_nRID;

        protected XmlNode m_xmlNode;

        protected GridObject m_Parent;

        public GridInputDlgItem(int nRID, XmlNode node, GridObject parent)
        {
            m_Parent = parent;
            m_nRID = nRID;
            m_xmlNode = node;
        }

        public bool IsValid => m_xmlNode != null && m_Parent != null;

        public string Label => m_xmlNode.HasXmlNodeAttribute("Label") ? m_xmlNode.GetXmlNodeAttribute("Label") : "";
        public string ResourceID => m_xmlNode.HasXmlNodeAttribute("ResourceID") ? m_xmlNode.GetXmlNodeAttribute("ResourceID") : "";
        public int Flags => m_xmlNode.HasXmlNodeAttribute("Flags") ? m_xmlNode.GetXmlNodeAttribute("Flags").toInt() : 0;

        #region ISerialize Members

        public void Save(CompilerStreamWriter writer)
        {
            ObjectWriter cWrite = new ObjectWriter(writer, ItemType.GridInputDlgItem, m_nRID);

            // Label
            var rid = StringMgr.GetRID(Label, m_nRID);
            // The label's string RID is obtained with this item's RID passed along, and it is
            // written even when the label is empty.
            writer.Write(rid);

            // ResourceID
            var runtimeId = ResourceMgr.GetRuntimeId(ResourceID);
            // A negative runtime id means the resource was not resolved. A warning naming the
            // parent grid's RID is logged only when a ResourceID was given, and -1 is written in
            // every such case. For example, ResourceID "" writes -1 without a warning.
            if (runtimeId < 0)
            {
                if (!string.IsNullOrEmpty(ResourceID))
                {
                    WarningLogger.Log(WarningID.iwUnknownResourceId, m_Parent.RID, ResourceID);
                }
                runtimeId = -1;
            }
            writer.Write(runtimeId);

            // Flags
            writer.Write(Flags);

            cWrite.Close();
        }

        #endregion
    }
}
