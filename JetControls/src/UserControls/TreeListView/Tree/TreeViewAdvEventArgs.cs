/*
 * Carries the tree model being replaced and the model replacing it to model-change handlers; both
 * are set once in the constructor and read-only afterwards.
 */
using System;
using System.Runtime.InteropServices;

namespace Solnolia.Controls.UserControls.TreeListView.Tree
{
	/// <summary>
	/// Passed to BeforeModelChanged and AfterModelChanged.
	/// </summary>
	[ComVisible(false)]
	public class TreeViewAdvEventArgs : EventArgs
	{
		public ITreeModel OldModel { get; private set; }

		public ITreeModel NewModel { get; private set; }

		public TreeViewAdvEventArgs(ITreeModel oldModel, ITreeModel newModel)
		{
			OldModel = oldModel;
			NewModel = newModel;
		}
	}
}
