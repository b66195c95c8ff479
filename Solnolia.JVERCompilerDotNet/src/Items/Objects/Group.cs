/*
 * Compiles a group object from its XML node into the output stream. The constructor sets version 3
 * and the "Group" property sheet. It then looks up each nested Objects/Object entry by its JVS-ID
 * through the ObjectCompiler and keeps the valid proxy objects it finds. OnSave writes the hidden
 * flag, width, height, that proxy collection and the clip flag, in that order, and
 * OnSaveNewerProperties appends the disabled state.
 */
using System;
using System.Collections.Generic;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using System.Xml;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Utils;

using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
  public class Group : ObjectsBase
  {
    public Group(XmlNode xmlNode) : base(xmlNode)
	  {
      Version = 3;
			m_strXmlPropSheetName = "Group";

	    // The lookup runs inside the constructor, so only children that the ObjectCompiler can
	    // already resolve by ID at this point end up in the proxy list.
	    CreateChildProxies();
    }

    public override void OnSave(CompilerStreamWriter writer)
    {
      writer.Write(Hidden);

      WriteNumericValue(GetPropertyString("Width"), writer);
      WriteNumericValue(GetPropertyString("Height"), writer);

      CollectionWriter collection = new CollectionWriter(writer);

      collection.WriteItems(m_listProxies, CollectionType.Proxies);

      writer.Write(ClipsChildren);
    }

      public override void OnSaveNewerProperties(CompilerStreamWriter writer)
      {

	      // One int is written in both branches, so the record layout is the same whether or not
	      // the platform enables disabling components.
	      if (PlatformMgr.IsEnabled("DisableOrEnableComponents", false))
	      {
		      writer.Write(GetPropertyInt("Disabled"));
	      }
		else
	      {
		      writer.Write(0);
	      }

        
      }

    protected int Hidden
		{
			get => XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheet[@Name='Group']/", "Hidden").toBool() ? 1 : 0;
    }

		protected int ClipsChildren => GetPropertyString("ClipsChildren").toBool() ? 1 : 0;

    protected void CreateChildProxies()
    {
	    if (!IsValid)
	    {
		    return;
	    }

	    XmlNodeList children = m_xmlNode.SelectNodes("Objects/Object");

	    if (children == null)
	    {
		    return;
	    }

	    foreach (XmlNode child in children)
	    {
		    int refID = XmlUtils.GetXmlNodeAttribute(child, "JVS-ID").toInt();

		    // A negative JVS-ID is skipped here. An ID the compiler does not know gives a null
		    // result, and that fails the type pattern check below just as an object of another
		    // type does.
		    if (refID < 0 || m_xmlNode.ParentNode == null)
		    {
			    continue;
		    }

		    ObjectsBase childItem = ObjectCompiler.m_This.GetObjectByID(refID);

		    if (childItem is not {Type: ObjectType.eOT_Proxy})
		    {
			    continue;
		    }

		    if (!childItem.IsValid)
		    {
			    continue;
		    }

		    m_listProxies.Add(childItem);
	    }
    }

    public List<ISerialize> GetProxies() => m_listProxies;

    protected List<ISerialize> m_listProxies = new List<ISerialize>();
  }
}
