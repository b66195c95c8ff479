/*
 * Pairs a workspace item with a bitmap for a tooltip, and declares the Win32 RECT layout and two
 * user32 functions that read and set a window's screen bounds.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using Solnolia.Common;
using Solnolia.Common.Contracts.Workspace;
using Solnolia.Controls.UserControls.TreeListView.Tree;
using Solnolia.JetComponentFactory.Managed;
using Solnolia.JVWorkspaceModel;
using Solnolia.JVWorkspaceModel.Workspace;
using Solnolia.JVWorkspaceModel.Workspace.Project;
using Solnolia.JVWorkspaceView.Properties;
using Solnolia.JVWorkspaceView.TreeViewBase;
using Solnolia.JVWorkspaceView.WorkspaceController;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Solnolia.JVWorkspaceView.WorkspaceView
{
	public partial class JVWorkspaceView : UserControl, IJVWorkspaceView
	{

		#region class TooltipInfo

		private class TooltipInfo
		{
			public TooltipInfo(JVItemBase baseItem, Bitmap bitmap)
			{
				BaseItem = baseItem;
				Bitmap = bitmap;
			}

			public JVItemBase BaseItem
			{
				get;
				private set;
			}

			public Bitmap Bitmap
			{
				get;
				private set;
			}

			/// <summary>
			/// Disposes the bitmap this object holds, so callers must not use it afterwards; a
			/// second call disposes nothing because Bitmap is already null.
			/// </summary>
			public void Clear()
			{
				if (Bitmap != null)
				{
					Bitmap.Dispose();
				}

				Bitmap = null;
				BaseItem = null;
			}

		}

		#endregion

		#region struct Rect

		/// <summary>
		/// Sequential layout keeps the four ints in Win32 RECT order so GetWindowRect can fill the
		/// struct through ref.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;        // x position of upper-left corner
			public int Top;         // y position of upper-left corner
			public int Right;       // x position of lower-right corner
			public int Bottom;      // y position of lower-right corner
		}

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(System.IntPtr hWnd, ref RECT lpRect);

		/// <summary>
		/// MoveWindow takes a width and a height rather than right and bottom coordinates; for
		/// example, Left 100 and Right 350 give a width of 250.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern bool MoveWindow(System.IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

		#endregion
	}
}
