/*
 * Compiles a pointer element into a record holding only the RID of its target, with the Disabled
 * value in the extended part. The target is given directly by the ReferencedObject property when
 * present. Otherwise it is found through a child proxy already known to ObjectCompiler, whose
 * referenced object supplies the RID.
 */
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
    public class Pointer : ObjectsBase
    {
        public Pointer(XmlNode xmlNode)
          : base(xmlNode)
        {
            Version = 2;
            m_strXmlPropSheetName = "Pointer";
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            writer.Write(ReferecedObject);
        }

        public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {  
            // Written unconditionally, unlike the platform-gated Disabled field of the other
            // objects.
            writer.Write(GetPropertyInt("Disabled"));
        }
       
        protected int ReferecedObject
        {
            get
            {
                var str = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='" + m_strXmlPropSheetName + "']/", "ReferencedObject");
                // An explicit ReferencedObject property wins and is returned as an integer without
                // any lookup.
                if (!string.IsNullOrEmpty(str))
                {
                    return JVConvert.toInt(str);
                }

                var xmlNodeList = m_xmlNode.SelectNodes("Objects/Object");
                if (xmlNodeList != null)
                {
                    // The first child with a non-negative JVS-ID that resolves to a valid PROXY
                    // supplies its referenced object's RID, and other children are skipped. No
                    // child is resolved when this node has no parent.
                    foreach (XmlNode node in xmlNodeList)
                    {
                        int referencedId = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(node, "JVS-ID"));
                        if (referencedId >= 0)
                        {
                            if (m_xmlNode.ParentNode != null)
                            {
                                var obj = ObjectCompiler.m_This.GetObjectByID(referencedId);
                                if (obj != null
                                    && obj.Type == ObjectType.PROXY
                                    && obj.IsValid)
                                {
                                    return (((Proxy)obj).ReferencedObject.RID);
                                }
                            }
                        }
                    }
                }

                // When nothing matches, the result is the conversion of an empty string.
                return JVConvert.toInt(string.Empty);
            }
        }
    }
}
