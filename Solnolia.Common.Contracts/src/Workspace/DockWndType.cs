/*
 * COM-visible identifiers of dockable windows.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    [ComVisible(true)]
    [Guid("1E76DB30-5829-4BF4-9143-BD345343DA12")]
    public enum DockWndType
    {
        Unknown = 0,

        /// <summary>Fenster für Meldungsausgabe im Programm JetViewSoft</summary>
        MessageLogger = 1,

        /// <summary>
        /// Error is an alias of MessageLogger. Both are 1, so ToString and switch labels cannot
        /// tell them apart.
        /// </summary>
        Error = MessageLogger
    }
}
