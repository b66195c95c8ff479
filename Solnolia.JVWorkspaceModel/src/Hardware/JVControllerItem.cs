/*
 * Wraps one controller's settings (a JVControllerData instance) as a workspace tree item, reading
 * and writing them from a Hardware XML element and passing their change events on to the
 * workspace. Load or InitNew fills the item, and DoSave writes its Name, ServiceID and Guid
 * attributes plus a Properties child. While the owning project is loading, name changes and
 * property notifications are not forwarded, and Name falls back to the base value. Variables in
 * the project object pool are tied to a controller either through its TagDB link or through its
 * Guid. GetReferencedVariables finds them so they can be told when connection-related properties
 * change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Solnolia.Common;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Hardware;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.Jet32DotNet;

namespace Solnolia.JVWorkspaceModel.Hardware
{
  [ComVisible(false)]
  public class JVControllerItem : JVWorkspaceItemBase
  {
    /// <summary>
    /// Created once with the item and never replaced, so the null checks on it below never fail;
    /// the constructor subscribes to its events.
    /// </summary>
    private readonly JVControllerData _controllerData = new JVControllerData();

    public JVControllerData ControllerData
    {
      get
      {
        return _controllerData;
      }
    }

    public string ServiceID_RelativePath
    {
      get
      {
        if (_controllerData != null)
          return _controllerData.ServiceID_RelativePath;
        else
          return string.Empty;
      }
    }

    /// <summary>
    /// While there is no project or the project is loading, the getter returns the base name and
    /// the setter leaves the controller data untouched; otherwise ControllerData.ControllerName is
    /// the name shown, and the setter writes both it and the base name.
    /// </summary>
    public override string Name
    {
      get
      {
        if (_controllerData != null && m_Project != null)
        {
          if (!m_Project.IsLoading)
            return _controllerData.ControllerName;
        }
        return base.Name;
      }
      set
      {
        if (_controllerData != null && m_Project != null && !m_Project.IsLoading)
          _controllerData.ControllerName = value;

        base.Name = value;
      }
    }

    public JVControllerItem(JVWorkspaceItemBase parent, string sFilePath, XmlElement ParentXmlNode)
      : base(parent, sFilePath, ParentXmlNode, WorkspaceItemType.HardwareItem)
    {
      // register to the controllerData events
      _controllerData.ControllerNameChangedEvent += new Action(ControllerData_ControllerNameChangedEvent);

      _controllerData.PropertyChanged += _ControllerData_PropertyChanged;
      _controllerData.OnCanUseAnyController += _ControllerData_OnCanUseAnyController;
      // The project Guid falls back to Guid.Empty when the parent has no project; the platform
      // always comes from the parent.
      _controllerData.ProjectGuid = parent.Project != null ? parent.Project.Guid : Guid.Empty;
      _controllerData.Platform = parent.PlatformType;
    }

    private void _ControllerData_OnCanUseAnyController(object sender, JVControllerDataEventArgs e)
    {
      // Defaults to false, so without a project no controller may be used; otherwise the
      // platform's CanUseAnyController feature setting decides.
      e.Result = false;
      if (Project != null)
        e.Result = JVPlatformMgr.IsEnabled(Project.Platform, "CommServices/Feature[@Name='CanUseAnyController']");
    }

    private void _ControllerData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Changes made while the project loads are dropped entirely, including the forward to the
      // item's own listeners at the end.
      if (Project == null || Project.IsLoading)
        return;

      switch (e.PropertyName)
      {
        case "UseTagDBLink":
          OnUseTagDBChanged();
          break;

        // Name, interface or IP changes alter how variables show their source, so every variable
        // bound to this controller is told that SourceHardware changed.
        case "ControllerName":
        case "Interface":
        case "IPAddress":
          List<VariableItem> lVarList = GetReferencedVariables();
          foreach (VariableItem item in lVarList)
          {
            item.OnPropertyChanged("SourceHardware");
          }
          break;
      }

      // Every change made outside loading is forwarded with its original sender after the special
      // cases above.
      OnPropertyChanged(sender, e);
    }

    private void ControllerData_ControllerNameChangedEvent()
    {
      if (Project == null || Project.IsLoading)
        return;
      OnItemNameChanged();
    }

    public void InitNew(JVCommServiceTemplate commServiceTemplate, string controllerName)
    {
      // Name is set before the controller data is initialised from the template with the same
      // name.
      Name = controllerName;
      _controllerData.InitNew(commServiceTemplate, controllerName);
    }

    public void Load()
    {
      // Accepts only an element named with the hardware tag; anything else aborts the load with an
      // ApplicationException.
      if (ParentXmlNode == null || ParentXmlNode.Name != ResXML.HARDWARE)
        throw new ApplicationException("Invalid controller node");
      var sVal = XmlUtils.ReadAttribute(ParentXmlNode, ResXML.NAME);
      Name = sVal;
      var sGUID = XmlUtils.ReadAttribute(ParentXmlNode, ResXML.GUID);
      // A missing or unparsable GUID attribute leaves Guid unchanged.
      if (Guid.TryParse(sGUID, out var guid))
      {
        Guid = guid;
      }

      //ensure existence of hardware guid
      if (Guid == Guid.Empty)
      {
        // A newly generated GUID must be saved later, so a one-second WinForms timer marks the
        // project modified; the tick handler disables the timer first, so it fires once, after
        // Load has returned.
        Guid = Guid.NewGuid();

        Timer dirtyTimer = new Timer();
        dirtyTimer.Enabled = true;
        dirtyTimer.Interval = 1000;
        dirtyTimer.Tick += (sender, e) =>
        {
          dirtyTimer = sender as Timer;
          if (dirtyTimer != null)
          {
            dirtyTimer.Enabled = false;
          }
          Project.IsModified = true;
        };
      }

      // Without a Properties child the controller data is not loaded at all.
      XmlNode props = ParentXmlNode.SelectSingleNode(ResXML.PROPERTIES);
      if (props == null)
        return;

      try
      {
        _controllerData.Load(props);
        // Overwrites whatever name the loaded properties produced, so the Name attribute wins.
        _controllerData.ControllerName = Name;
      }
      catch (Exception ex)
      {
        // Logged and rethrown, so the caller still sees the failure.
        Trace.TraceError("Cannot load ControllerData " + ex.Message);
        throw;
      }
    }

    #region Events

    public event Action<JVWorkspaceItemBase> ItemUseTagDBChangedEvent;

    /// <summary>
    /// Raised by the PropertyChanged handler when UseTagDBLink changes outside project loading.
    /// </summary>
    public void OnUseTagDBChanged()
    {
      var handler = ItemUseTagDBChangedEvent;
      if (handler != null)
        handler(this);
    }

    public event Action<JVWorkspaceItemBase> ItemNameChangedEvent;

    /// <summary>
    /// Raised by the ControllerNameChangedEvent handler, again only outside project loading.
    /// </summary>
    public void OnItemNameChanged()
    {
      var handler = ItemNameChangedEvent;
      if (handler != null)
        handler(this);
    }
    #endregion

    /// <summary>
    /// Save in data in the given Workspace xml node container, so there is no new controller file saved.
    /// </summary>
    public void DoSave(XmlNode parentNode)
    {
      if (parentNode == null)
        return;

      try
      {
        XmlUtils.WriteAttribute(parentNode, ResXML.NAME, Name);
        XmlUtils.WriteAttribute(parentNode, ResXML.SERVICEID, ServiceID_RelativePath);
        XmlUtils.WriteAttribute(parentNode, ResXML.GUID, Guid.ToString());
        // An existing Properties child is emptied and refilled, so repeated saves do not pile up
        // old values; without an owner document the attributes stay written but no properties are
        // saved.
        XmlNode child = parentNode.SelectSingleNode(ResXML.PROPERTIES);
        if (child != null)
          child.RemoveAll();
        else
        {
          if (parentNode.OwnerDocument == null)
            return;
          child = parentNode.OwnerDocument.CreateElement(ResXML.PROPERTIES);
          parentNode.AppendChild(child);
        }

        try
        {
          _controllerData.Save(child);
        }
        catch (Exception ex)
        {
          // The failure is traced and wrapped here, then the outer handler logs it again with the
          // controller name and rethrows the wrapper.
          Model.Instance.TraceSource.TraceEvent(TraceEventType.Error, 0, "Cannot save hardware data: " + ex.Message);
          throw new Exception("Cannot save hardware data", ex);
        }
      }
      catch (Exception ex)
      {
        Trace.TraceError(string.Format("Error saving controller '{0}'\nErrorMsg: {1}", _controllerData.ControllerName, ex.Message));
        throw;
      }
    }


    /// <summary>
    /// Appends the interface and address to the name, taken from the TagDB settings when the TagDB
    /// link is used and from the controller's own settings otherwise. For example, Ctrl on a serial
    /// interface gives "Ctrl [Serial] " followed by the COM port; any other interface type leaves
    /// the plain name.
    /// </summary>
    public string DisplayNameEx
    {
      get
      {
        var sRet = Name;

        if (ControllerData.UseTagDBLink)
        {
          if (ControllerData.TagDB_InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_SERIAL)
          {
            sRet += " [Serial] " + ControllerData.TagDB_COMPort;
          }
          else if (ControllerData.TagDB_InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_IP)
          {
            sRet += " [JetIP] " + ControllerData.TagDB_IP_Address;
          }
          else if (ControllerData.TagDB_InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_JETSTX)
          {
            sRet += " [JetSTX] " + ControllerData.TagDB_IP_Address;
          }
        }
        else
        {
          if (ControllerData.InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_SERIAL)
          {
            sRet += " [Serial] " + ControllerData.COMPort;
          }
          else if (ControllerData.InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_IP)
          {
            sRet += " [JetIP] " + ControllerData.IP_Address;
          }
          else if (ControllerData.InterfaceTypeID == Jet32.JET32INTERFACEDotNet.JET32_INTERFACE_JETSTX)
          {
            sRet += " [JetSTX] " + ControllerData.IP_Address;
          }
        }

        return sRet;
      }
    }

    /// <summary>
    /// Returns an empty list when the object pool manager or the project's pool is unavailable.
    /// TagDB variables match when this controller uses a TagDB link equal, ignoring case, to the
    /// variable's TagDB project namespace; if the link differs, they can still match by hardware
    /// Guid below. Plain variables are skipped when they have no hardware Guid or when this
    /// controller uses a TagDB link, and otherwise match when their hardware Guid equals this
    /// item's Guid.
    /// </summary>
    public List<VariableItem> GetReferencedVariables()
    {
      List<VariableItem> lst = new List<VariableItem>();

      ObjectPoolManager pOPMan = NativeComponents.GetObjectPoolMgr();
      if (pOPMan == null)
        return lst;

      ObjectPool pOP = pOPMan.GetProjectObjectPool(Project.Guid);
      if (pOP == null)
        return lst;

      foreach (ObjectPoolItem item in pOP.GetAllVariables(false))
      {
        var pVar = item as VariableItem;
        if (pVar == null)
          continue;

        if (pVar.SourceUseTagDBHardware)
        {
          if (!_controllerData.UseTagDBLink)
            continue; // no TagDB variable

          string sHWLink = pVar.GetSourceTagDBProjectNamespace();

          if (_controllerData.TagDBLink.Equals(sHWLink, StringComparison.OrdinalIgnoreCase))
          {
            lst.Add(pVar);
            continue;
          }
        }
        else // not tag db
        {
          if (pVar.SourceHardwareGuid == Guid.Empty)
            continue;

          if (_controllerData.UseTagDBLink)
            continue;
        }

        // variables is not linked to our hardware
        if (Guid != pVar.SourceHardwareGuid)
          continue;

        // variable is linked to our hardware
        lst.Add(pVar);
      }

      return lst;
    }

    public string CreateConnectionString()
    {
      // Builds Key:Value pairs separated by semicolons, always in this fixed order.
      return string.Format("ControllerType:{0};ControllerInterface:{1};IP-Address:{2};Port-Receive:{3};Port-Send:{4};Timeout:{5};ReconnectInterval:{6};SegmentBaseAddress:{7}",
        ControllerData.ControllerType,
        ControllerData.Interface,
        ControllerData.IP_Address,
        ControllerData.PortReceive,
        ControllerData.PortSend,
        ControllerData.Timeout,
        ControllerData.ReconnectInterval,
        ControllerData.SegmentBaseAddress);
    }
  }
}
