/*
 * COM dual interface through which a host drives a macro editor grid. Init passes in the
 * IMacroEditorSink the grid calls back into, a Guid and a header-visibility flag. The host pushes
 * header, macro code, variables and a choice list in as strings, and reads code, variables,
 * parameters, macro ID and key code back; each edit action has a matching Can query.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.MacroEditor
{
    [ComVisible(true), Guid("B62FB526-D4D1-480D-A314-469ADB5F3895"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMacroEditorGrid
    {
        void Init(IMacroEditorSink parent, Guid guiMask, bool bShowEventHeader);
        void ReleaseSink();
        void ShowEditor(bool bShow);
        void LockUpdate(bool bLock);
        void ResetUndo();
        void SetModifiedFlag(bool bModified);
        bool GetModifiedFlag();
        bool HasFocus();
        void SetEvent(IntPtr ptrEvent);

        void SetHeader(String sObjectName, String sEventName, uint nObjectID, String sEventAttributes, String sEventParameters, int KeyCode);
        void SetMacroCode(int nMacroObjectId, String sLocals, String sExternVariables);
        void SetMacroChoiceList(String sItems, int nSelectedMaxroID);

        String GetExternVariables();
        int GetMacroID();
        int GetKeyCode();
        String GetMacroCode();
        String GetLocalVariables();
        String GetParams();
        void SetCommand(int nHandle, String sCommand);

        void SetFocus();

        // Edit
        void Copy();
        bool CanCopy();
        void Paste();
        bool CanPaste();
        void Redo();
        bool CanRedo();
        void Cut();
        bool CanCut();
        void Undo();
        bool CanUndo();
        void SaveAll();
    }
}
