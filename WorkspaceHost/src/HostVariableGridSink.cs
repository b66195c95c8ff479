// Stands in for the native main window's variable grid sink (IVariableGridViewSink, handed to Solnolia.JVWorkspaceView's
// VariableGridView; that program is not in this repository): it records the calls and returns.
using System;
using System.Collections;
using System.Collections.Generic;
using Solnolia.Common.Contracts.Enum;
using Solnolia.JVWorkspaceView.VariableView;

namespace WorkspaceHost
{
    public class HostVariableGridSink : IVariableGridViewSink
    {
        /// <summary>The names of the calls the variable grid made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        private void Record(string name)
        {
            Calls.Add(name);
        }

        public void SetParent(IntPtr parent) { Record("SetParent"); }
        public void OnAddNewVariable(Guid projectGuid, JVSVarType type, bool bSelectIntoPropGrid) { Record("OnAddNewVariable"); }

        /// <summary>Deletes the variables (their native pointers) from the project's object pool; the project is modified.</summary>
        public unsafe void OnRemoveVariables(Guid projectGuid, IEnumerator Items)
        {
            Record("OnRemoveVariables");
            Solnolia.JetComponentFactory.Native.INativeObjectPool* pool = Solnolia.JetComponentFactory.Base.NativeComponents.GetObjectPoolMgr().GetProjectObjectPool(projectGuid).GetNativeObjectPool();
            while (Items.MoveNext())
                pool->DeleteObject((Solnolia.JetComponentFactory.Native.INativeBaseObject*)(int)Items.Current);
            HostModelSink.PoolModified(projectGuid);
        }

        public void OnDropFromExternalDataItems(Guid projectGuid, string sData) { Record("OnDropFromExternalDataItems"); }
        public void OnVarNameChanged(Guid guidProject, IntPtr pVarPointer) { Record("OnVarNameChanged"); }
        public void OnVarIDChanged(Guid guidProject, IntPtr pVarPointer) { Record("OnVarIDChanged"); }
        public void OnShowReferences(Guid guidProject, IntPtr pVarPointer) { Record("OnShowReferences"); }
        public void OnSelectionChanged(Guid guidProject, IntPtr pVarPointer) { Record("OnSelectionChanged"); }
        public void OnRefreshPreview() { Record("OnRefreshPreview"); }
    }
}
