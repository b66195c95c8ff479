using System;
using System.Runtime.InteropServices;

namespace Solnolia.Common.Contracts.Workspace
{
	/// <summary>
	/// Exposed to COM, so member order sets the numeric values seen by native callers and must stay
	/// fixed.
	/// </summary>
	[ComVisible(true)]
	[Guid("E5DD5226-69D0-489E-9BA0-8387EEB0C3DA")]
    public enum ViewType
    {
		Any = 0,

        /// <summary>
        /// 0 is the default of an unset ViewType.
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// TreeView mit den jetViewSoft - Objekten JVWorkspace, jetViewSoft - Projekten,
        /// jetViewSoft - Frames und jetViewSoft - Seiten
        /// </summary>
        Workspace = 1,
        WorkspaceView = Workspace,
        ViewTypeWorkspace = Workspace,
        WorkspaceTreeView = Workspace,
        WorkspaceProjectView = Workspace,
        PROJECT_VIEW = Workspace,
        JVProject = Workspace,
        MainFrame = Workspace,
        Main = Workspace,

		Hardware = 2,
        HardwareView = Hardware,

		All = 3,

        /// <summary>Fall eines Pages Root-Frames. Gibt es nur noch bei der Thmi prgrSoft, jetViewSoft KENNT KEIN ProjectrootFRAme</summary>
        ObjectPoolWnd2 = 4,

        /// <summary>
        /// und Symbole der Größen width, height nebst Attributen wie "Margin" und "Adopted"; 
        /// 
        /// Für die THMI als zweite (und bei Frames kommt noch die dritte dazu, nämlich für den Frame-Quellcode).
        /// </summary>
        ObjectPoolWnd = 5,

        /// <summary>
        /// Variable and VariableView share 5 with ObjectPoolWnd, and MsgViewNT and ItemView share
        /// 6. A switch cannot list both names of one value, and ToString may give either name, so
        /// compare values.
        /// </summary>
        Variable = 5,
        VariableView = 5,

        /// <summary>Obsolete</summary>
        MsgViewNT = 6,

        /// <summary>Versorgt den für das generische Macro-Editieren zuständigen Teil mit Links für Xref-Tabelle und Requirements</summary>
        ItemView = 6,

        /// <summary>Versorgt den für Hardware-Variablen(verweise) zuständigen Teil mit Links für Xref-Tabelle mit allerlei Ressorcen (Dynamisiderungs ..., wo konkret? )</summary>
        Hardware_XrefView = 7,

        /// <summary>Sollte im Lauf der Zeit bekommen jede ProjektSeite eine eigene Source View </summary>
        Source = 8,

        Editor = 9
    }
}
