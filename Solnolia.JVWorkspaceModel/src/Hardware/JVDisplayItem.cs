/*
 * Represents one display device as a workspace tree item whose data live in a Hardware XML
 * element. Load reads its name, Guid and ServiceID path; for entries without a ServiceID attribute
 * it falls back to the .jvd file beside the project. InitNew fills a new display from a template.
 * Whether the display is active or extended is asked of the parent JVDisplayListItem.
 * UpdateJVERSystemFileWithKeyboardLayout copies the template's keyboard and numpad layout IDs into
 * a runtime system file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Display;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceModel.Hardware
{
  #region class JVDeviceItem
  public sealed class JVDisplayItem : JVWorkspaceItemBase
  {


    /// <summary>
    /// Key for the display template lookup in JVDisplayTemplates.
    /// </summary>
    public string ServiceID_RelativePath { get; set; }

    /// <summary>
    /// False when the parent is not a JVDisplayListItem; object identity, not name, decides.
    /// </summary>
    public bool IsActiveDisplay
    {
      get
      {
        var pDispList = Parent as JVDisplayListItem;
        return pDispList != null && pDispList.IsActiveDisplay(this);
      }
    }

    public bool IsExtendedDisplay
    {
      get
      {
        var displayListItem = Parent as JVDisplayListItem;
        return displayListItem != null && ReferenceEquals(displayListItem.ExtendedDisplay, this);
      }
    }

    public JVDisplayItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement parentXmlNode)
      : base(parent, sFilePath, parentXmlNode, WorkspaceItemType.DisplayItem)
    {
      // Placeholder until Load or InitNew assigns the real name.
      Name = "<unknown device name>";
    }

    public void SetDisplayName(string newName)
    {
      Name = newName;

      // The notification uses the XML Name constant as the property name.
      RaisePropertyChanged(ResXML.NAME);
    }

    public void Load()
    {
      if (ParentXmlNode == null || ParentXmlNode.Name != ResXML.HARDWARE)
        throw new ApplicationException("Invalid device node");

      Name = XmlUtils.ReadAttribute(ParentXmlNode, ResXML.NAME);
      Guid devGuid;
      // A missing or unparsable GUID is replaced by a fresh one; unlike the controller, this does
      // not mark the project modified.
      if (!Guid.TryParse(XmlUtils.ReadAttribute(ParentXmlNode, ResXML.GUID), out devGuid))
      {
        devGuid = Guid.NewGuid();
      }
      Guid = devGuid;

      // old displays like MT43/MT110, 430T have no ServiceID-Attribute
      ServiceID_RelativePath = XmlUtils.ReadAttribute(ParentXmlNode, ResXML.SERVICEID);
      if (string.IsNullOrEmpty(ServiceID_RelativePath))
      {
        // The .jvd file has the project file's path with another extension; if it is missing, the
        // error is traced and ServiceID stays empty.
        string sDisplayILProjPath = Path.ChangeExtension(Project.ItemPath, ResFile.EXT_JVD);
        if (!File.Exists(sDisplayILProjPath))
        {
          Model.Instance.TraceEvent(JVTraceEventType.Error, 0, string.Format("Display '{0}' not loaded properly, file '{1}' not found", Name, sDisplayILProjPath));
          return;
        }
        XmlDocument displayDoc = new XmlDocument();
        displayDoc.Load(sDisplayILProjPath);
        if (displayDoc.DocumentElement == null)
          return;

        // The name is compared directly rather than placed into the XPath query.
        XmlNode jvdNode = null;
        foreach (XmlNode isoNode in displayDoc.DocumentElement.SelectNodes(ResXML.ISO_DEVICE))
        {
          if (isoNode.Attributes != null && isoNode.Attributes[ResXML.NAME] != null && isoNode.Attributes[ResXML.NAME].Value == Name)
          {
            jvdNode = isoNode;
            break;
          }
        }
        // Only the first ISO device whose name matches exactly, case-sensitively, is used.
        if (jvdNode != null)
        {
          ServiceID_RelativePath = XmlUtils.GetXmlNodeAttribute(jvdNode, ResXML.SERVICEID);
        }
        else
        {
          Model.Instance.TraceEvent(JVTraceEventType.Error, 0, string.Format("Display '{0}' not loaded properly, display settings not found in '{1}'", Name, sDisplayILProjPath));
          return;
        }
      }
      JVDisplayTemplate displayTemplate;
      // A missing template is traced but does not fail the load; the ServiceID is kept.
      if (!JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(ServiceID_RelativePath, out displayTemplate) || displayTemplate == null)
      {
        Model.Instance.TraceEvent(JVTraceEventType.Error, 0, string.Format("Template for display '{0}' not found (ServiceID: {1})", Name, ServiceID_RelativePath));
      }
    }

    /// <summary>
    /// This method is used for new display, that was added to the project.
    /// </summary>
    public void InitNew(JVDisplayTemplate displayTemplate, string displayName)
    {
      // No Guid is assigned here.
      Name = displayName;

      ServiceID_RelativePath = displayTemplate.ServiceID_RelativePath;
    }

    public void UpdateJVERSystemFileWithKeyboardLayout()
    {
      // currently only for CE & PC
      string sJVERSystemFileName = string.Empty;
      // Only the CE and PC runtime platforms get a system file name, and both use the CE device
      // file; other platforms return at once.
      if (PlatformIdentification.IsJVERCEPlatform(Project.Platform, false) || PlatformIdentification.IsJVERPCPlatform(Project.Platform, false))
      {
        sJVERSystemFileName = ResFile.JVER_DEVICE_CE;
      }

      if (string.IsNullOrEmpty(sJVERSystemFileName))
        return;

      string sJVERSystemFilePath = Path.GetDirectoryName(Project.ItemPath) + "/" + sJVERSystemFileName;
      if (!File.Exists(sJVERSystemFilePath))
        return;

      // get the display template using the ServiceID
      JVDisplayTemplate displayTemplate;
      if (!JVDisplayTemplates.TryGetTemplateByServiceID_RelativePath(ServiceID_RelativePath, out displayTemplate) || displayTemplate == null)
        return;

      // A negative ID means the template defines no such layout; with neither layout, the file is
      // left untouched.
      if ((displayTemplate.KeyboardLayoutID < 0) && (displayTemplate.NumpadLayoutID < 0))
        return;

      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.Load(sJVERSystemFilePath);
      if (xmlDoc.DocumentElement == null)
        return;

      if (displayTemplate.KeyboardLayoutID >= 0)
      {
        // IDs are written with the invariant culture, so the number text does not depend on
        // locale.
        XmlUtils.SetXmlNodeAttribute(xmlDoc.DocumentElement.SelectSingleNode(ResXML.KEYBOARD), ResXML.LAYOUTID,
                              displayTemplate.KeyboardLayoutID.ToString(CultureInfo.InvariantCulture));
      }

      if (displayTemplate.NumpadLayoutID >= 0)
      {
        XmlUtils.SetXmlNodeAttribute(xmlDoc.DocumentElement.SelectSingleNode(ResXML.NUMPAD), ResXML.LAYOUTID,
                              displayTemplate.NumpadLayoutID.ToString(CultureInfo.InvariantCulture));
      }

      FileInfo fInfo = new FileInfo(sJVERSystemFilePath);
      // The read-only flag is cleared so the formatted save can overwrite the file.
      if (fInfo.IsReadOnly)
        fInfo.IsReadOnly = false;

      XmlUtils.SaveFormatted(xmlDoc, sJVERSystemFilePath);
    }

  }
  #endregion class JVDeviceItem
}
