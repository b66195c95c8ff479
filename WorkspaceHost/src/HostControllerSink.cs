// Stands in for the native main window's workspace controller sink (IJVWorkspaceControllerSinkCOM, handed to
// Solnolia.JVWorkspaceView's JVWorkspaceController; that program is not in this repository): it answers which views are docked,
// opens a document's or a pool object's control, hands a tag database to the docked external data references,
// shows or hides a docked view, shows the selected pool object in the property grid, and records the other calls
// and returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Solnolia.Common.Contracts.Deployment;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.Common.JetViewSystem.Platforms;
using Solnolia.Controls.UserControls.MacroEditor;
using Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.WinFormsUserControl;
using Solnolia.JetComponentFactory.Base;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JetComponentFactory.Native;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceView.ResourceView;
using Solnolia.JVWorkspaceView.Views.ObjectLabelReferenceList;
using Solnolia.JVWorkspaceView.WorkspaceController;

namespace WorkspaceHost
{
    public class HostControllerSink : IJVWorkspaceControllerSinkCOM
    {
        private readonly MainWindow _host;

        public HostControllerSink(MainWindow host)
        {
            _host = host;
        }

        /// <summary>The names of the calls the controller made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        private void Record(string name)
        {
            Calls.Add(name);
        }

        /// <summary>The workspace tree, the hardware tree and the variable grid are docked in the main window.</summary>
        public bool IsViewDocked(ViewType vt)
        {
            Record("IsViewDocked");
            return vt == ViewType.Workspace || vt == ViewType.Hardware || vt == ViewType.VariableView;
        }

        /// <summary>Opens the document in its control as a page of the main window: a resource file in the resource grid.</summary>
        public void OnOpenDocument(Guid guidProject, string documentFile)
        {
            Record("OnOpenDocument");
            if (_host.SelectDocument(documentFile))
                return;
            switch (Path.GetExtension(documentFile).ToLowerInvariant())
            {
                case ".jrc":
                    ResourceGrid grid = new ResourceGrid();
                    _host.AddDocument(documentFile, grid);
                    ((IResourceGrid)grid).InitGrid(Model.Instance.GetProjectFromGuid(guidProject).FindItemGuidFromPath(documentFile), guidProject, _host.Handle);
                    break;
            }
        }

        public void OnShowDockingWindow(DockWndType dockWndType, bool bShow)
        {
            Record("OnShowDockingWindow");
            if (dockWndType == DockWndType.MessageLogger)
                _host.ShowMessageLogger(bShow);
        }

        public void OnDisplaySelected(Guid guidProject, string selecteDisplayName) { Record("OnDisplaySelected"); }

        /// <summary>The docked external data references show the tag database (none under Mono: WPF).</summary>
        public void OnOpenTagDBFile(Guid guidProject, Guid guidTagDBItem)
        {
            Record("OnOpenTagDBFile");
            (_host.ExternalDataReferences as IUCExternalDataReferences)?.OpenTagDbFile(guidProject, guidTagDBItem);
        }

        public void OnAddNewProject(string projectFullFileName, string sDisplayTemplate, int platformId, bool bCreateNewWorkspace) { Record("OnAddNewProject"); }

        /// <summary>Shows the selected pool object (the last pointer of the context) in the main window's property grid.</summary>
        public void OnObjectSelectionChanged(Guid guidProject, Guid guidMask, IEnumerator context)
        {
            Record("OnObjectSelectionChanged");
            IntPtr selected = IntPtr.Zero;
            while (context.MoveNext())
                selected = (IntPtr)context.Current;
            if (selected != IntPtr.Zero)
                _host.PropertyGridSink.ShowObjects(_host.PropertyGrid, guidProject, new[] { selected });
        }

        /// <summary>
        /// Opens the pool object (the last pointer of the context) in its editor as a page of the main window: an
        /// object label reference list in its list control, a macro in the macro editor grid. The other objects belong
        /// to the native editors.
        /// </summary>
        public void OnEditObjectItem(Guid guidProject, Guid guidMask, IEnumerator context)
        {
            Record("OnEditObjectItem");
            List<IntPtr> pointers = new List<IntPtr> { IntPtr.Zero };
            while (context.MoveNext())
                pointers.Add((IntPtr)context.Current);
            IntPtr objectPtr = pointers[pointers.Count - 1];
            ObjectPool pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject);
            ObjectPoolItem item = pool?.GetObjectPoolItem(objectPtr);
            if (item == null || _host.SelectDocument(item.Name))
                return;
            switch (item.Type)
            {
                case NativeObjectType.ObjectLabelReferenceList:
                    ObjectLabelReferenceListCtrl list = new ObjectLabelReferenceListCtrl();
                    _host.AddDocument(item.Name, list);
                    list.Show(guidProject, objectPtr);
                    break;
                case NativeObjectType.Macro:
                    EditMacro(guidProject, guidMask, (MacroItem)item, pool.GetObjectPoolItem(pointers[Math.Max(0, pointers.Count - 2)]) as EventItem,
                        pool.GetObjectPoolItem(pointers[Math.Max(0, pointers.Count - 3)]));
                    break;
            }
        }

