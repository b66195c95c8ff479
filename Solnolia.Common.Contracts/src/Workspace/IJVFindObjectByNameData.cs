using Solnolia.Common.Contracts.Enum;
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    /// <summary>
    /// Read-only data handed to IJVWorkspaceControllerSink.OnFindObjectByName. The interface is
    /// dual, so member order fixes the vtable; add new properties only at the end.
    /// </summary>
    [Guid("9F3389B7-4722-4377-9BFC-8C0B4BE4E7AA")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJVFindObjectByNameData
    {
        /// <summary>
        /// Suchtext, Datenfeld des Dialogs "NameToSearch"
        /// </summary>
        string ObjectName { get; }
        /// <summary>
        /// Case sensitive
        /// </summary>
        bool MatchCase { get; }
        /// <summary>
        /// Match only whole word objects
        /// </summary>
        bool MatchWholeWord { get; }
        /// <summary>
        /// Entscheid, ob in absteigender ("Dim.xy") oder aufsteigender
        /// ("My.Macro1") Reihenfolge gesucht wird
        /// </summary>
        FindDialogSearchDirection FindDialogSearchDirection { get; }

        /// <summary>
        /// Israja, ist es die erste Suche?
        /// </summary>
        bool WasStartedOnce { get; }
        /// <summary>
        /// Ort der Suche, ob nur Masken oder auch die 
        /// FrameObjecte des PageRoots durchsucht werden sollen
        /// </summary>
        FindDialogSearchIn FindDialogSearchIn { get; }
    }
}
