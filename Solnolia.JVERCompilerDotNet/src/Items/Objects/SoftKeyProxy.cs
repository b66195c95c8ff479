/*
 * Compiles a soft key proxy that points at one referenced object. The constructor reads the tab
 * index and designator from the component XML. It then resolves the first nested object by its
 * JVS-ID and stores that object as its only child. Save writes the referenced RID, tab index,
 * designator and opacity.
 */
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.JVERCompilerDotNet.Utils;

using System;
using System.Xml;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
  public class SoftKeyProxy : ObjectsBase
	{
    public SoftKeyProxy(ObjectsBase parent, XmlNode node) : base(node)
    {
      m_Type = ObjectType.eOT_SkMaskProxy;


      _tabIndex = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheets/PropertySheet[@Name='General']/", "TabIndex").toInt();
      _designator = XmlUtils.GetXmlProperty(m_xmlNode, "PropertySheets/PropertySheet[@Name='Proxy']/", "SoftkeymaskDesignatorNo").toInt();

      XmlNode xmlRef = node.SelectSingleNode("Objects/Object");

      if (xmlRef == null)
      {
        ErrorLogger.Log(2503, parent.RID);
        return;
      }

      // The proxy takes the referenced object's ID as its own RID. An unknown ID logs 2504 and
      // zeroes that RID, while a missing reference logs 2503 and leaves the RID as it was.
      m_nRID = XmlUtils.GetXmlNodeAttribute(xmlRef, "JVS-ID").toInt();

      ObjectsBase refObj = ObjectCompiler.This.GetObjectByID(m_nRID);

      if (refObj == null)
      {
        ErrorLogger.Log(2504, parent.RID, m_nRID);
        m_nRID = 0;
        return;
      }

      m_listChilds.Add(refObj);
    }

    public override void Save(CompilerStreamWriter writer)
    {
      ObjectWriter objectWriter = new ObjectWriter(writer, this, Version);

      // Relies on the constructor having found the referenced object, since only then does
      // m_listChilds hold an entry.
      writer.Write(m_listChilds[0].RID);
      writer.Write(_tabIndex);
      writer.Write(_designator);

      SaveOpacity(writer);

      OnSaveNewerProperties(writer);

      objectWriter.Close();
    }

    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
    {

    }

    private readonly int _tabIndex = -1;
    private readonly int _designator = -1;  // designator

  }
}
