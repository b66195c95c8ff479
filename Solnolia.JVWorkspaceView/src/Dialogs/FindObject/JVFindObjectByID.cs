using System;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JVWorkspaceModel.Workspace;

namespace Solnolia.JVWorkspaceView.Dialogs.FindObject
{
	/// <summary>
	/// Matches a tree node whose item has the object ID entered in DlgGotoObjectId.
	/// </summary>
	public class JVFindObjectByID : JVFindObjectBase
	{
		public string ObjectID { get; set; } = string.Empty;

		public override bool Compare(TreeNodeAdv node)
		{
			var item = node?.Tag as JVItemBase;
			return item != null && !string.IsNullOrEmpty(ObjectID)
				&& string.Equals(item.ObjectID, ObjectID.Trim(), StringComparison.OrdinalIgnoreCase);
		}
	}
}
