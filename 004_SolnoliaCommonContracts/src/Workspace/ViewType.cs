using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
    [Guid( "D626B393-8F86-4282-87A2-2C7E8108E203" )]
    public enum ViewType
    {
        /// <summary>
        /// 0 is the default of an unset ViewType.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// TreeView mit den jetViewSoft - Objekten JVWorkspace, jetViewSoft - Projekten,
        /// jetViewSoft - Frames und jetViewSoft - Seiten
        /// </summary>
        Workspace = 1,

        /// <summary>
        /// und Symbole der Größen width, height nebst Attributen wie "Margin" und "Adopted"; 
        /// 
        /// Für die THMI als zweite (und bei Frames kommt noch die dritte dazu, nämlich für den Frame-Quellcode).
        /// </summary>
        ObjectPoolWnd = 2,

        /// <summary>
        /// Variable and VariableView share 2 with ObjectPoolWnd, and MsgViewNT and ItemView share
        /// 6. A switch cannot list both names of one value, and ToString may give either name, so
        /// compare values.
        /// </summary>
        Variable = 2,
        VariableView = 2,

        /// <summary>Sollte im Lauf der Zeit bekommen jede ProjektSeite eine eigene Source View </summary>
        Source = 3,

        /// <summary>Fall eines Pages Root-Frames. Gibt es nur noch bei der Thmi prgrSoft, jetViewSoft KENNT KEIN ProjectrootFRAme</summary>
        ObjectPoolWnd2 = 4,
        /// <summary>Obsolete</summary>
        MsgViewNT = 6,

        /// <summary>Versorgt den für das generische Macro-Editieren zuständigen Teil mit Links für Xref-Tabelle und Requirements</summary>
        ItemView = 6,

        /// <summary>Versorgt den für Hardware-Variablen(verweise) zuständigen Teil mit Links für Xref-Tabelle mit allerlei Ressorcen (Dynamisiderungs ..., wo konkret? )</summary>
        Hardware_XrefView = 7
    }
}
