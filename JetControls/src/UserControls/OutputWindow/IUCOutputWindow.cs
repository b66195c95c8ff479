/*
 * COM dual interface with two calls. OnAddItem passes one entry's project Guid, object ID, type,
 * text and 64-bit code, and OnClear takes nothing.
 */
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.OutputWindow
{
    [ComVisible(true), Guid("CF43B8FC-16E7-4A06-BF39-8AA67CB84EBD"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IUCOutputWindow
    {
        void OnAddItem(Guid projectGuid, int objectId, int type, string text, Int64 code);
        void OnClear();
    }
}
