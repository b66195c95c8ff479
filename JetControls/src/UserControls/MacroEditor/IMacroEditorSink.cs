/*
 * COM dual callback interface handed to IMacroEditorGrid.Init. Through it the grid reports new
 * macros, modified state and the current macro, and asks the host for the macro list, an
 * extern-variable list and the project Guid.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.MacroEditor
{
    [ComVisible(true), Guid("7828C8DE-4A23-466D-BCFE-23EAB0022C63"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMacroEditorSink
    {
        void SetParent(IntPtr parent);

        String GetMacroList();
        String BuildEditExternVarList(int nMacroObjectId, String sCurrentExternVars, String sMacroCode, String sLocalVars);

        void AddNewMarco(String sNewName, int nNewObjectId);
        void ChangeModified(bool bModified);

        void ChangeCurrentMacro(int nMacroObjectId);

        void Reload();

        Guid GetProjectGuid();

        void SelectMacro();
        void ReplaceMacro();
    }
}
