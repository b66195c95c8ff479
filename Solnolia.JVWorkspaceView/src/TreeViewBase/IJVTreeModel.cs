using System;
using System.Runtime.InteropServices;
using Solnolia.Controls.UserControls.TreeListView.Tree;

namespace Solnolia.JVWorkspaceView.TreeViewBase
{
	/// <summary>
	/// Stellt das Baummodell dar, das in der <see cref="TreeViewAdv"/> verwendet wird.
	/// </summary>
	[ComVisible(false)]
	public interface IJVTreeModel : ITreeModel, IDisposable
	{
		/// <summary>
		/// Speichert den Baumzustand (zum Beispiel: expandierte Knoten, Scrollposition).
		/// </summary>
		void SaveState(TreeViewAdv tree);

		/// <summary>
		/// Lädt den gesicherten Baumzustand.
		/// </summary>
		void RestoreState(TreeViewAdv tree);
	}
}
