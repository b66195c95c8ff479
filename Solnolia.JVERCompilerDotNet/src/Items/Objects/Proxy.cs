/*
 * Represents a placed reference to another compiled object, which it holds as its single child.
 * The XML constructor reads tab index and position from the "Proxy" sheet. The second constructor
 * resolves the child JVS-ID through ObjectCompiler and stops early, logging an error or warning,
 * when the parent, node or target is missing. Save replaces the base record with the target's RID,
 * left, top, tab index and opacity, and writes nothing when no target was found. Collecting active
 * items is forwarded to the target.
 */
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Proxy : ObjectsBase
    {
        private readonly string _posTop;
        private readonly string _posLeft;
        private readonly int _tabIndex = -1;

        public Proxy(XmlNode xmlNode)
          : base(xmlNode)
        {
            Version = 2;
            m_strXmlPropSheetName = "Proxy";
            _tabIndex = JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "TabIndex"));
            _posTop = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Top");
            _posLeft = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "Left");
        }

        /// <summary>
        /// Does not chain to the XML base constructor. Each early return leaves the remaining
        /// fields unset, and the proxy then has no child.
        /// </summary>
        public Proxy(ObjectsBase parent, XmlNode node)
        {
            m_Type = ObjectType.PROXY;
            if (parent == null)
            {
                ErrorLogger.Log((int)ECompilerError.CMPLR_INTERNAL_ERR);
                return;
            }
            m_parent = parent;

            if (node == null)
            {
                ErrorLogger.Log(2502, parent.RID);
                return;
            }
            m_xmlNode = node;

            var xmlNodeObject = node.SelectSingleNode("Objects/Object");
            if (xmlNodeObject == null)
            {
                ErrorLogger.Log(2503, parent.RID);
                return;
            }
            // The proxy's own RID is taken from the referenced object's JVS-ID.
            m_nRID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(xmlNodeObject, "JVS-ID"));

            ObjectsBase obj = ObjectCompiler.This.GetObjectByID(m_nRID);
            if (obj == null)
            {
                // A leading "C" is stripped from the class name, so "CImage" becomes "Image". The
                // platform is then asked whether that component is enabled: if it is, an error is
                // logged, otherwise only a warning.
                string className = XmlUtils.GetXmlNodeAttribute(node, "Class");
                if (className.StartsWith("C", System.StringComparison.Ordinal))
                {
                    className = className.Substring(1);
                }

                if (PlatformMgr.IsComponentEnabled(className))
                {
                    ErrorLogger.Log(2504, parent.RID, m_nRID);
                }
                else
                {
                    WarningLogger.Log(1043, m_nRID, className);
                }
                // Resetting the RID and leaving no child makes Save skip this proxy.
                m_nRID = 0;
                return;
            }
            m_listChilds.Add(obj);

            // The type check is exact, so subclasses of these three take the else branch. These
            // three parents read all values from the Proxy sheet directly under the node; other
            // parents look under PropertySheets and take TabIndex from the General sheet.
            if (parent.GetType() == typeof(Group) || parent.GetType() == typeof(SoftKey) || parent.GetType() == typeof(ContainerButton))
            {
                _tabIndex = JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Proxy']/", "TabIndex"));
                _posLeft = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Proxy']/", "Left");
                _posTop = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Proxy']/", "Top");
            }
            else
            {
                _tabIndex = JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheets/PropertySheet[@Name='General']/", "TabIndex"));
                _posLeft = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheets/PropertySheet[@Name='Proxy']/", "Left");
                _posTop = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheets/PropertySheet[@Name='Proxy']/", "Top");
            }
        }

        public override void CollectActiveItems(List<VarSourceTag> listTags, List<VariableOpcUaSource> listOpcUaItems)
        {
            foreach (ObjectsBase obj in m_listChilds)
            {
                obj.CollectActiveItems(listTags, listOpcUaItems);
            }
        }

        public ObjectsBase ReferencedObject
        {
            get 
            {
                if (m_listChilds.Count < 1)
                {
                    return null;
                }
                return m_listChilds[0];
            }
        }
        
        /// <summary>
        /// Replaces the whole base Save. An ObjectWriter is created with this proxy's Version
        /// before the fields and closed after them.
        /// </summary>
        public override void Save(CompilerStreamWriter writer)
        {
            if (ReferencedObject == null)
            {
                return;
            }

            ObjectWriter ow = new ObjectWriter(writer, this, Version);

            writer.Write(ReferencedObject.RID);

            // Positions are written from the raw strings through WriteNumericValue; the tab index
            // is already an integer.
            WriteNumericValue(_posLeft, writer);            
            WriteNumericValue(_posTop, writer);
            writer.Write(_tabIndex);

            SaveOpacity(writer);
            OnSaveNewerProperties(writer);
           
            ow.Close();
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {        
        }
    }
}
