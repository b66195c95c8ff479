/*
 * Holds the project's controller items under one tree node and keeps them in step with the
 * HardwareList element beneath the node's XML element. AddController creates a Hardware element
 * and its JVControllerItem together, and removes both again if saving fails. DeleteController
 * detaches both after checking that they belong together. The lookup methods scan Items in order
 * and return the first hit or null.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Properties;

namespace Solnolia.JVWorkspaceModel.Hardware
{
  [ComVisible(false)]
  public class JVControllerListItem : JVWorkspaceItemBase
  {
    public JVControllerListItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement ParentXmlNode)
      : base(parent, sFilePath, ParentXmlNode, WorkspaceItemType.HardwareListItem)
    {
    }

    /// <summary>
    /// Always shows the localised list type name; assignments are ignored.
    /// </summary>
    public override string Name
    {
      get
      {
        return Resources.ControllerListItemTypeName;
      }
      set
      {
      }
    }

    /// <summary>
    /// Compares ControllerData.ControllerName ignoring case, so "CTRL" finds "ctrl".
    /// </summary>
    public JVControllerItem GetByName(string sName)
    {
      foreach (JVControllerItem item in Items)
      {
        if (item.ControllerData.ControllerName.Equals(sName, StringComparison.OrdinalIgnoreCase))
          return item;
      }
      return null;
    }

    public JVControllerItem GetByGuid(Guid guidController)
    {
      foreach (JVControllerItem item in Items)
      {
        if (item.Guid == guidController)
          return item;
      }
      return null;
    }
    #region GetByTagDBLink



    /// <summary>
    /// sTagDBLink must be in the format a.b.c (with a.b.c.d) also allowed.
    /// </summary>
    /// <returns>NULL if not found</returns>
    public JVControllerItem GetByTagDBLink(string sTagDBLink)
    {
      if (string.IsNullOrEmpty(sTagDBLink))
        return null;

      // There may be a data source object here,but the conversation to a constant take a very
      // long time, because there are much controller in the LINQ Data Moduloe and the check needs a long time.
      // So we decide to search for the controller in the Controller objct list.
      
      string[] saDataPathToSearch = sTagDBLink.Trim().Split('.');
      // The search text is trimmed and split on dots; a whitespace-only string yields one empty
      // segment and finds nothing.
      if ((saDataPathToSearch.Length == 1) && (string.IsNullOrEmpty(saDataPathToSearch[0])))
        return null;

      // A controller matches when its dotted TagDB link is a segment-by-segment prefix of the
      // searched path, ignoring case: link a.b matches a.b and a.b.c, but not a.bc or a. The first
      // match in Items order wins, even if a later controller has a longer matching link.
      foreach (JVControllerItem controllerItem in Items)
      {
        if (controllerItem.ControllerData == null || string.IsNullOrEmpty(controllerItem.ControllerData.TagDBLink))
          continue; // not a controller that has a TagDB Link

        string[] sa_iControllerTagDBPath = controllerItem.ControllerData.TagDBLink.Split('.');
        if (sa_iControllerTagDBPath.Length > saDataPathToSearch.Length)
          continue; // controller path is longer than data path
        bool b_IsOK = true;
        for (int i = 0; i < sa_iControllerTagDBPath.Length; i++)
        {
          // An empty segment, as in a..b, rules the controller out.
          if (string.IsNullOrEmpty(sa_iControllerTagDBPath[i].Trim()))
          {
            // somwething is wrong with this controller path
            b_IsOK = false;
            break;
          }
          if (!sa_iControllerTagDBPath[i].Equals(saDataPathToSearch[i], StringComparison.OrdinalIgnoreCase))
          {
            b_IsOK = false;
            break;
          }
        }

        if (b_IsOK)
          return controllerItem;
      }

      return null;
    }
    #endregion GetByTagDBLink

    public JVControllerItem AddController(string controllerName, JVCommServiceTemplate commServiceTemplate)
    {
      // The HardwareList element is created when missing; without an owner document nothing is
      // created and null is returned.
      XmlNode hl = ParentXmlNode.SelectSingleNode("HardwareList");
      XmlDocument parentXmlDoc = ParentXmlNode.OwnerDocument;
      if (hl == null && parentXmlDoc != null)
      {
        hl = parentXmlDoc.CreateElement("HardwareList");
        ParentXmlNode.AppendChild(hl);
      }

      if (parentXmlDoc == null) 
        return null;

      XmlNode newNode = parentXmlDoc.CreateElement("Hardware");
      hl.AppendChild(newNode);

      JVControllerItem newCtrl = new JVControllerItem(this, "", newNode as XmlElement);
      newCtrl.InitNew(commServiceTemplate, controllerName);

      // The item joins Items before saving so that, on failure, both the list entry and the XML
      // element are removed before the wrapped exception is thrown.
      Items.Add(newCtrl);
      try
      {
        // DoSave writes attributes and properties into the new element, and only then does
        // OnItemLoaded announce the item to the model.
        newCtrl.DoSave(newNode);
        Model.Instance.OnItemLoaded(newCtrl);
      }
      catch (Exception ex)
      {
        Items.Remove(newCtrl);
        hl.RemoveChild(newNode);

        Model.Instance.TraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, 0, string.Format("Cannot add controller '{0}'", controllerName));

        throw new Exception("Error adding new controller", ex);
      }

      return newCtrl;
    }

    public void DeleteController(JVControllerItem controllerItem)
    {
      if (controllerItem == null)
        return;

      // All checks run before anything changes: the item must be listed, must have an element, and
      // that element must be a direct child of this list's HardwareList.
      if (!Items.Contains(controllerItem))
        throw new ApplicationException(string.Format("Controller '{0}' is not in list of controllers.", controllerItem.Name));

      XmlNode n = controllerItem.ParentXmlNode;
      if (n == null)
        throw new ApplicationException(string.Format("Controller '{0}' has no root-node.", controllerItem.Name));

      XmlNode parent = ParentXmlNode.SelectSingleNode("HardwareList");
      if (parent == null)
        throw new ApplicationException("Invalid XML-Document in HardwareList.");
      if (n.ParentNode != parent)
        throw new ApplicationException(string.Format("Invalid XML-Document in HardwareList Controller '{0}' is not element of Hardware-List.", controllerItem.Name));

      parent.RemoveChild(n);
      Items.Remove(controllerItem);

      // Saving happens after the element is detached, so the data is written into the removed node
      // and not into the workspace document.
      controllerItem.DoSave(n);
    }
  }

}
