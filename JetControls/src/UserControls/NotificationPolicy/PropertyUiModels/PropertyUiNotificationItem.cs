/*
 * Presents one notification as an editable property-grid object. Each property reads and writes
 * the wrapped IUiNotificationItem, raises PropertyChanged, and then passes the project Guid to the
 * modified callback. The constructor makes sure trigger index 0 is the Set trigger and index 1 is
 * the Reset trigger, which every trigger property relies on. Runtime attribute changes make text
 * fields read-only while a resource ID is assigned, and show the second thresholds only for
 * Bitpattern comparers. Init must be called before the Module or Acknowledge drop-downs open,
 * because GetValuesCollection reads the lists Init stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Solnolia.Common.Components.ComponentModel;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.Resources;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Controls.JetUITypeEditor;
using Solnolia.JetUserManagementDotNet;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Converter;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using static System.ComponentModel.TypeConverter;

namespace Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels
{
  [ComVisible(false)]
  [TypeConverter(typeof(PropertySorter))]
  internal class PropertyUiNotificationItem : PropertyFilter, IPropertyUiNotificationItem, INotifyPropertyChanged, IJetTypeListConverterConformable
  {
    #region membervariables

    /// <summary>
    /// Called with ProjectGuid as the last step of every property setter, so the owner learns which
    /// project has unsaved edits.
    /// </summary>
    private readonly Action<Guid> _setModifiedTrue;
    /// <summary>
    /// Never invoked here; it is handed to every default trigger that GetDefaultTrigger creates
    /// through the factory.
    /// </summary>
    private readonly Action<string, string> _variableChanged;
    /// <summary>
    /// Used only by the Picture setter, to get the item that stands for "no picture" when null is
    /// assigned.
    /// </summary>
    private readonly INotificationPolicyCallback _callback;
    /// <summary>
    /// Assigned only by Init and null before it. GetValuesCollection enumerates it for
    /// "JetLevelsColl".
    /// </summary>
    private JetLevelList _jetLevelList;
    private readonly IUiNotificationItemTriggerFactory _itemTriggerFactory;

    #endregion

    #region constructor

    /// <summary>
    /// The order of steps matters. InitTriggers must run before UpdateAttributesFromFields, because
    /// that method reads TriggerComparerSet and TriggerComparerReset through TriggerItems[0] and
    /// TriggerItems[1].
    /// </summary>
    public PropertyUiNotificationItem(IUiNotificationItem item, IUiNotificationItemTriggerFactory itemTriggerFactory, Action<Guid> setModifiedTrue, Action<string, string> variableChanged, bool logFileDisabled, INotificationPolicyCallback callback)
    {
      Item = item;
      _itemTriggerFactory = itemTriggerFactory;
      _setModifiedTrue = setModifiedTrue;
      _variableChanged = variableChanged;
      _callback = callback;

      InitTriggers();
      // Replaces the static ReadOnly(true) on EnableLogEntry: the flag is read-only only when
      // logFileDisabled is true.
      PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "EnableLogEntry", logFileDisabled);
      UpdateAttributesFromFields();
    }
    #endregion

    #region properties
    /// <summary>
    /// Looked up by name from the JetSelectTagOrVariableParam attributes on all six trigger
    /// properties.
    /// </summary>
    [Browsable(false)]
    public string SelectVariableParamXml { get; set; }
    [Browsable(false)]
    public Guid ProjectGuid => Item.ProjectItem.Guid;
    [Browsable(false)]
    public IJVProjectItem ProjectItem => Item.ProjectItem;
    /// <summary>
    /// Referenced by name, together with ProjectGuid, from the ObjectPoolItem attribute on Picture.
    /// </summary>
    [Browsable(false)]
    public IntPtr ObjectPoolPtr { get; set; }
    [Browsable(false)]
    public IUiNotificationItem Item { get; set; }
    /// <summary>
    /// GetValuesCollection casts this to ICollection, so the sequence passed to Init has to
    /// implement that interface.
    /// </summary>
    [Browsable(false)]
    public IEnumerable<string> Modules { get; set; }
    #endregion

    #region methods
    /// <summary>
    /// Supplies the data that the drop-downs and editors need after construction. It only stores
    /// the values and raises no change notification.
    /// </summary>
    public void Init(string selectVariableParamXml, IntPtr objectPoolPtr, IEnumerable<string> modules, JetLevelList userManagementLevelList)
    {
      SelectVariableParamXml = selectVariableParamXml;
      ObjectPoolPtr = objectPoolPtr;
      Modules = modules;
      _jetLevelList = userManagementLevelList;
    }
    /// <summary>
    /// Answers list requests by the key given in a PropertyJetTypeList attribute: "ModulesColl" for
    /// Module, "JetLevelsColl" for AcknowledgeUserLevel. Any other name returns null.
    /// </summary>
    public StandardValuesCollection GetValuesCollection(string strName)
    {
      switch (strName)
      {
        case "ModulesColl":
          return new StandardValuesCollection((ICollection)Modules);
        case "JetLevelsColl":
          // Copies each level into a Collection<IJetLevel>, which StandardValuesCollection accepts
          // as an ICollection.
          var standardValues = new Collection<IJetLevel>();
          foreach (var item in _jetLevelList)
          {
            standardValues.Add(item);
          }
          return new StandardValuesCollection(standardValues);
      }
      return null;
    }

    /// <summary>
    /// A text property becomes read-only when its resource ID is neither blank nor
    /// RESOURCE_NULL_NONE. For example, NameResourceId "" leaves Name editable, while a real ID
    /// locks it and the getter shows NameDisplay. Each second threshold is browsable only while its
    /// comparer is Bitpattern.
    /// </summary>
    private void UpdateAttributesFromFields()
    {
      PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "Name", !string.IsNullOrWhiteSpace(NameResourceId) && NameResourceId != ResXML.RESOURCE_NULL_NONE);
      PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "Description", !string.IsNullOrWhiteSpace(DescriptionResourceId) && DescriptionResourceId != ResXML.RESOURCE_NULL_NONE);
      PropertyAttributeSetter.ReadOnlyAttributeSetter(this, "Module", !string.IsNullOrWhiteSpace(ModuleResourceId) && ModuleResourceId != ResXML.RESOURCE_NULL_NONE);
      PropertyAttributeSetter.BrowsableAttributeSetter(this, "TriggerThreshold2Set", TriggerComparerSet == NotificationTriggerComparer.Bitpattern);
      PropertyAttributeSetter.BrowsableAttributeSetter(this, "TriggerThreshold2Reset", TriggerComparerReset == NotificationTriggerComparer.Bitpattern);
    }

    #endregion

    #region Properties
    #region Category "General"

    /// <summary>
    /// RefreshProperties.All makes the grid reread the attributes after an edit, so the read-only
    /// change on Name appears at once.
    /// </summary>
    [PropertyOrder(1)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("General")]
    [DisplayName("Name - Resource ID")]
    [Description("Set Resource ID for name")]
    [TypeConverter(typeof(JetResourceIdConverter))]
    [Editor(typeof(JetSelectResourceUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Resource(ResourceType.TEXT, "ProjectGuid")]
    public string NameResourceId
    {
      get => Item.NameResourceId;
      set
      {
        Item.NameResourceId = value;
        // Attributes are updated before PropertyChanged is raised, so listeners already see the
        // new read-only state.
        UpdateAttributesFromFields();
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(2)]
    [ReadOnly(false)]
    [Category("General")]
    [DisplayName("Name")]
    [Description("Name of the notification")]
    public string Name
    {
      // Reads NameDisplay but writes Name. What the grid shows after an edit is whatever the item
      // reports as NameDisplay.
      get => Item.NameDisplay;
      set
      {
        Item.Name = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(3)]
    [Category("General")]
    [DisplayName("Type")]
    [Description("Type of the notification")]
    [TypeConverter(typeof(NotificationTypeToViewConverter))]
    [NotificationTypeToView("ProjectItem")]
    public NotificationType Type
    {
      get => Item.Type;
      set
      {
        Item.Type = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(4)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("General")]
    [DisplayName("Description - Resource ID")]
    [Description("Set Resource ID for description")]
    [TypeConverter(typeof(JetResourceIdConverter))]
    [Editor(typeof(JetSelectResourceUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Resource(ResourceType.TEXT, "ProjectGuid")]
    public string DescriptionResourceId
    {
      get => Item.DescriptionResourceId;
      set
      {
        Item.DescriptionResourceId = value;
        UpdateAttributesFromFields();
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(5)]
    [ReadOnly(false)]
    [Category("General")]
    [DisplayName("Description")]
    [Description("Description of the notification")]
    public string Description
    {
      get => Item.DescriptionDisplay;
      set
      {
        Item.Description = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(6)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("General")]
    [DisplayName("Module - Resource ID")]
    [Description("Set Resource ID for module")]
    [TypeConverter(typeof(JetResourceIdConverter))]
    [Editor(typeof(JetSelectResourceUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Resource(ResourceType.TEXT, "ProjectGuid")]
    public string ModuleResourceId
    {
      get => Item.ModuleResourceId;
      set
      {
        Item.ModuleResourceId = value;
        UpdateAttributesFromFields();
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(7)]
    [ReadOnly(false)]
    [Category("General")]
    [DisplayName("Module")]
    [Description("Module")]
    [TypeConverter(typeof(JetTypeListConverter))]
    [PropertyJetTypeList("ModulesColl", true, true)]
    public string Module
    {
      get => Item.ModuleDisplay;
      set
      {
        Item.Module = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    
    [PropertyOrder(8)]
    [Category("General")]
    [DisplayName("Picture")]
    [Description("Picture for specific localization")]
    [TypeConverter(typeof(JetTypeListConverter))]
    [Editor(typeof(JetSelectReferencedObjectsUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [ObjectPoolItem("ObjectPoolPtr", "ProjectGuid", NativeObjectType.Ignore, "Image")]
    public IObjectPoolItem Picture
    {
      get => Item.Picture;
      set
      {
        // Null is replaced with the callback's null item, so this setter never stores null in
        // Item.Picture.
        if (value == null)
        {
          value = _callback.GetObjectPoolItemNull();
        }
        Item.Picture = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(9)]
    [Category("General")]
    [DisplayName("Active")]
    [Description("Notification is active and gets triggered")]
    public bool Active
    {
      get => Item.Active;
      set
      {
        Item.Active = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(10)]
    [Category("General")]
    [DisplayName("Delay")]
    [Description("Delay for the trigger in milliseconds")]
    public uint Delay
    {
      get => Item.Delay;
      set
      {
        Item.Delay = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    #endregion

    #region Category "User level" 

    [PropertyOrder(101)]
    [Category("User Level")]
    [DisplayName("Acknowledge")]
    [Description("Sets the minimal userlevel to acknowledge the notification.")]
    [TypeConverter(typeof(JetTypeListConverter))]
    [PropertyJetTypeList("JetLevelsColl", true)]
    public JetLevel AcknowledgeUserLevel
    {
      // The stored level is cast to JetLevel for display.
      get => (JetLevel)Item.AcknowledgeUserLevel;
      set
      {
        Item.AcknowledgeUserLevel = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    #endregion

    #region Category "Trigger Set"
    [PropertyOrder(201)]
    [Category("Trigger Notification")]
    [DisplayName("Trigger Variable")]
    [Description("Variable")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerSourceVarSet
    {
      // Index 0 exists and has type Set, because the constructor ran InitTriggers.
      get => Item.TriggerItems[0].SourceVariable;
      set
      {
        Item.TriggerItems[0].SourceVariable = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    [PropertyOrder(202)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Trigger Notification")]
    [DisplayName("Relational operator")]
    [Description("Relational operator")]
    public NotificationTriggerComparer TriggerComparerSet
    {
      get => Item.TriggerItems[0].Comparer;
      set
      {
        Item.TriggerItems[0].Comparer = value;
        // Updates the Threshold 2 visibility at once and raises a change for TriggerThreshold2Set
        // too, so bound views refresh both rows.
        PropertyAttributeSetter.BrowsableAttributeSetter(this, "TriggerThreshold2Set", value == NotificationTriggerComparer.Bitpattern);
        OnPropertyChanged();
        OnPropertyChanged("TriggerThreshold2Set");
        _setModifiedTrue(ProjectGuid);
      }
    }
    [PropertyOrder(203)]
    [Category("Trigger Notification")]
    [DisplayName("Threshold")]
    [Description("Threshold")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerThresholdSet
    {
      get => Item.TriggerItems[0].Threshold;
      set
      {
        Item.TriggerItems[0].Threshold = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    /// <summary>
    /// This is only the starting value. The constructor and the comparer setter overwrite it at
    /// runtime.
    /// </summary>
    [PropertyOrder(204)]
    [Browsable(true)]
    [Category("Trigger Notification")]
    [DisplayName("Threshold 2")]
    [Description("Second Threshold")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerThreshold2Set
    {
      get => Item.TriggerItems[0].Threshold2;
      set
      {
        Item.TriggerItems[0].Threshold2 = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    #endregion

    #region Category "Trigger Reset"
    [PropertyOrder(301)]
    [Category("Reset Notification")]
    [DisplayName("Trigger Variable")]
    [Description("Variable")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerSourceVarReset
    {
      // Index 1 exists and has type Reset, because the constructor ran InitTriggers.
      get => Item.TriggerItems[1].SourceVariable;
      set
      {
        Item.TriggerItems[1].SourceVariable = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    [PropertyOrder(302)]
    [RefreshProperties(RefreshProperties.All)]
    [Category("Reset Notification")]
    [DisplayName("Relational operator")]
    [Description("Relational operator")]
    public NotificationTriggerComparer TriggerComparerReset
    {
      get => Item.TriggerItems[1].Comparer;
      set
      {
        Item.TriggerItems[1].Comparer = value;
        // Same visibility rule as the Set side, applied to TriggerThreshold2Reset.
        PropertyAttributeSetter.BrowsableAttributeSetter(this, "TriggerThreshold2Reset", value == NotificationTriggerComparer.Bitpattern);
        OnPropertyChanged();
        OnPropertyChanged("TriggerThreshold2Reset");
        _setModifiedTrue(ProjectGuid);
      }
    }
    [PropertyOrder(303)]
    [Category("Reset Notification")]
    [DisplayName("Threshold")]
    [Description("Threshold")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerThresholdReset
    {
      get => Item.TriggerItems[1].Threshold;
      set
      {
        Item.TriggerItems[1].Threshold = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    [PropertyOrder(304)]
    [Browsable(true)]
    [Category("Reset Notification")]
    [DisplayName("Threshold 2")]
    [Description("Second threshold")]
    [Editor(typeof(JetSelectTagOrVariableUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [JetSelectTagOrVariableParam("SelectVariableParamXml")]
    public string TriggerThreshold2Reset
    {
      get => Item.TriggerItems[1].Threshold2;
      set
      {
        Item.TriggerItems[1].Threshold2 = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }

    #endregion

    #region Category "Log"
    /// <summary>
    /// The ReadOnly(true) here is replaced in the constructor by the logFileDisabled value.
    /// </summary>
    [PropertyOrder(401)]
    [ReadOnly(true)]
    [Category("Log")]
    [DisplayName("Write entry in logfile")]
    [Description("Writes entries to the logfile for this notification")]
    public bool EnableLogEntry
    {
      get => Item.EnableLogEntry;
      set
      {
        Item.EnableLogEntry = value;
        OnPropertyChanged();
        _setModifiedTrue(ProjectGuid);
      }
    }
    #endregion
    #endregion

    #region private helper methods
    /// <summary>
    /// Normalizes the trigger list. A null list becomes an empty list, an empty list gets a default
    /// trigger at index 0, and index 0 is retyped to Set. A list with one entry gets a second
    /// default, and index 1 is retyped to Reset. So null ends as [Set, Reset], and existing
    /// triggers are retyped instead of replaced. Entries after index 1 are left alone.
    /// </summary>
    private void InitTriggers()
    {
      if (Item.TriggerItems == null)
      {
        Item.TriggerItems = new List<IUiNotificationItemTrigger>();
      }
      if (!Item.TriggerItems.Any())
      {
        Item.TriggerItems.Add(GetDefaultTrigger());
      }
      if (Item.TriggerItems[0].Type != NotificationTriggerType.Set)
      {
        Item.TriggerItems[0].Type = NotificationTriggerType.Set;
      }
      // This runs after the first check, so the count is at least 1 here; exactly 1 means the
      // Reset slot is missing.
      if (Item.TriggerItems.Count() == 1)
      {
        Item.TriggerItems.Add(GetDefaultTrigger());
      }
      if (Item.TriggerItems[1].Type != NotificationTriggerType.Reset)
      {
        Item.TriggerItems[1].Type = NotificationTriggerType.Reset;
      }
    }
    /// <summary>
    /// Maps Set to index 0 and Reset to index 1, which is the layout InitTriggers sets up. Any
    /// other type throws ArgumentOutOfRangeException.
    /// </summary>
    private IUiNotificationItemTrigger GetTrigger(NotificationTriggerType triggerType)
    {
      switch (triggerType)
      {
        case NotificationTriggerType.Set:
          return Item.TriggerItems.ElementAt(0);
        case NotificationTriggerType.Reset:
          return Item.TriggerItems.ElementAt(1);
        default:
          throw new ArgumentOutOfRangeException(nameof(triggerType), triggerType, null);
      }
    }
    /// <summary>
    /// Builds a blank trigger: type None, empty variable and thresholds, and an Undefined comparer.
    /// InitTriggers then retypes it to Set or Reset.
    /// </summary>
    private IUiNotificationItemTrigger GetDefaultTrigger()
    {
      return _itemTriggerFactory.Create(NotificationTriggerType.None, string.Empty, NotificationTriggerComparer.Undefined, string.Empty, string.Empty, _variableChanged);
    }

    #endregion

    #region Methods that makes it possible not to serialize
    /// <summary>
    /// Each method here returns false, which the component model reads as the value not needing to
    /// be persisted.
    /// </summary>
    public bool ShouldSerializeNameResourceId()
    {
      return false;
    }
    public bool ShouldSerializeName()
    {
      return false;
    }
    public bool ShouldSerializeType()
    {
      return false;
    }
    public bool ShouldSerializeDescriptionResourceId()
    {
      return false;
    }
    public bool ShouldSerializeDescription()
    {
      return false;
    }
    public bool ShouldSerializeModuleResourceId()
    {
      return false;
    }
    public bool ShouldSerializeModule()
    {
      return false;
    }
    public bool ShouldSerializePicture()
    {
      return false;
    }
    public bool ShouldSerializeActive()
    {
      return false;
    }
    public bool ShouldSerializeDelay()
    {
      return false;
    }
    public bool ShouldSerializeAcknowledgeUserLevel()
    {
      return false;
    }
    public bool ShouldSerializeTriggerSourceVarSet()
    {
      return false;
    }
    public bool ShouldSerializeTriggerComparerSet()
    {
      return false;
    }
    public bool ShouldSerializeTriggerThresholdSet()
    {
      return false;
    }
    public bool ShouldSerializeTriggerThreshold2Set()
    {
      return false;
    }
    public bool ShouldSerializeTriggerSourceVarReset()
    {
      return false;
    }
    public bool ShouldSerializeTriggerComparerReset()
    {
      return false;
    }
    public bool ShouldSerializeTriggerThresholdReset()
    {
      return false;
    }
    public bool ShouldSerializeTriggerThreshold2Reset()
    {
      return false;
    }
    public bool ShouldSerializeEntryInLogFile()
    {
      return false;
    }
    #endregion

    #region INotifyPropertyChanged Member

    /// <summary>
    /// Raised by every property setter after the wrapped item has changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling setter's name. The comparer setters also pass
    /// threshold names explicitly.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    }
    #endregion
  }
}
