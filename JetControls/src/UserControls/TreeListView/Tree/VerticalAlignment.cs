using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Declared order is Top, Bottom, Center, so Center has the value 2 and not 1.
	/// </summary>
	[ComVisible(false)]
	public enum VerticalAlignment
	{
		/// <summary>
		/// Node's content is aligned to top of the row.
		/// </summary>
		Top,
		/// <summary>
		/// Node's content is aligned to bottom of the row.
		/// </summary>
		Bottom,
		/// <summary>
		/// Node's content is aligned to center of the row.
		/// </summary>
		Center
	}
}
