/*
 * Builds a browsable tree of tag database items and turns a selection of them into XML for drag
 * and drop. When a TagDbDataModel is created or reloaded, it builds a root TagDbDataNode from the
 * file's scope root; each node's constructor recursively builds its children and registers itself
 * with the model through AddNode. During a reload, AddNode uses the expanded node ids and selected
 * node id saved before the rebuild to restore those states on matching new nodes.
 * CreateDragDropData writes every selected node twice, once in the old flattened layout and once
 * in the newer per-node layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using Solnolia.Common.Components.TagDBDataTypes;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ProductVersionInfo;
using Solnolia.Common.Contracts.TagDB;
using Solnolia.Common.JetViewSystem;
using Solnolia.Common.JetViewSystem.TagDbFile;
using Solnolia.JVWorkspaceModel.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using System.ComponentModel;

namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
  public sealed class TagDbDataModel : BaseDataModel
  {    
    private List<TagDbDataNode> m_tagDbNodes=null;
    /// <summary>
    /// These fields hold the expanded and selected ids only while DoReload rebuilds the tree, so
    /// that AddNode can restore those states.
    /// </summary>
    private List<string> m_listPreviosExpandedNodes;
    private string m_PreviousSelectedNodeLink;
    private TagDbDataNode m_SelectedNode;

    public TagDbDataModel(JVProjectItem project, TagDBFile tagDbFile)
      : base(project, DataModelType.TagDb)
    {
      TagDbFile = tagDbFile;
      RootNode = null;
      FirstChildOfRootNode = null;

      if (!tagDbFile.CanUseJDEItems()) { return; }

      Name = tagDbFile.Name;
      RootNode = new TagDbDataNode(0, tagDbFile.ScopeRoot, this);
      
      // When the underlying file reloads, the model only asks for a reload through RequestReload
      // and does not rebuild itself here.
      tagDbFile.Reloaded += (sender, args) =>
      {        
        if (RequestReload != null)
        {
          RequestReload();
        }
      };
    }

    public TagDBFile TagDbFile { get; set; }

    public List<TagDbDataNode> TagDBNodes => m_tagDbNodes;

    public TagDbDataNode RootNode { get; private set; }

    public override void DoReload(BaseDataNode currentSelectedDataNode)
    {
      IsDataLoaded = false;
      RootNode = null;
      FirstChildOfRootNode = null;
      Name = TagDbFile.Name;
      m_SelectedNode = null;

      // Keep expanded nodes 
      m_listPreviosExpandedNodes = GetExpandedNodeIdList();
      m_PreviousSelectedNodeLink = currentSelectedDataNode != null ? currentSelectedDataNode.UniqeId : "";
      ResetExpandedNodes();

      m_tagDbNodes = null;

      if (!TagDbFile.CanUseJDEItems())
      {
        return;
      }

      // Ids restart from the beginning, so the rebuilt tree is numbered afresh and not continued
      // from the previous build.
      ResetNextId();

      RootNode = new TagDbDataNode(0, TagDbFile.ScopeRoot, this);
     
      // Once construction is done the saved states are no longer needed; clearing them stops later
      // AddNode calls from reapplying them.
      m_listPreviosExpandedNodes = null;
      m_PreviousSelectedNodeLink = null;
     
      // m_SelectedNode is set only if AddNode found a new node whose id matches the previously
      // selected one; in that case the view is told to select it.
      if (m_SelectedNode != null)
      {
        if (ChangeSelectedNode != null)
        {
          ChangeSelectedNode(m_SelectedNode);
        }
        m_SelectedNode = null;
        IsDataLoaded = true;
      }
    }

    public void AddNode(TagDbDataNode node)
    {
      if (m_tagDbNodes == null)
      {
        m_tagDbNodes = new List<TagDbDataNode>();
      }
      m_tagDbNodes.Add(node);

      // Nodes with an empty link are never re-expanded, because the id they would be matched on is
      // their link.
      if (m_listPreviosExpandedNodes != null && !string.IsNullOrEmpty(node.TagDbLink))
      {
        if (m_listPreviosExpandedNodes.Contains(node.UniqeId))
        {
          node.IsExpanded = true;
        }
      }
      if (!string.IsNullOrEmpty(m_PreviousSelectedNodeLink))
      {
        if (m_PreviousSelectedNodeLink == node.UniqeId)
        {
          m_SelectedNode = node;
          // The saved link is cleared after the first match, so only one node can become the
          // selected node.
          m_PreviousSelectedNodeLink = null;
        }
      }
    }

    public static string CreateKey(JVProjectItem project, TagDBFile tagDbFile)
    {
      if (project == null || tagDbFile == null) { return null; }

      // Paths are lowercased and forward slashes become backslashes, so "C:/Proj/Tags.xml" and
      // "c:\proj\tags.xml" both give "<guid>|c:\proj\tags.xml" and map to the same model.
      return project.Guid.ToString() + "|" + tagDbFile.FullFilePath.ToLower().Replace('/', '\\');
    }

    public override string CreateDragDropData(List<BaseDataNode> nodes)
    {
      // An empty or null selection gives an empty string instead of an XML document.
      if (nodes == null || nodes.Count < 1){    return "";  }

      StringWriter stringWriterLib = new StringWriter();
      XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriterLib);

      try
      {
        // The root element holds the namespace, the process id, project details when a project is
        // set, the version, and a hardware flag; after these come the two item lists.
        xmlTextWriter.WriteStartElement(ResXML.JDEITEMROOT);

        //SymPrjNameSpace
        xmlTextWriter.WriteAttributeString(ResXML.JDEPROJECTNAMESPACE, TagDbFile.JetSymProjectNamespace);

        // Set current PID
        xmlTextWriter.WriteAttributeString(ResXML.PROCESSID,Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture));

        // Check if it's a JVS project or not
        var jvsProject = this.JVProjectItem;
        if (jvsProject != null)
        {
          var projectName = Path.GetFileNameWithoutExtension(jvsProject.ItemPath);
          xmlTextWriter.WriteAttributeString(ResXML.JVSPROJECTNAME, projectName ?? string.Empty);
          xmlTextWriter.WriteAttributeString(ResXML.JVSPROJECTFULLPATH, jvsProject.ItemPath);
          xmlTextWriter.WriteAttributeString(ResXML.JVSPROJECTGUID, jvsProject.Guid.ToString());
        }
        
        xmlTextWriter.WriteAttributeString(ResXML.VERSION, ProductInfo.Current.VersionString(2));

        // Add CONTAINSHARDWARE flag if there is a valid HW item 
        if (TagDbFile.JVTagDBHardwareItem != null && TagDbFile.JVTagDBHardwareItem.IsValid)
        {
          xmlTextWriter.WriteAttributeString(ResXML.CONTAINSHARDWARE, "1");
        }

      {
        // The first list uses the old layout, in which composite items are flattened into their
        // leaf items.
        xmlTextWriter.WriteStartElement(ResXML.JDEITEMLIST);
        foreach (var node in nodes)
        {
          var item = node as TagDbDataNode;
          if (item != null)
          {
            item.WriteDragDropData(xmlTextWriter, true);
          }
        }
      }
        xmlTextWriter.WriteEndElement();

      {
        // The second list repeats the same nodes in the new layout, with one element per node.
        // Nodes that are not TagDbDataNode are skipped in both lists.
        xmlTextWriter.WriteStartElement(ResXML.JDEITEMLIST2);
        foreach (var node in nodes)
        {
          var item = node as TagDbDataNode;
          if (item != null)
          {
            item.WriteDragDropData(xmlTextWriter, false);
          }
        }
      }
        xmlTextWriter.WriteEndElement();

        xmlTextWriter.WriteEndElement();

        xmlTextWriter.Flush();
      }
      catch (Exception e)
      {
        // On an error the exception is only traced, and whatever XML was written up to that point
        // is still returned.
        Trace.WriteLine(e.ToString());
      }
      finally
      {
        xmlTextWriter.Close();
      }
      return stringWriterLib.ToString();
    }
  }

  public sealed class TagDbDataNode : BaseDataNode
  {
    private readonly List<TagDbDataNode> m_children;
    private readonly StxBaseItem m_stxItem;

    public TagDbDataModel Model => m_DataModel as TagDbDataModel;

    public string DragInfo => FullName;
    
    public string TagDbLink { get; set; }

    public override string UniqeId => TagDbLink;

    public string Address { get; set; }

    public string Type { get; set; }

    public int Size { get; set; }

    public Int32 RawAddress { get; set; }

    public string AccessType { get; set; }

    public StxBaseItem StxItem => m_stxItem;

    public List<TagDbDataNode> Children => m_children;

    /// <summary>
    /// Building a node also builds its whole subtree, so constructing the root creates the entire
    /// tree and registers each displayable node with the model.
    /// </summary>
    public TagDbDataNode(int nParentId, StxBaseItem stxItem, TagDbDataModel model)
      : base(model)
    {
      m_children = new List<TagDbDataNode>();

      if (model == null || model.TagDbFile == null) 
      { 
        // Without a model or file, the node stays empty with Id 0 and has no children.
        return;  
      }
      
      Id = model.GetNextId();
      ParentId = nParentId;
      Name = "";
      FullName = "";
      TagDbLink = "";
      Address = "";
      Type = "";
      Size = 0;
      RawAddress = 0;
      AccessType = "";
      m_stxItem = stxItem;
     
      if (m_stxItem == null) { return;}

      // If the item cannot be computed, the node keeps the default values it was just given, is
      // not registered, and gets no children.
      if (!m_stxItem.ComputeItem()) { return;}

      Name = m_stxItem.DisplayName;
      FullName = m_stxItem.FullName;
      TagDbLink = model.TagDbFile.JetSymProjectNamespace + "." + m_stxItem.GetTagDBLink(false);

      RawAddress = m_stxItem.AbsoluteRegisterAddress;
      var address = RawAddress;

      if (m_stxItem.StxAccessType == StxAccessType.RL)
      {
        IStxMemoryItem memoryItem = model.TagDbFile.StxMemoryItem;
        // RL items have their register address recalculated from memory when the file has a memory
        // item; otherwise the raw address is kept.
        memoryItem?.CalcAbsoluteMemoryToRegisterAddress(m_stxItem, out address);
      }

      var boolItem = m_stxItem as StxBoolItem;
      if (boolItem != null)
      {
        // Bool items add their bit, so address 100 with bit 3 becomes "100.3".
        Address = address.ToString(CultureInfo.InvariantCulture) + "." + boolItem.RegisterBit;
      }
      else
      {
        Address = address.ToString(CultureInfo.InvariantCulture);              
      }
      // Only a plain "-1" is blanked; a bool item at -1 would keep a text such as "-1.3".
      if (Address.Equals("-1"))
      {
        Address = "";
      }        
      
      Type = m_stxItem.TypeName;
      Size = m_stxItem.Size;

      // Access types other than the four listed keep an empty AccessType.
      switch (m_stxItem.StxAccessType)
      {
        case StxAccessType.VL:
          {
            AccessType = "%VL";
            break;
          }
        case StxAccessType.RL:
          {
            AccessType = "%RL";
            break;
          }
        case StxAccessType.DMDP:
          {
            AccessType = "DMDP";
            break;
          }
        case StxAccessType.Located:
          {
            AccessType = "Located";
            break;
          }
      }
      
      // Only typed items with a display name are registered in the model's flat list and checked
      // against the saved expanded and selected states.
      if (stxItem.StxType != StxItemType.none && !string.IsNullOrEmpty(Name))
      {
        model.AddNode(this);
      }

      foreach (StxBaseItem subItem in m_stxItem.GetChildren())
      {
        // Each child's whole subtree is built before the namespace check below, so a namespace
        // nested inside that child can set FirstChildOfRootNode first.
        var node = new TagDbDataNode(Id, subItem, model);
        if (stxItem.TypeName.Equals("namespace") && model.FirstChildOfRootNode == null)
        {
          model.FirstChildOfRootNode = node;
        }
        m_children.Add(node);
      }
    }

    protected override void OnInitChildren() {}

    public void WriteDragDropData(XmlTextWriter xmlTextWriter, bool oldFormat)
    {
      // ComputeItem is called again here, and nothing is written for an item that cannot be
      // computed.
      if (!m_stxItem.ComputeItem()) { return; }

      if (oldFormat)
      {
        WriteDndXmlFromNode(xmlTextWriter, m_stxItem);
        return;
      }

      xmlTextWriter.WriteStartElement(ResXML.TAGDBITEM);

      // m_stxItem.ComputeItem() was already called in in TagDbDataNode ctor
      var childstr = m_stxItem.GetTagDBLink(false);
      var tagStr = Model.TagDbFile.JetSymProjectNamespace + "." + childstr;
      xmlTextWriter.WriteAttributeString(ResXML.NAME, childstr);
      xmlTextWriter.WriteAttributeString(ResXML.TREEPATH, tagStr);
      xmlTextWriter.WriteAttributeString(ResXML.JETDATATYPE, ((int)m_stxItem.toJet32Type()).ToString(CultureInfo.InvariantCulture));

      // Check for pointer flag
      var stringXml = m_stxItem as StxStringItem;
      // The three pointer checks set the same attribute; an item matches at most one of them only
      // if its types do not overlap.
      if (stringXml != null && stringXml.IsPointer)
      {
        xmlTextWriter.WriteAttributeString(ResXML.ISPOINTER, "1");
      }
      var floatXml = m_stxItem as StxFloatItem;
      if (floatXml != null && floatXml.IsPointer)
      {
        xmlTextWriter.WriteAttributeString(ResXML.ISPOINTER, "1");
      }
      var intXml = m_stxItem as StxIntItem;
      if (intXml != null && intXml.IsPointer)
      {
        xmlTextWriter.WriteAttributeString(ResXML.ISPOINTER, "1");
      }

      // Array items also record their element type and whether they can be shown in a grid or an
      // XY graph.
      if (m_stxItem is StxArrayItem)
      {
        var arrayType = m_stxItem.GetArrayFieldType();
        xmlTextWriter.WriteAttributeString(ResXML.ARRAYFIELDJET32DATATYPE, ((int)arrayType).ToString(CultureInfo.InvariantCulture));

        var range = new JVGridRange(0, 0, 1, 1);
        if (m_stxItem.IsGridCompatibleArray(range)
            || m_stxItem.IsArrayOfStructAndIsGridCompatible(range))
        {
          xmlTextWriter.WriteAttributeString(ResXML.ISARRAYGRIDCOMPATIBLE, "1");
        }

        if (m_stxItem.IsXYGraphCompatible())
        {
          xmlTextWriter.WriteAttributeString(ResXML.ISARRAYXYGRAPHCOMPATIBLE, "1");
        }
      }

      xmlTextWriter.WriteEndElement();
    }

    /// <summary>
    /// Composite items write nothing for themselves; the method recurses into their children, so
    /// only leaf items come out as elements named by their full namespaced link.
    /// </summary>
    private void WriteDndXmlFromNode(XmlTextWriter writer, StxBaseItem item)
    {
      if (writer == null || item == null) { return; }

      var compositeItem = item as StxCompositeBaseItem;

      if (compositeItem == null)
      {
        var tagdbLink = Model.TagDbFile.JetSymProjectNamespace + "." + item.GetTagDBLink(false);

        // tagdbLink always has at least the "." separator, so this check never returns early.
        if (string.IsNullOrEmpty(tagdbLink)) { return; }
        
        writer.WriteStartElement(ResXML.TAGDBITEM);
        writer.WriteAttributeString(ResXML.NAME, tagdbLink);

        // Check for pointer flag
        var stringXml = item as StxStringItem;
        if (stringXml != null && stringXml.IsPointer)
        {
          writer.WriteAttributeString(ResXML.ISPOINTER, "1");
        }
        var floatXml = item as StxFloatItem;
        if (floatXml != null && floatXml.IsPointer)
        {
          writer.WriteAttributeString(ResXML.ISPOINTER, "1");
        }
        var intXml = item as StxIntItem;
        if (intXml != null && intXml.IsPointer)
        {
          writer.WriteAttributeString(ResXML.ISPOINTER, "1");
        }

        writer.WriteEndElement();
        return;
      }

      foreach (var child in compositeItem.Children)
      {
        WriteDndXmlFromNode(writer, child as StxBaseItem);
      }
    }       
  }
}