        /// <summary>
        /// Opens the macro in the macro editor grid as a page of the main window, with its code and variables and, for the
        /// macro of an event, the event's header: its object (the mask for an event of a mask), its name and parameters
        /// in the platform template, its conditions and hot key.
        /// </summary>
        private void EditMacro(Guid guidProject, Guid guidMask, MacroItem macro, EventItem eventItem, ObjectPoolItem owner)
        {
            MacroEditorGrid editor = new MacroEditorGrid();
            _host.AddDocument(macro.Name, editor);
            editor.Init(new HostMacroEditorSink(guidProject), guidMask, true);
            if (eventItem != null)
            {
                JVEventTemplate template;
                JVPlatformMgr.GetPlatformTemplate(Model.Instance.GetProjectFromGuid(guidProject).PlatformType).EventTemplates.EventTemplates.TryGetValue(eventItem.ID, out template);
                owner = owner ?? (Model.Instance.GetItemFromGuid(guidMask) is JVFileItem mask ? Model.Instance.GetNativeMaskObject(mask) : null);
                editor.SetEvent(eventItem.RawObjectPtr);
                editor.SetHeader(owner?.Name, template?.Name, owner?.ObjectId ?? 0, eventItem.Parameters, template == null ? "" : string.Join(",", template.Parameters), eventItem.KeyCode.Value);
            }
            editor.SetMacroCode((int)macro.ObjectId, string.Join(",", macro.LocalVariables), macro.ExternVariables);
        }

        /// <summary>Adds a new macro to the event and opens it in the macro editor grid as a page of the main window.</summary>
        public unsafe void OnAddMacroToEvent(Guid guidProject, IntPtr objectPtr, IntPtr eventPtr)
        {
            Record("OnAddMacroToEvent");
            ObjectPool pool = NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(guidProject);
            ObjectPoolItem macro = MacroItem.CreateNewObject(pool, false);
            ((INativeBaseObject*)eventPtr)->AddChild((INativeBaseObject*)macro.RawObjectPtr);
            HostModelSink.PoolModified(guidProject);
            MacroEditorGrid editor = new MacroEditorGrid();
            _host.AddDocument(macro.Name, editor);
            editor.Init(new HostMacroEditorSink(guidProject), Guid.Empty, true);
            editor.SetEvent(eventPtr);
            editor.SetMacroCode((int)macro.ObjectId, "", "");
        }
        public void OnLoadObjectPool(Guid guidProject, ViewUpdateHint hint) { Record("OnLoadObjectPool"); }
        public void OnMouseOverObjectItem(Guid guidProject, IntPtr objectPtr) { Record("OnMouseOverObjectItem"); }
        public void OnShowResourceIdUsage(Guid guidProject, Guid guidResource, string resourceNamspaceAndId, IEnumerator objectPoolItems) { Record("OnShowResourceIdUsage"); }
        public void OnRefreshResourceGrid(Guid guidProject, Guid guidResource) { Record("OnRefreshResourceGrid"); }
        public void OnRefreshMacroEditors(IntPtr macroPtr) { Record("OnRefreshMacroEditors"); }
        public void OnShowHardwareVariableReferences(string hardwareName, Guid guidHardware, Guid guidProject, IEnumerator references) { Record("OnShowHardwareVariableReferences"); }
        public void OnAddDynamicToComponent(Guid guidProject, IntPtr MaskPtr, IntPtr ObjectPtr, IntPtr ProxyPtr, IntPtr VariablePtr, DynamicType dynType, string EndPoint) { Record("OnAddDynamicToComponent"); }
        public void OnFindObjectByName(IJVFindObjectByNameData findObjectByNameData) { Record("OnFindObjectByName"); }
        public void OnDeploymentOptionsChanged(IDeploymentOptions options) { Record("OnDeploymentOptionsChanged"); }

        /// <summary>
        /// Applies the edited hot keys to the project's pool: each button's or soft key's "HotKey" and each of its
        /// events' "KeyCode", the native values the dialog reads back; an empty result (cancelled) changes nothing.
        /// </summary>
        public unsafe void OnFinishedEditProjectHotkeys(Guid guidProject, string sXMLResult)
        {
            Record("OnFinishedEditProjectHotkeys");
            if (string.IsNullOrEmpty(sXMLResult))
                return;
            System.Xml.XmlDocument result = new System.Xml.XmlDocument();
            result.LoadXml(sXMLResult);
            foreach (System.Xml.XmlElement node in result.SelectNodes("RootNode/object"))
            {
                Solnolia.JetComponentFactory.Native.INativeBaseObject* obj = (Solnolia.JetComponentFactory.Native.INativeBaseObject*)new IntPtr(long.Parse(node.GetAttribute("ObjectPtr")));
                if (node.HasAttribute("KeyCode"))
                    obj->SetProperty("HotKey", int.Parse(node.GetAttribute("KeyCode")));
                foreach (System.Xml.XmlElement eventNode in node.SelectNodes("Events/Event"))
                {
                    for (int i = 0; i < obj->GetChildCount(); i++)
                    {
                        if (obj->GetChildAt(i)->GetName() == eventNode.GetAttribute("EventName"))
                            obj->GetChildAt(i)->SetProperty("KeyCode", int.Parse(eventNode.GetAttribute("KeyCode")));
                    }
                }
            }
            HostModelSink.PoolModified(guidProject);
        }

        public void OnObjectMultiSelectionChanged(Guid guidProject, Guid guidMask, IEnumerator selectedObjects) { Record("OnObjectMultiSelectionChanged"); }
        public void OnFolderNameChanged(Guid guidProject, string sNewFolderName, string sOldFolderName) { Record("OnFolderNameChanged"); }
    }
}
