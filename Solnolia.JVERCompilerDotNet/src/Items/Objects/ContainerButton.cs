/*
 * Serializes a button that holds proxy children. Init stores the node, sheet name and the
 * Latchable button type before base initialization. The constructor then gathers proxies by
 * resolving each child reference to a sibling object with the same JVS-ID and class CProxy. OnSave
 * writes the button properties, then the proxy collection, then further properties, and
 * OnSaveNewerProperties appends the Disabled and 3D style slots.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.JVWorkspaceModel.ResourceManagement;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class ContainerButton : ObjectsBase
	{
		private readonly List<ISerialize> _listProxies;

		public ButtonType ButtonType { get; private set; }


        public ContainerButton(XmlNode xmlNode) : base(xmlNode)
		{
			_listProxies = new List<ISerialize>();
            CreateChildProxies();
		}

        /// <summary>
        /// Version, sheet name and node are assigned before the Latchable lookup and before
        /// base.Init, so both calls see them.
        /// </summary>
        protected override void Init(XmlNode xmlNode, ObjectsBase parent)
        {
            Version = 7;
            m_strXmlPropSheetName = "Button";
            m_xmlNode = xmlNode;

			// C# keeps any integer in an enum, so whatever number Latchable holds is written back
			// unchanged in OnSave.
			ButtonType = (ButtonType)GetPropertyInt("Latchable");

            base.Init(xmlNode, parent);
        }

        public override void OnSave(CompilerStreamWriter writer)
        {
            WriteNumericValue(GetPropertyString("Width"), writer);
            WriteNumericValue(GetPropertyString("Height"), writer);
            writer.Write(GetPropertyInt("BackColor"));
            writer.Write(GetPropertyInt("BorderColor"));
            writer.Write(GetPropertyInt("KeyCode"));
		    writer.Write((int)ButtonType);
            writer.Write(GetPropertyInt("Latched"));
            writer.Write(GetPropertyInt("SuppressBorder"));
            writer.Write(GetPropertyInt("TransparentBackground"));
            writer.Write(GetPropertyInt("Enabled"));
            writer.Write(GetPropertyInt("NoBorder"));

			// Write Proxies
            var collectWritter = new CollectionWriter(writer);
			// The proxy collection sits between NoBorder and Hotkey, so its position is part of
			// the record layout.
			collectWritter.WriteItems(_listProxies, CollectionType.Proxies);

			writer.Write(GetPropertyInt("Hotkey"));
            writer.Write(GetPropertyInt("RoundEdgeRadius"));
            // v6
            writer.Write(GetPropertyInt("FillType"));
            writer.Write(GetPropertyInt("FillColor2"));
        }

	    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
        {
            if (PlatformMgr.IsEnabled("DisableOrEnableComponents"))
            {
                writer.Write(GetPropertyInt("Disabled"));
            }
            else
            {
                writer.Write(0);
            }
            
            // The 3D style slot is read with 1 as its default.
            writer.Write(GetPropertyInt("3DStyle", 1));
        }

	    public List<ISerialize> GetProxies()
		{
			return _listProxies;
		}

        protected void CreateChildProxies()
        {
            // Invalid items collect no proxies, so their list stays empty.
            if (!IsValid) return;
            
            // Returns early once proxies have been collected, so a second call adds no duplicates.
            if (_listProxies.Count > 0) return;
            
            //Create proxies from XML
            XmlNodeList proxies = m_xmlNode.SelectNodes("Objects/Object");
            
            if (proxies == null)
                return;
            
            foreach (XmlNode proxyNode in proxies)
            {
                int jvsID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(proxyNode, "JVS-ID"));
                
                // Each child entry is only a reference; the real object is looked up by JVS-ID
                // among the children of this node's parent.
                if (jvsID >= 0 && m_xmlNode.ParentNode != null)
                {
                    XmlNode actualNode = m_xmlNode.ParentNode.SelectSingleNode(string.Format("Object[@JVS-ID={0}]", jvsID));

                    if (actualNode == null || XmlUtils.GetXmlNodeAttribute(actualNode, "Class") != "CProxy")
                        continue; //not found or Proxy Node is nested

			        var proxy = new Proxy(this, actualNode);

                    // A proxy that fails its own validity check is dropped without a log entry.
                    if (proxy.IsValid)
			            _listProxies.Add(proxy);
                }
            }            
        }
	}
}
