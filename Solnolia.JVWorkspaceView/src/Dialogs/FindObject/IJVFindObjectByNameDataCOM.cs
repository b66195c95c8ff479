/*
 * Exposes the find-by-name search settings to COM clients as read-only properties: search text,
 * case and whole-word matching, direction, scope, and whether a search already ran.
 */
using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.Contracts.Workspace;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	[ComVisible(true)]
	[Guid("8350B41A-9C1D-4354-82D2-FB6E37B57C43")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IJVFindObjectByNameDataCOM : IJVFindObjectByNameData
	{
		string ObjectName { get; }
		bool MatchCase { get; }
		bool MatchWholeWord { get; }
		FindDialogSearchDirection FindDialogSearchDirection { get; }
		bool WasStartedOnce { get; }
		FindDialogSearchIn FindDialogSearchIn { get; }
	}
}
