/*
 * Returns tooltip text for a given tree node and node control.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	[ComVisible(false)]
	public interface IToolTipProvider
	{
		string GetToolTip(TreeNodeAdv node, Tree.NodeControls.NodeControl nodeControl);
	}
}
