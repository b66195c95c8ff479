/*
 * Serializes a soft key together with its proxies, events and dynamics. Unlike the other items
 * here, it overrides Save itself: an ObjectWriter opened at the start and closed at the end frames
 * the record. In between come the background color, key code, the proxy and event collections, an
 * optional user level, hotkey, opacity and the newer properties. The constructor gathers proxies
 * by matching child JVS-IDs to sibling objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
	public class SoftKey : ObjectsBase
	{
	    /// <summary>
	    /// Initialized at declaration, so the list exists when the constructor body calls
	    /// CreateChildProxies.
	    /// </summary>
	    protected List<ISerialize> ListProxies = new List<ISerialize>();

	    public SoftKey(XmlNode xmlNode) : base(xmlNode)
		{
		    Version = 4;
		    m_strXmlPropSheetName = "SoftKey";
		    CreateChildProxies();
		}
		
		public override void Save(CompilerStreamWriter writer)
		{
			var objectWriter = new ObjectWriter(writer, this, Version);
			// BackColor is parsed into a Color and then written as a color reference value.
			writer.Write(JVConvert.toColorRef(BackColor));
			writer.Write(KeyCode);

            var collectWritter = new CollectionWriter(writer);
            collectWritter.WriteItems(ListProxies, CollectionType.Proxies);
            collectWritter.WriteItems(EventSerializeItems, CollectionType.Events);

			// When there is no user level, nothing is written for it.
			if (UserLevel != null) UserLevel.Save(writer);

			writer.Write(Hotkey);
			this.SaveOpacity(writer);
			this.OnSaveNewerProperties(writer);
			// Close follows every write, including the newer properties, so all of them fall
			// inside the record opened at the start.
			objectWriter.Close();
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
			var collectWritter = new CollectionWriter(writer);
			// The dynamics collection follows the Disabled slot in the newer properties section.
			collectWritter.WriteItems(m_listDynamics, CollectionType.Dynamics);
		}

	    protected List<ISerialize> ProxySerializeItems
		{
			get
			{
				// A new list is built on each access, so changing it does not affect ListProxies.
				var listProxies = new List<ISerialize>();
				
				foreach (Proxy proxyItem in ListProxies)
				{
					listProxies.Add(proxyItem);
				}
				
				return listProxies;
			}
		}

		protected Int32 KeyCode
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='SoftKey']/", "KeyCode"));
			}
		}

		public Color BackColor
		{
			get
			{
				return JVConvert.toColor(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='SoftKey']/", "BackColor"));
			}
		}

		protected Int32 Hotkey
		{
			get
			{
				return JVConvert.toInt(XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='SoftKey']/", "Hotkey"));
			}
		}

		protected void CreateChildProxies()
        {
            if (!IsValid) return;

            //Create proxies from XML
            XmlNodeList proxies = m_xmlNode.SelectNodes("Objects/Object");
            
            if (proxies == null)
                return;
            
            foreach (XmlNode proxyNode in proxies)
            {
                int jvsID = JVConvert.toInt(XmlUtils.GetXmlNodeAttribute(proxyNode, "JVS-ID"));
                
                if (jvsID >= 0 && m_xmlNode.ParentNode != null)
                {
                    XmlNode actualNode = m_xmlNode.ParentNode.SelectSingleNode(String.Format("Object[@JVS-ID={0}]", jvsID));

                    // Any sibling with the matching JVS-ID is used, whatever its Class, unlike the
                    // CProxy check in ContainerButton.
                    if (actualNode == null)
                        continue; //not found

			        var proxy = new Proxy(this, actualNode);

                    if (proxy.IsValid)
			            ListProxies.Add(proxy as ISerialize);
                }
            }            
        }

    }
}
