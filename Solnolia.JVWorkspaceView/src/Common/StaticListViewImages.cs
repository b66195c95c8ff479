/*
 * Names the fixed slots of JVListViewItem's shared image list; NoImage is index 0.
 */
using System.Runtime.InteropServices;

namespace Solnolia.JVWorkspaceView.Common
{
	[ComVisible(false)]
	public enum StaticListViewImages
	{
		NoImage,
	}
}
