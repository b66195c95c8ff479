using System.Runtime.InteropServices;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	/// <summary>
	/// What JVTreeItemSearch looks for: the direction, whether a search is under way, and the match of one node.
	/// </summary>
	[ComVisible(false)]
	public abstract class JVFindObjectBase
	{
		public FindDialogSearchDirection FindDialogSearchDirection { get; set; } = FindDialogSearchDirection.Down;

		public bool WasStartedOnce { get; set; }

		public abstract bool Compare(TreeNodeAdv node);
	}
}
