/*
 * Watches the messages of a subclassed native window. On a mouse press, a wheel turn, a key press,
 * activation or focus, it calls NativeWindowSelected on the WindowFormsLoader entries of
 * ComObjectHandler's loader list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solnolia.Common.COM;
using Solnolia.Common.Components.Extensions;
using Solnolia.Controls.GuiThread;
using Solnolia.Controls.Utilities;

namespace Solnolia.Controls.NativeWindows
{
	public class NativeWindowObserver : NativeWindowBase
	{
		public NativeWindowObserver(IntPtr nativeHandle)
			: base(nativeHandle)
		{
		}

		protected override void WndProc(ref Message m)
		{
			switch ((WindowMessages)m.Msg)
			{
			case WindowMessages.WM_MBUTTONDOWN:
			case WindowMessages.WM_MOUSEWHEEL:
			case WindowMessages.WM_KEYDOWN:
			case WindowMessages.WM_ACTIVATE:
			case WindowMessages.WM_SETFOCUS:
			case WindowMessages.WM_LBUTTONDOWN:
			case WindowMessages.WM_RBUTTONDOWN:
				ComObjectHandler.Instance.LoaderList.OfType<WindowFormsLoader>().Execute(delegate(WindowFormsLoader loader)
				{
					loader.NativeWindowSelected();
				});
				break;
			}
			// Every message still reaches default processing. Without this call, the window would
			// stop handling input.
			base.WndProc(ref m);
		}
	}
}
