/*
 * Compiles a screen mask whose content lives in a separate XML file. The constructor only resolves
 * that file's path against the project file. Create must be called afterwards: it loads the file
 * and builds the events, proxies and the RIDs of active variables from its root.
 * CollectActiveItems turns those RIDs into tag or OPC UA items and then recurses into the proxies.
 * Save merges alarm tags into the RID list and checks the tag data rate against a platform warning
 * level. It then writes the mask record in a fixed field order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Drawing;
using Solnolia.JVERCompilerDotNet.Singletons;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.Contracts.FileUtils;
using Solnolia.JVERCompilerDotNet.Contracts;
using Solnolia.JVERCompilerDotNet.Items.Objects.Events;
using Solnolia.JVERCompilerDotNet.Items.Objects.Variables;
using Solnolia.JVERCompilerDotNet.Utils;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVERCompilerDotNet.Items.AlarmServiceCompiler;

namespace Solnolia.JVERCompilerDotNet.Items.Objects
{
  [DebuggerDisplay("RID={m_nRID}, Path={m_sFilePath}")]
  public class Mask : ObjectsBase
  {
    /// <summary>
    /// Each failure here logs 2301 and sets m_nRID to 0 instead of throwing; the mask file itself
    /// is not read until Create.
    /// </summary>
    public Mask(XmlNode xmlNode) : base(xmlNode)
    {
      XmlNode xmlPath = m_xmlNode.SelectSingleNode("PropertySheet/Property[@Name='Path']/Value");

      if (xmlPath == null)
      {
        ErrorLogger.Log(2301, RID);
        m_nRID = 0;
        return;
      }

      string path = xmlPath.InnerText;

      if (path.Length < 1)
      {
        ErrorLogger.Log(2301, RID);
        m_nRID = 0;
        return;
      }

      m_sFilePath = JetFileUtils.MakeAbsolutePath(ProjectMgr.Instance.ProjectFile, path);

    }

    /// <summary>
    /// Each failure (missing file 2303, unreadable XML 2304) logs an error, zeroes m_nRID and
    /// returns before any events or proxies are built.
    /// </summary>
    public void Create()
    {
      if (!File.Exists(m_sFilePath))
      {
        ErrorLogger.Log(2303, RID, m_sFilePath);
        m_nRID = 0;
        return;
      }

      try
      {
        m_xmlMaskDoc.Load(m_sFilePath);
      }
      catch
      {
        ErrorLogger.Log(2304, RID, m_sFilePath);
        m_nRID = 0;
        return;
      }

      // The root must be stored before the calls below, because each of them queries
      // m_xmlMaskRoot.
      m_xmlMaskRoot = m_xmlMaskDoc.DocumentElement;
      CreateMaskEvents();

      CreateProxies();
      CreateActiveTagList();
    }

    public string FilePath => m_sFilePath;

		private int SoftKeyMaskID
		{
			get
			{
				// This property and the ones that follow return a default (-1, or light gray for
				// the color) while m_xmlMaskRoot is null, that is before Create has loaded the
				// file or after loading failed.
				if (m_xmlMaskRoot == null)
				{
					return -1;
				}

				return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='General']/", "SoftKeyMask").toInt();
			}
		}

    private Color BackColor
    {
      get
      {
        if (m_xmlMaskRoot == null)
        {
          return Color.LightGray;
        }

        return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='General']/", "BackColor").toColor();
      }
    }

    private int BackGroundImage
    {
      get
      {
        if (m_xmlMaskRoot == null)
          return -1;
        return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='Image']/", "ObjectID").toInt();
      }
    }

    private int FillStyle
    {
      get
      {
        if (m_xmlMaskRoot == null)
          return -1;
        return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='FillStyle']/", "ObjectID").toInt();
      }
    }

    private int DisplayType
    {
      get
      {
        if (m_xmlMaskRoot == null)
          return -1;

        // JVER Singe Display(Classic)
        if (!ProjectMgr.Instance.IsJVERMultiDisplay)
        {
          // Classic single-display projects always get 1. Multi-display projects read DisplayType
          // and pass 1 as the fallback to toInt.
          return 1;
        }

        // JVER Multi Display
        return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='General']/", "DisplayType").toInt(1);
      }
    }

    private int ScalingAspectRatioMode
    {
      get
      {
        int defaultValue = -1;
        
        if (m_xmlMaskRoot == null)
        {
          return defaultValue;
        }

        return XmlUtils.GetXmlProperty(m_xmlMaskRoot,
          "PropertySheets/PropertySheet[@Name='General']/", "ScalingAspectRatioMode").toInt(defaultValue);
      }
    }

    /// <summary>
    /// Left empty because mask events come from the mask file through CreateMaskEvents, not from
    /// the object node.
    /// </summary>
    protected override void CreateEvents()
   {
   
   }      
   
    private void CreateMaskEvents()
    {
	    if (!IsValid)
	    {
		    return;
	    }

	    XmlNode xmlEvents = m_xmlMaskRoot.SelectSingleNode("Events");

	    if (xmlEvents == null)
	    {
		    return;
	    }

	    foreach (XmlNode xmlEvent in xmlEvents.ChildNodes)
	    {
		    Event evt = new Event(xmlEvent, this);

		    if (!evt.IsValid)
		    {
			    continue;
		    }

		    m_listEvents.Add(evt);

		    // Only OnDataChange events on Linux targets feed the active variable list.
		    if (!ProjectMgr.Instance.IsJVERLinux || evt.Name != "OnDataChange")
		    {
			    continue;
		    }

		    // Each conditional event contributes the RID of its first condition variable, if that
		    // RID is positive and not yet listed; for example, two conditions on variable 17 add
		    // 17 once.
		    foreach (Event e in evt.ConditionalEvents)
		    {
			    if (e.Condition.Variables == null || e.Condition.Variables.Count < 1)
			    {
				    continue;
			    }

			    int targetRid = e.Condition.Variables[0].RID.toInt();

			    if (targetRid <= 0)
			    {
				    continue;
			    }

			    if (m_listActiveVarSourceItems.Contains(targetRid))
			    {
				    continue;
			    }

			    m_listActiveVarSourceItems.Add(targetRid);
		    }
	    }
    }

    private void CreateProxies()
    {
      if (!IsValid)
      {
        return;
      }

      XmlNodeList proxies = m_xmlMaskRoot.SelectNodes("Components/Component");

      if (proxies != null)
      {
        foreach (XmlNode item in	proxies)
        {
          Proxy proxy = new Proxy(this, item);

         	if (proxy.IsValid)
          {
	          m_listProxies.Add(proxy);
          }
        }
      }

      // A mask keeps at most one soft key mask proxy. The first eOT_SkMask proxy stays, and every
      // further one logs 3401 and is removed. Decrementing i keeps the element that shifts into
      // slot i from being skipped.
      int nNoOfProxies = 0;
      for (int i = 0; i < m_listProxies.Count; i++)
      {
        if (m_listProxies[i] is not Proxy proxy)
          continue;
        if (proxy.ReferencedObject.Type == ObjectType.eOT_SkMask)
        {
          nNoOfProxies++;
          if (nNoOfProxies > 1)
          {
          // Mehrfach SK-Mask
          ErrorLogger.Log(3401, RID, proxy.ReferencedObject.RID);
            m_listProxies.RemoveAt(i);
            i--;
            continue;
          }

        }
      }
    }


    private void CreateActiveTagList()
    {
      // wird nicht benötigt, da die Maske die Variablen (Tags) nicht
      // selbst anfordert, sondern die Objekte innerhalb der Maske die
      // Tags von der Veriable holen.  

    }

    /// <summary>
    /// Runs only when the platform's CompilerWarning feature is on and its Level is at least 0.008;
    /// otherwise it returns without checking anything.
    /// </summary>
    private void CheckMaxNumberOfTags()
    {
      // check warning message in compilerservices
      if (!PlatformMgr.IsEnabledEx("CommServices/Feature[@Name='CompilerWarning']", false))
      {
        return;
      }

      double warningValue =
        PlatformMgr.GetNodeAttributeAsDouble("CommServices/Feature[@Name='CompilerWarning']", "Level", 0.0);

      if (warningValue < 0.008)
      {
        return;
      }

      // check global tags
      List<VarSourceTag> tags = new List<VarSourceTag>();

      // Passing null for the OPC UA list gathers only tags, both from this mask and from its
      // proxies.
      CollectActiveItems(tags, null);

      double maxSize = 0.0;
      int size = 0;

      foreach (VarSourceTag tag_item in tags)
      {
        // *** check update interval
        if (tag_item.UpdateInterval < 1)
        {
          ErrorLogger.Log(3413, RID, tag_item.Variable.RID, tag_item.Variable.Name);
          continue;
        }

        int data_length = tag_item.GetDataSize();

        if (data_length < 0)
        {
          // A negative size is counted as 1 byte, so the tag still adds to the rate.
          data_length = 1;
        }

        // Value + QS => 1Bytes + 1Bytes = 2Bytes
        size++;

        // For example, 4 bytes at interval 100 gives 0.04. Three such tags sum to 0.12, which
        // triggers the warning at Level 0.1.
        double nominal_rate = (double)data_length / tag_item.UpdateInterval.toDouble();

        // messure not TGA Key Tag
        maxSize += nominal_rate;
      }

      if (maxSize > warningValue)
      {
        // das ist eine Warnung
        WarningLogger.Log(1024, RID, size);
      }

    }

    /// <summary>
    /// RIDs up to VarTagSourceMgr.MaxID are looked up as tags; otherwise, RIDs up to
    /// VarOpcUaSourceMgr.MaxID are looked up as OPC UA items. Each item is added to its list only
    /// once, and then each Proxy entry adds its own items.
    /// </summary>
    public override void CollectActiveItems(List<VarSourceTag> listTags, List<VariableOpcUaSource> listOpcUaItems)
    {
      foreach (int item in m_listActiveVarSourceItems)
      {
        if (item > 0 && item <= VarTagSourceMgr.MaxID && listTags != null)
        {
          VarSourceTag tag = VarTagSourceMgr.GetTagFromRID(item);

          if (tag != null && !listTags.Contains(tag))
          {
            listTags.Add(tag);
          }
        }
        else if (item > 0 && item <= VarOpcUaSourceMgr.MaxID && listOpcUaItems != null)
        {
          VariableOpcUaSource opcUaItem = VarOpcUaSourceMgr.GetItemFromRID(item);

          if (opcUaItem != null && !listOpcUaItems.Contains(opcUaItem))
          {
            listOpcUaItems.Add(opcUaItem);
          }
        }
      }

      foreach (ISerialize serializeItem in m_listProxies)
      {
	      if (serializeItem is Proxy proxyItem)
	      {
		      proxyItem.CollectActiveItems(listTags, listOpcUaItems);
	      }
      }
    }

    public List<ISerialize> GetProxies() => m_listProxies;

    /// <summary>
    /// The write order is the record layout: proxies, events, back color, background image, active
    /// RID list, alarm variables, soft key mask ID, opacity, then display type, scaling mode and
    /// fill style.
    /// </summary>
    public override void Save(CompilerStreamWriter writer)
    {
      ObjectWriter objectWriter = new ObjectWriter(writer, this, 5);

      CollectionWriter collectionWriter = new CollectionWriter(writer);

	    collectionWriter.WriteItems(m_listProxies, CollectionType.Proxies);

	    collectionWriter.WriteItems(EventSerializeItems, CollectionType.Events);

	    writer.Write(BackColor.toColorRef());

      writer.Write(BackGroundImage);

      // sicherstellen das die ermittelten Tags eindeutig sind
      foreach (int nRID in AlarmEventXmlParser.ActiveTags)
      {
        if (!m_listActiveVarSourceItems.Contains(nRID))
        {
          m_listActiveVarSourceItems.Add(nRID);
        }
      }

      // wenn max. Size überschritten ist warning_message ausgeben
      CheckMaxNumberOfTags();

      // 3Q16 beginn
      if (ProjectMgr.Instance.IsJVERLinux)
      {
        // Linux targets tag the RID list as VariableItems and other targets as TagItems; an empty
        // list writes no collection at all.
        if (m_listActiveVarSourceItems.Count > 0)
        {
          collectionWriter.WriteRIDList(m_listActiveVarSourceItems, CollectionType.VariableItems, false);
        }
      }
      else
      {
	      if (m_listActiveVarSourceItems.Count > 0)
	      {
		      collectionWriter.WriteRIDList(m_listActiveVarSourceItems, CollectionType.TagItems, false);
	      }
      }
      // 3Q16 ende

	    // AlarmEvents noch hinten dran pappen
	    if (AlarmEventXmlParser.ActiveVariables.Count > 0)
	    {
		    // Alarm variables follow as a second VariableItems collection, again only when the
		    // list is not empty.
		    collectionWriter.WriteRIDList(AlarmEventXmlParser.ActiveVariables, CollectionType.VariableItems, false);
	    }

      writer.Write(SoftKeyMaskID);

      SaveOpacity(writer);

      OnSaveNewerProperties(writer);

      objectWriter.Close();
    }

    public override void OnSaveNewerProperties(CompilerStreamWriter writer)
    {
      writer.Write(DisplayType);
      writer.Write(ScalingAspectRatioMode);
	    writer.Write(FillStyle);
    }

    private string m_sFilePath = "";

    /// <summary>
    /// Holds the loaded mask file; m_xmlMaskRoot points at its document element once Create has
    /// loaded it.
    /// </summary>
    private XmlDocument m_xmlMaskDoc = new XmlDocument();

    private XmlElement m_xmlMaskRoot;

    /// <summary>
    /// Filled by CreateProxies; CollectActiveItems recurses only into the entries that are Proxy
    /// objects.
    /// </summary>
    private List<ISerialize> m_listProxies = new List<ISerialize>();
  }


}
