/*
 * A COM-visible WinForms control that hosts a WPF output list in an ElementHost and fills it from
 * OutputListController events. Calls may arrive from any thread: they are moved to the UI thread,
 * the log type is mapped to a list category, and each message is wrapped as an
 * OutputListItemBuild. The control stays hidden until a workspace item is loaded, and it hides
 * itself and clears the list again when the workspace closes. Dispose removes the static and model
 * event subscriptions that the constructor adds.
 */
using Solnolia.Common.Components.Extensions;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceModel.WorkspaceEventArgs;
using OutputWindow_Contracts.Callback;
using OutputWindow_Contracts.Models;
using OutputWindow_Contracts.ViewModels;
using OutputWindow_Impl.Converter;
using OutputWindow_Impl.Models;
using OutputWindow_Impl.ViewModels;
using OutputWindow_Impl.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Solnolia.Controls.UserControls.OutputWindow
{
    using OP = OutputWindow_Contracts.Enums.OutputListCategory;

    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("JetControls.OutputWindow")]
    [System.Runtime.InteropServices.Guid("FC704874-399E-428A-A3D5-EFFD65D3ECD2")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class UCOutputWindow : System.Windows.Forms.UserControl, IOutputListCallback, IUCOutputWindow
    {
        public UCOutputWindow()
        {
            InitializeComponent();
            // These subscriptions on the model singleton and the static controller keep this
            // control reachable until Dispose removes them.
            Solnolia.JVWorkspaceModel.Model.Instance.ItemLoaded += Instance_OnItemLoaded;
            Solnolia.JVWorkspaceModel.Model.Instance.OnCloseWorkspace += Instance_OnOnCloseWorkspace;

            OutputListController.OnAddItemHandler += OnAddItem;
            OutputListController.OnClear += OnClear;

            //Do WPF
            IOutputListViewModel outputListVM = new OutputListViewModel(this);

            _outputListService = outputListVM;

            // Columns bind to IOutputListItem properties by name; the first one shows Category as
            // a 25-wide image.
            _outputListService.ConfigColumns(new List<IOutputListTextColumnDefinition>()
            {
                new OutputListImageColumnDefinition(string.Empty, nameof(IOutputListItem.Category), new OutputListItemCategoryToImageConverter(), 25d),
                new OutputListTextColumnDefinition("Object", nameof(IOutputListItem.ObjectId)),
                new OutputListTextColumnDefinition("Description", nameof(IOutputListItem.Description)),
                new OutputListTextColumnDefinition("Error", nameof(IOutputListItem.ErrorCode)),
                new OutputListTextColumnDefinition("Project", nameof(IOutputListItem.ProjectName))
            });
            WpfControl = new OutputList(outputListVM);

            _elementHost = new ElementHost()
            {
                Parent = this,
                Dock = System.Windows.Forms.DockStyle.Fill,
                Child = WpfControl,
                MinimumSize = new System.Drawing.Size(240, (int)WpfControl.DesiredSize.Height)
            };
        }

        public void OnAddItem(Guid projectGuid, int objectId, int type, string text, long code)
        {
            // BeginInvoke queues the call on the UI thread without waiting, so the caller returns
            // before the item is added.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Guid, int, int, string, long>(OnAddItem), 
                    new Object[] { projectGuid, objectId, type, text, code });
                return;
            }

            OP listCategory = OP.General;
            // Info, Information, InfoAutomaticSave and InfoRebuild all become Info, and Warning
            // and Error keep their own category. Any other value stays General and is dropped by
            // the check below.
            switch ((LogInfoType)type)
            {
                case LogInfoType.Info:
                    listCategory = OP.Info;
                    break;
                case LogInfoType.Information:
                    listCategory = OP.Info;
                    break;
                case LogInfoType.Warning:
                    listCategory = OP.Warning;
                    break;
                case LogInfoType.Error:
                    listCategory = OP.Error;
                    break;
                case LogInfoType.InfoAutomaticSave:
                    listCategory = OP.Info;
                    break;
                case LogInfoType.InfoRebuild:
                    listCategory = OP.Info;
                    break;
            }

            if (listCategory != OP.General)
            {
                _outputListService.Add(new IOutputListItem[]
                {
                    new OutputListItemBuild(listCategory, Model.Instance.GetProjectFromGuid(projectGuid), objectId, (uint) code, text)
                });
            }
        }

        public void OnClear()
        {
            // Like OnAddItem, the call is marshalled to the UI thread before the list is cleared.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(OnClear));
                return;
            }

            _outputListService.Clear();
        }

        /// <summary>
        /// Ensures the unsubscription and base disposal run only once, even if Dispose is called
        /// again.
        /// </summary>
        private bool _disposed = false;

        private readonly IOutputListService _outputListService;
        private readonly ElementHost _elementHost;
        private System.ComponentModel.IContainer components = null;
        private OutputList WpfControl { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            Solnolia.JVWorkspaceModel.Model.Instance.ItemLoaded -= Instance_OnItemLoaded;
            Solnolia.JVWorkspaceModel.Model.Instance.OnCloseWorkspace -= Instance_OnOnCloseWorkspace;
            OutputListController.OnAddItemHandler -= OnAddItem;
            OutputListController.OnClear -= OnClear;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only build items can be opened: the item's project gives the object pool, the pool finds
        /// the object by ObjectId, and its raw pointer is handed to the COM sink to open in the
        /// component editor.
        /// </summary>
        void IOutputListCallback.OnGoToContext(IOutputListItem outputListItem)
        {
            if (outputListItem is IOutputListItemBuild x)
            {
                var objPtr = Model.Instance.GetObjectPool(Model.Instance.GetProjectFromGuid(x.ProjectGuid))
                    .GetObjectPoolItemById((uint)x.ObjectId).RawObjectPtr;

                Model.Instance.ComSink.OpenObjectInComponentEditor(x.ProjectGuid, objPtr);
            }
        }

        string IOutputListCallback.OnGetToolTip(IOutputListItem outputListItem)
        {
            if (outputListItem is IOutputListItemBuild x)
            {
                // The enum category prints as its member name, e.g. "ToolTip(Warning): text".
                return "ToolTip(" + x.Category + "): " + x.Description;
            }

            return "ToolTip(" + outputListItem.Category + "): Wrong Type";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Hidden as soon as it loads, so nothing shows before a workspace item arrives.
            this.HideControl();
        }

        private void Instance_OnItemLoaded(JVItemBase obj)
        {
            // Only a workspace item makes the control visible; other loaded items are ignored.
            if (obj is JVWorkspaceItem)
            {
                this.ShowControl();
            }
        }

        private void Instance_OnOnCloseWorkspace(object sender, WorkspaceCloseEventArgs e)
        {
            HideControl();
        }

        private void HideControl()
        {
            // The list is cleared first so that entries from a closed workspace do not reappear
            // when the control is shown again.
            _outputListService.Clear();

            this.Controls.OfType<Control>().Execute(ctrl => ctrl.Hide());
            this.SetVisibleCore(false);
        }

        private void ShowControl()
        {
            // Showing happens in the reverse order of hiding: the control itself first, then its
            // child controls.
            this.SetVisibleCore(true);
            this.Controls.OfType<Control>().Execute(ctrl => ctrl.Show());
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCOutputWindow";
            this.Size = new System.Drawing.Size(341, 179);
            this.ResumeLayout(false);
        }
    }
}
