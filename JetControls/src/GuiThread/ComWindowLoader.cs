using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GuiThreadInstance = Solnolia.Controls.GuiThread.GuiThread;

namespace Solnolia.Controls.GuiThread
{
    /// <summary>
    /// Loader base of the COM window loaders: the subclass builds its control in
    /// CreateAndInitUserDefinedControl, and this class hosts it as WindowFormsLoader does.
    /// </summary>
    [ComVisible(false)]
    public abstract class ComWindowLoader : WindowFormsLoader, IComWindowLoader
    {
        /// <summary>
        /// Subclasses create their control here and call the base last; a null control aborts the
        /// window or dialog.
        /// </summary>
        protected virtual void CreateAndInitUserDefinedControl(ref Control userDefinedControl)
        {
        }

        protected override Control OnCreateControl()
        {
            Control control = null;
            CreateAndInitUserDefinedControl(ref control);
            return control;
        }

        /// <summary>
        /// The form becomes a child of the parent window, which also owns it, so the owner handle
        /// is not needed.
        /// </summary>
        public IntPtr CreateWindowWrapper(IntPtr parentWnd, IntPtr ownerWnd)
        {
            return CreateAndShowDotNetWindow(parentWnd);
        }

        /// <summary>
        /// Without a parent the host's main window is used.
        /// </summary>
        public IntPtr CreateAndShowDotNetWindow()
        {
            HandleDisposed();
            return CreateAndShowDotNetWindow(GuiThreadInstance.Instance.GetJvsWnd().Handle);
        }

        public void ShowWindow(bool bShow)
        {
            HandleDisposed();
            GuiThreadInstance.Instance.ExecuteRequest(new Action<bool>(SetFormVisible), bShow);
        }

        private void SetFormVisible(bool visible)
        {
            Form form = WrappedControl == null ? null : WrappedControl.FindForm();
            if (form != null)
            {
                form.Visible = visible;
            }
        }

        public void DisposeDotNetWindow()
        {
            Dispose();
        }

        public int GetMinimumWidth()
        {
            return WrappedControl == null ? 0 : WrappedControl.MinimumSize.Width;
        }

        public int GetMinimumHeigth()
        {
            return WrappedControl == null ? 0 : WrappedControl.MinimumSize.Height;
        }
    }
}
