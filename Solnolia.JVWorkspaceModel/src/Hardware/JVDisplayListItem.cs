/*
 * Keeps the project's display items under one tree node, with one active and one extended display
 * each held by reference. AddDisplayDirectly builds a Hardware element with Name, ServiceID and an
 * empty Properties child inside HardwareList. It wraps the element in a JVDisplayItem and,
 * depending on the display type, makes it the active or the extended display. Setting
 * ActiveDisplay raises PropertyChanged, then ActiveDisplayChanged with the old and new values.
 * Display items ask this list whether they are active or extended.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common;
using Solnolia.JVWorkspaceModel.Properties;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;

namespace Solnolia.JVWorkspaceModel.Hardware
{
  #region class JVDeviceItem

  #region class JVDeviceListItem
  [ComVisible(false)]
  public sealed class JVDisplayListItem : JVFileItem
  {
    #region private class members
    private JVDisplayItem _activeDisplay;

    private JVDisplayItem _extendedDisplay;
    #endregion use declarations

    #region event ActiveDisplayChanged
    public event EventHandler<ChangeActiveDisplayEventArgs> ActiveDisplayChanged;
    #endregion event ActiveDisplayChanged

    #region properties
    public JVDisplayItem ActiveDisplay
    {
      get { return _activeDisplay; }
      set
      {
        // Reassigning the same instance raises no events; the field changes before the events, so
        // handlers already read the new display.
        if (ReferenceEquals(_activeDisplay, value))
          return;

        JVDisplayItem oldActiveDisplay = _activeDisplay;
        _activeDisplay = value;
        RaisePropertyChanged("ActiveDisplay");

        // raise event
        var handler = ActiveDisplayChanged;
        if (handler != null)
          handler(this, new ChangeActiveDisplayEventArgs(oldActiveDisplay, _activeDisplay));
      }
    }
    public JVDisplayItem ExtendedDisplay
    {
      get { return _extendedDisplay; }
      set
      {
        // A change of the extended display raises only PropertyChanged, never
        // ActiveDisplayChanged.
        if (ReferenceEquals(_extendedDisplay, value))
          return;

        _extendedDisplay = value;
        RaisePropertyChanged("ExtendedDisplay");
      }
    }
    #endregion properties

    #region Konstruktor
    public JVDisplayListItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement parentXmlNode)
      : base(parent, sFilePath, parentXmlNode, WorkspaceItemType.DisplayListItem)
    {
      Name = Resources.DisplayListItemTypeName;
    }
    #endregion Konstruktor
    #region Methods
    public bool IsActiveDisplay(JVDisplayItem displayItem)
    {
      return (ReferenceEquals(_activeDisplay, displayItem));
    }

    public JVDisplayItem FindDisplayByName(string displayName)
    {
      foreach (JVWorkspaceItemBase item in Items)
      {
        // Case-sensitive name match; the first item with that name is returned, or null when that
        // item is not a JVDisplayItem.
        if (item.Name == displayName)
          return item as JVDisplayItem;
      }
      return null;
    }


    /// <summary>
    /// newDisplay is null when the list element has no owner document, and then nothing is created.
    /// </summary>
    public void AddDisplayDirectly(JVDisplayTemplate displayTemplate, string newDisplayName, JVDisplayType displayType, out JVDisplayItem newDisplay)
    {
      string devServiceID_RelativePath = displayTemplate.ServiceID_RelativePath;

      XmlNode hl = ParentXmlNode.SelectSingleNode("HardwareList");

      // create node "HardwareList" if doesn't exist
      if (hl == null)
      {
        if (ParentXmlNode.OwnerDocument == null)
        {
          newDisplay = null;
          return;
        }
        hl = ParentXmlNode.OwnerDocument.CreateElement("HardwareList");
        ParentXmlNode.AppendChild(hl);
      }

      // create structure display
      if (ParentXmlNode.OwnerDocument == null)
      {
        newDisplay = null;
        return;
      }
      XmlNode newNode = ParentXmlNode.OwnerDocument.CreateElement("Hardware");

      if (hl != null)
      {
        hl.AppendChild(newNode);
      }

      XmlUtils.WriteAttribute(newNode, "Name", newDisplayName);
      XmlUtils.WriteAttribute(newNode, "ServiceID", devServiceID_RelativePath);
      XmlNode dps = ParentXmlNode.OwnerDocument.CreateElement("Properties");
      newNode.AppendChild(dps);

      newDisplay = new JVDisplayItem(this, "", newNode as XmlElement);
      newDisplay.InitNew(displayTemplate, newDisplayName);

      // Add node (device) to the internal data structure
      Items.Add(newDisplay);

      // Register resources for resource manager
      if (displayType == JVDisplayType.Active)
      {
        // Only active displays are registered with the project's resource manager, and this
        // happens before OnItemLoaded announces the item.
        Project.ResourceManager.AddDisplay(newDisplay);
      }

      Model.Instance.OnItemLoaded(newDisplay);

      // Display types other than Active and Extended are added to Items without becoming the
      // active or extended display.
      if (displayType == JVDisplayType.Active)
      {
        ActiveDisplay = newDisplay;
      }
      else if (displayType == JVDisplayType.Extended)
      {
        PlatformIdentification.IsMultiDisplayPlatform(PlatformType);

        ExtendedDisplay = newDisplay;
      }
    }

    /// <summary>
    /// Returns an empty string, not null, when no item has the Guid.
    /// </summary>
    public string GetDisplayNameByGuid(Guid guid)
    {
      foreach (JVWorkspaceItemBase item in Items)
      {
        if (item != null)
        {
          if (item.Guid.Equals(guid))
            return item.Name;
        }
      }
      return string.Empty;
    }

    public JVDisplayItem GetByGuid(Guid guidDisplay)
    {
      foreach (JVDisplayItem item in Items)
      {
        if (item.Guid == guidDisplay)
          return item;
      }
      return null;
    }
    #endregion Methods
  }
  #endregion class JVDeviceListItem
  #endregion class JVDeviceItem
}
