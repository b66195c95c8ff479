/*
 * Hosts a WPF notification-policy editor inside a COM-visible WinForms user control and keeps it
 * in step with the shared workspace model. The constructor subscribes to model and object-pool
 * events, builds the model and UI factories and the converter, and wraps MainView in an
 * ElementHost. When an object pool or a workspace loads, each JVER Linux project gets a settings
 * service and an items service, and both read their data. A change of active project shows the
 * control with that project's items only if the platform template enables notification policy, and
 * hides it otherwise. Items selected in the view are wrapped and pushed to the main-frame property
 * grid, and edits mark the project modified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DevExpress.Mvvm.Native;
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.Components.CommunicationService;
using Solnolia.Common.Contracts;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.ObjectPoolItems;
using Solnolia.Common.Contracts.UserManagement;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.AlarmService;
using Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels;
using Solnolia.Controls.UserControls.PropertyGrid;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetUserManagementDotNet;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using NotificationPolicy_Contracts.Callback;
using NotificationPolicy_Contracts.Converter;
using NotificationPolicy_Contracts.Delegates;
using NotificationPolicy_Contracts.Models;
using NotificationPolicy_Contracts.UiModels;
using NotificationPolicy_Contracts.ViewModels;
using NotificationPolicy_Impl.Callback;
using NotificationPolicy_Impl.Converter;
using NotificationPolicy_Impl.Models;
using NotificationPolicy_Impl.UiModels;
using NotificationPolicy_Impl.ViewModels;
using NotificationPolicy_Impl.Views;

namespace Solnolia.Controls.UserControls.NotificationPolicy
{
    [ProgId("JetControls.NotificationPolicy")]
    [Guid("0AF85A99-67ED-4C0C-A687-4715F1B5B0E5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public partial class UCNotificationPolicy : UserControl, IUCNotificationPolicy
    {
        /// <summary>
        /// Set on the first Dispose so that later calls skip the unsubscribes.
        /// </summary>
        private bool _disposed;
        private readonly IVMMain _viewModelMain;
        private readonly INotificationModelFactory _notificationModelFactory;
        private readonly INotificationItemFactory _notificationItemFactory;
        private readonly INotificationItemTriggerFactory _notificationItemTriggerFactory;
        private readonly IUiNotificationModelFactory _uiNotificationModelFactory;
        private readonly IUiNotificationItemFactory _uiNotificationItemFactory;
        private readonly IUiNotificationItemTriggerFactory _uiNotificationItemTriggerFactory;
        private readonly IPropertyUiNotificationItemFactory _propertyUiNotificationItemFactory;
        private readonly INotificationPolicyCallbackFactory _notificationPolicyCallbackFactory;
        private readonly IVMFileReadWriteService _fileReadWriteService;
        private readonly IModelUiConverterService _modelUiConverterService;
        private readonly ElementHost _elementHost;
        private readonly JVPropertyGridControl _mainFramePropertyGridControl;
        /// <summary>
        /// Holds SendNotfiyItemToPropertyGrid and is handed to VMMain, so the view model can fill
        /// the property grid without referencing the grid control.
        /// </summary>
        private readonly Action<IUiNotificationItem[], IEnumerable<string>, Action<string, string>> _sendNotfiyItemToPropertyGrid;
        /// <summary>
        /// Null after the active project is cleared; the members that read its Guid or services
        /// expect a project to be active.
        /// </summary>
        private JVProjectItem _activeProjectItem;
        private IContainer components;

        public UCNotificationPolicy()
        {
            InitializeComponent();
            // Model.Instance outlives this control, so each subscription made here is removed
            // again in Dispose; otherwise the model's events would keep referencing this instance.
            Model.Instance.ActiveProjectChanged += Instance_ActiveProjectChanged;
            Model.Instance.ItemAdded += InstanceOnItemAdded;
            Model.Instance.ItemLoaded += Instance_OnItemLoaded;
            Model.Instance.ItemRemoved += Instance_OnItemRemoved;
            Model.Instance.OnCloseWorkspace += Instance_OnOnCloseWorkspace;
            NativeComponents.GetObjectPoolMgr().ObjectPoolLoaded += OnObjectPoolLoaded;
            _notificationModelFactory = new NotificationModelFactory();
            _notificationItemFactory = new NotificationItemFactory();
            _notificationItemTriggerFactory = new NotificationItemTriggerFactory();
            _uiNotificationModelFactory = new UiNotificationModelFactory();
            _uiNotificationItemFactory = new UiNotificationItemFactory();
            _uiNotificationItemTriggerFactory = new UiNotificationItemTriggerFactory();
            _propertyUiNotificationItemFactory = new PropertyUiNotificationItemFactory();
            _notificationPolicyCallbackFactory = new NotificationPolicyCallbackFactory();
            _fileReadWriteService = new VMFileReadWriteService();
            // The converter gets the same factory instances the control uses; the UI item factory
            // is also shared with VMMain, and the trigger factory with the property-grid wrappers.
            _modelUiConverterService = new ModelUiConverterService(_notificationModelFactory,
                _notificationItemFactory, _notificationItemTriggerFactory, _uiNotificationModelFactory,
                _uiNotificationItemFactory, _uiNotificationItemTriggerFactory);
            _mainFramePropertyGridControl = JVPropertyGridControl.InstanceOfMainFrameWithSink;
            _sendNotfiyItemToPropertyGrid = SendNotfiyItemToPropertyGrid;
            // The view model is built before MainView, because the view is constructed on it.
            _viewModelMain = new VMMain(_uiNotificationItemFactory, _sendNotfiyItemToPropertyGrid);
            WpfControl = new MainView(_viewModelMain);
            // Setting Parent adds the host to Controls, so it is the child that ShowControl and
            // HideControl toggle. Width is fixed at 240 and the minimum height comes from the
            // view's desired height.
            _elementHost = new ElementHost
                           {
                               Parent = this, Dock = DockStyle.Fill, Child = WpfControl,
                               MinimumSize = new Size(240, (int)WpfControl.DesiredSize.Height)
                           };
        }

        /// <summary>
        /// Wraps each selected UI item in a property-grid item and shows them in the main-frame
        /// grid. It relies on the active project having the settings and items services that
        /// InitProject attaches.
        /// </summary>
        private void SendNotfiyItemToPropertyGrid(IUiNotificationItem[] items, IEnumerable<string> modules,
            Action<string, string> variableChanged)
        {
            // OR-ing the flags limits the variable picker to unsigned 8-, 16- and 32-bit types;
            // the combined value goes into VarTypes as an int.
            var varType = JVSVarType.JVS_VARTYPE_UNSIGNED32 | JVSVarType.JVS_VARTYPE_UNSIGNED16
                                                           | JVSVarType.JVS_VARTYPE_UNSIGNED8;
            // Only the project Guid and the type mask are filled in; mask, current tag and range
            // stay empty, and all items share the same XML.
            var selectVariableParamXml = string.Format(SelectTagOrVariableParamTemplate,
                _activeProjectItem.Guid, string.Empty, string.Empty, (int)varType, string.Empty);
            // Read once per call and passed negated into every wrapper, so an enabled log file
            // gives false as that argument.
            var logFileEnabled = _activeProjectItem
                .NotificationSettingsService
                .GetNotificationSettings()
                .GeneralSettings
                .LogFileEnabled;
            var list = items
                .Select(item =>
                {
                    // Every wrapper gets SetModifiedTrue, so a property edit marks its project
                    // modified, together with the callback of the project's item collection.
                    var propertyUiNotificationItem = _propertyUiNotificationItemFactory
                        .Create(item, _uiNotificationItemTriggerFactory, SetModifiedTrue, variableChanged,
                            !logFileEnabled, _activeProjectItem.NotificationItemsService
                                .GetNotificationItems().Callback);
                    // Every item is initialised with the same parameter XML, the modules list and
                    // the project's user-level list.
                    propertyUiNotificationItem.Init(selectVariableParamXml, IntPtr.Zero, modules,
                        _activeProjectItem.JetUserManagement.JetLevelList.LevelList);
                    return propertyUiNotificationItem;
                })
                .ToObservableCollection();
            // The grid takes an ArrayList, so the collection is copied into one before the grid is
            // shown and enabled.
            _mainFramePropertyGridControl.PropGridSetObjects(new ArrayList(list));
            _mainFramePropertyGridControl.PropGridShow(true);
            _mainFramePropertyGridControl.PropGridEnabled(true);
        }

        /// <summary>
        /// Format template whose placeholders {0} to {4} are filled in order by string.Format in
        /// SendNotfiyItemToPropertyGrid.
        /// </summary>
        private string SelectTagOrVariableParamTemplate => "<InParam>" + 
                                                   "<ProjectGuid>{0}</ProjectGuid>" + 
                                                   "<MaskGuid>{1}</MaskGuid>" + 
                                                   "<CurrentTag>{2}</CurrentTag>" + 
                                                   "<VarTypes>{3}</VarTypes>" + 
                                                   "<Range>{4}</Range>" +
                                                   "</InParam>";

        private MainView WpfControl { get; set; }

        protected override void Dispose(bool disposing)
        {
            // The guard makes a second Dispose a no-op. The model events subscribed in the
            // constructor are removed here.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            Model.Instance.ActiveProjectChanged -= Instance_ActiveProjectChanged;
            Model.Instance.ItemAdded -= InstanceOnItemAdded;
            Model.Instance.ItemLoaded -= Instance_OnItemLoaded;
            Model.Instance.ItemRemoved -= Instance_OnItemRemoved;
            Model.Instance.OnCloseWorkspace -= Instance_OnOnCloseWorkspace;
            NativeComponents.GetObjectPoolMgr().ObjectPoolLoaded -= OnObjectPoolLoaded;
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The control starts hidden. Only ActiveProjectChanged with a supported project shows
            // it.
            HideControl();
        }

        private void Instance_ActiveProjectChanged(JVProjectItem projectItem)
        {
            // Stored before the null check, so the other handlers see null once no project is
            // active.
            _activeProjectItem = projectItem;
            if (projectItem == null)
            {
                HideControl();
                return;
            }

            // The platform template is looked up only for JVER Linux projects. For example, a
            // Linux project whose template is null ends with indicatorEnabled false and the
            // control hidden.
            var indicatorEnabled = PlatformIdentification.IsJVERLinuxPlatform(projectItem.Platform);
            if (indicatorEnabled)
            {
                var platformTemplate = JVPlatformMgr.GetPlatformTemplate(projectItem.PlatformType);
                indicatorEnabled = platformTemplate != null && platformTemplate.IsNotificationPolicyEnabled();
            }

            if (indicatorEnabled)
            {
                // A supported project without a notification service still shows the panel, and
                // the view model is cleared.
                if (projectItem.NotificationItemsService != null)
                {
                    _viewModelMain.SetModel(projectItem.NotificationItemsService.GetNotificationItems());
                }
                else
                {
                    _viewModelMain.ClearControl();
                }

                ShowControl();
            }
            else
            {
                HideControl();
            }
        }

        private void InstanceOnItemAdded(JVItemBase obj)
        {
        }

        /// <summary>
        /// The pool's project Guid is resolved to a project; a null result is ignored by
        /// InitProject.
        /// </summary>
        private void OnObjectPoolLoaded(ObjectPool obj)
        {
            InitProject(Model.Instance.GetProjectFromGuid(obj.GetProjectGuid()));
        }
        /// <summary>
        /// Only workspace items are handled. Unlike ActiveProjectChanged, this path checks neither
        /// the platform template nor visibility; it only loads the active project's items into the
        /// view model.
        /// </summary>
        private void Instance_OnItemLoaded(JVItemBase obj)
        {
            if (obj is JVWorkspaceItem jvWorkspaceItem)
            {
                foreach (var project in jvWorkspaceItem.Projects)
                {
                    InitProject(project);
                }

                // A workspace loaded with no active project, or a project without a notification
                // service, sets no model here.
                var activeProject = Model.Instance.GetActiveProject();
                if (activeProject != null && activeProject.NotificationItemsService != null &&
                    PlatformIdentification.IsJVERLinuxPlatform(activeProject.Platform))
                {
                    _viewModelMain.SetModel(activeProject.NotificationItemsService.GetNotificationItems());
                }
            }
        }

        /// <summary>
        /// Gives a JVER Linux project its notification settings and items services and reads both files.
        /// </summary>
        private void InitProject(JVProjectItem project)
        {
            // Null projects and projects on other platforms get no services.
            if (project == null || !PlatformIdentification.IsJVERLinuxPlatform(project.Platform))
            {
                return;
            }

            // The settings service is created and read first. Its callback is the handler that
            // refreshes the grid after a settings change.
            project.NotificationSettingsService = new VMNotificatonSettingsService(_fileReadWriteService, project,
                project.ObjectPoolInterface, NotificationItemsSetReadOnlyAttributeEnableLogEntry);
            project.NotificationSettingsService.ReadNotificationSettings();
            // The items service gets the converter, the modified callback, the tag-to-object-ID
            // lookup, a per-project user-level lookup, and a callback object built from the
            // resource lookup and the null pool-item factory.
            project.NotificationItemsService = new VMNotificationItemsService(_fileReadWriteService, project,
                project.ObjectPoolInterface, _modelUiConverterService, SetModifiedTrue,
                CommunicationServiceUtils.Instance.GetObjectIDFromTagString, GenerateGetJetLevelFunc(project),
                _notificationPolicyCallbackFactory.Create(GetResourceTextValueTrimmedById(project), GetObjectPoolItemNull));
            project.NotificationItemsService.ReadNotificationItems();
            // Removing before adding keeps a single handler when InitProject runs more than once
            // for the same project, for example after both a pool load and a workspace load.
            project.OnUpdateResources -= OnUpdateResources;
            project.OnUpdateResources += OnUpdateResources;
        }

        /// <summary>
        /// Returns a new placeholder on each call, with ObjectId uint.MaxValue (4294967295), the
        /// RESOURCE_NULL_NONE constant as its name and "Null" as its type name.
        /// </summary>
        private IObjectPoolItem GetObjectPoolItemNull()
        {
            return new ObjectPoolItemDummy(UInt32.MaxValue, ResXML.RESOURCE_NULL_NONE, "Null");

        }

        /// <summary>
        /// Called by the settings service. It reloads the grid only for the active project and only
        /// if every selected grid object is a notification property item. All returns true on an
        /// empty selection, so an empty grid also triggers a reload.
        /// </summary>
        private void NotificationItemsSetReadOnlyAttributeEnableLogEntry(Guid projectGuid, bool value)
        {
            if (projectGuid.Equals(_activeProjectItem.Guid))
            {
                if (_mainFramePropertyGridControl.PropGridSelectedObjects.All(item => item is IPropertyUiNotificationItem))
                {
                    _viewModelMain.LoadItemsToPropertyGrid();
                }
            }
        }

        /// <summary>
        /// Adapts GetLevel, which has an out JetLevel, to the FuncWithOut shape with an out
        /// IJetLevel. The captured project makes each closure query its own user management.
        /// </summary>
        private FuncWithOut<uint, IJetLevel, bool> GenerateGetJetLevelFunc(JVProjectItem project)
        {
            return (uint userLevel, out IJetLevel userLevelResult) =>
                   {
                       var result = project.JetUserManagement.GetLevel(userLevel, out JetLevel jetLevel);
                       userLevelResult = jetLevel;
                       return result;
                   };
        }

        /// <summary>
        /// The resource manager is read once, when the closure is built, and not on each lookup.
        /// </summary>
        private FuncWithOut<string, string, bool> GetResourceTextValueTrimmedById(JVProjectItem project)
        {
            var resourceManager = project.ResourceManagerInterface;
            return (string namespaceAndId, out string resourceValue) =>
                   {
                       // Preset so that a failed lookup returns false with an empty string.
                       resourceValue = string.Empty;
                       var result = resourceManager.GetResourceValueForActiveLanguage(
                           namespaceAndId,
                           out var resourceValueWithAttribute,
                           out _,
                           out var attributeStart);

                       if (result)
                       {
                           // The text before the attribute offset is kept: a 10-character value
                           // with attributeStart 5 yields its first 5 characters, while 0 or less
                           // keeps the whole value.
                           if (attributeStart > 0)
                           {
                               resourceValue = resourceValueWithAttribute.Substring(0, attributeStart);
                           }
                           else
                           {
                               resourceValue = resourceValueWithAttribute;
                           }
                       }

                       return result;
                   };
        }

        /// <summary>
        /// Ignores projects other than the active one. It refreshes the resource text of every
        /// item, then reloads the grid under the same selection rule as the settings handler.
        /// </summary>
        private void OnUpdateResources(JVProjectItem projectItem)
        {
            if (projectItem == _activeProjectItem)
            {
                var notificationItems = projectItem.NotificationItemsService.GetNotificationItems().Items;

                foreach (var notificationItem in notificationItems)
                {
                    notificationItem.UpdateResourceValues();
                }

                if (_mainFramePropertyGridControl.PropGridSelectedObjects.All(item => item is IPropertyUiNotificationItem))
                {
                    _viewModelMain.LoadItemsToPropertyGrid();
                }
            }
        }

        /// <summary>
        /// Only a removed active project clears the view; the control stays visible and
        /// _activeProjectItem keeps the removed project.
        /// </summary>
        private void Instance_OnItemRemoved(JVItemBase obj)
        {
            if (obj is JVProjectItem deletedProject)
            {
                if (_activeProjectItem != null && _activeProjectItem.Guid == deletedProject.Guid)
                {
                    _viewModelMain.ClearControl();
                }
            }
        }

        /// <summary>
        /// HideControl clears the view model again, so the first clear only repeats that step.
        /// </summary>
        private void Instance_OnOnCloseWorkspace(object sender, WorkspaceCloseEventArgs e)
        {
            _viewModelMain.ClearControl();
            HideControl();
        }

        /// <summary>
        /// Clears the view model, hides every child (the ElementHost), then hides the control
        /// itself.
        /// </summary>
        private void HideControl()
        {
            _viewModelMain.ClearControl();
            Controls.OfType<Control>().Execute(ctrl => ctrl.Hide());
            SetVisibleCore(false);
        }

        /// <summary>
        /// Runs in the reverse order of HideControl: the control becomes visible before its
        /// children are shown.
        /// </summary>
        private void ShowControl()
        {
            SetVisibleCore(true);
            Controls.OfType<Control>().Execute(ctrl => ctrl.Show());
        }

        /// <summary>
        /// Takes a Guid rather than using the active project, so callbacks from any initialised
        /// project mark the right one modified.
        /// </summary>
        private void SetModifiedTrue(Guid projectGuid)
        {
            Model.Instance.SetProjectModified(projectGuid, true);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "UCNotificationPolicy";
            Size = new Size(341, 179);
            ResumeLayout(false);
        }
    }
}

namespace Solnolia.Controls.UserControls.NotificationPolicy.PropertyUiModels
{
    /// <summary>
    /// Minimal IObjectPoolItem with fixed values, used as the null entry. ToString returns Name for
    /// display, and this class never raises Changed.
    /// </summary>
    public class ObjectPoolItemDummy : IObjectPoolItem
    {
        public ObjectPoolItemDummy(uint objectId, string name, string typeName)
        {
            ObjectId = objectId;
            Name = name;
            TypeName = typeName;
        }

        public uint ObjectId { get; }

        public string Name { get; }

        public string TypeName { get; }
        public event Action Changed;

        public override string ToString()
        {
            return Name;
        }
    }
}
