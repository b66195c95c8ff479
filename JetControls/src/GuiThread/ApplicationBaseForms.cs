using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Controls.GuiThread
{
    /// <summary>
    /// Form that hosts a .NET control for the native host; the three kinds below differ only in
    /// their window style.
    /// </summary>
    [ComVisible(false)]
    public abstract class ApplicationBaseForm : Form, IJVApplicationBaseForm
    {
        private readonly ApplicationBaseFormTypes _type;

        protected ApplicationBaseForm(ApplicationBaseFormTypes type)
        {
            _type = type;
            ShowInTaskbar = false;
        }

        public event Action DoUserWorkEvent;

        /// <summary>
        /// When set, a Ctrl or Alt shortcut that no control of this form handles is posted to the
        /// native parent window, so the host's accelerators still work while the form has focus.
        /// </summary>
        public bool SendUnhandledShortcutsToParent { get; set; }

        public Form GetWindowsForm()
        {
            return this;
        }

        ApplicationBaseFormTypes IJVApplicationBaseForm.GetType()
        {
            return _type;
        }

        public IntPtr CreateHWND(bool show)
        {
            CreateControl();
            if (show)
            {
                Show();
            }
            return Handle;
        }

        /// <summary>
        /// The user work starts once the window is on screen.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            DoUserWorkEvent?.Invoke();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (base.ProcessCmdKey(ref msg, keyData))
            {
                return true;
            }
            if (!SendUnhandledShortcutsToParent || (keyData & (Keys.Control | Keys.Alt)) == Keys.None)
            {
                return false;
            }
            IntPtr parent = GetParent(Handle);
            if (parent == IntPtr.Zero)
            {
                return false;
            }
            PostMessage(parent, msg.Msg, msg.WParam, msg.LParam);
            return true;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }

    /// <summary>
    /// A sizable .NET application window.
    /// </summary>
    [ComVisible(false)]
    public class DotNetAppForm : ApplicationBaseForm
    {
        public DotNetAppForm() : this(ApplicationBaseFormTypes.DotNetAppForm)
        {
        }

        public DotNetAppForm(ApplicationBaseFormTypes type) : base(type)
        {
            if (type == ApplicationBaseFormTypes.BorderNone)
            {
                FormBorderStyle = FormBorderStyle.None;
            }
        }
    }

    /// <summary>
    /// A borderless window that becomes a child of a native window.
    /// </summary>
    [ComVisible(false)]
    public class CppChildWindowForm : ApplicationBaseForm
    {
        public CppChildWindowForm() : base(ApplicationBaseFormTypes.CPPChildWindowForm)
        {
            FormBorderStyle = FormBorderStyle.None;
            TopLevel = false;
        }
    }

    /// <summary>
    /// A fixed dialog window centred on its native owner.
    /// </summary>
    [ComVisible(false)]
    public class CPPDialogWindowForm : ApplicationBaseForm
    {
        public CPPDialogWindowForm() : base(ApplicationBaseFormTypes.CPPDialogWindowForm)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
        }
    }
}
