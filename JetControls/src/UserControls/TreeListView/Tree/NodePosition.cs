/*
 * Position relative to a node: Inside, Before or After it.
 */
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	[ComVisible(false)]
	public enum NodePosition
	{
		Inside,
		Before,
		After
	}
}
