// Stands in for the native main window's sink of a macro editor page (IMacroEditorSink, handed to JetControls's
// MacroEditorGrid; that program is not in this repository): it names the page's project and macro, and records
// the other calls.
using System;
using System.Collections.Generic;
using Solnolia.Controls.UserControls.MacroEditor;

namespace WorkspaceHost
{
    public class HostMacroEditorSink : IMacroEditorSink
    {
        private readonly Guid _guidProject;

        public HostMacroEditorSink(Guid guidProject)
        {
            _guidProject = guidProject;
        }

        /// <summary>The names of the calls the macro editor made, in order.</summary>
        public List<string> Calls { get; } = new List<string>();

        public Guid GetProjectGuid() { return _guidProject; }
        public string GetMacroList() { Calls.Add("GetMacroList"); return ""; }
        public string BuildEditExternVarList(int nMacroObjectId, string sCurrentExternVars, string sMacroCode, string sLocalVars) { Calls.Add("BuildEditExternVarList"); return sCurrentExternVars; }
        public void SetParent(IntPtr parent) { Calls.Add("SetParent"); }
        public void AddNewMarco(string sNewName, int nNewObjectId) { Calls.Add("AddNewMarco"); }
        public void ChangeModified(bool bModified) { Calls.Add("ChangeModified"); }
        public void ChangeCurrentMacro(int nMacroObjectId) { Calls.Add("ChangeCurrentMacro"); }
        public void Reload() { Calls.Add("Reload"); }
        public void SelectMacro() { Calls.Add("SelectMacro"); }
        public void ReplaceMacro() { Calls.Add("ReplaceMacro"); }
    }
}
