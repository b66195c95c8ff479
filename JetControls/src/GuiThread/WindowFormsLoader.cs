/*
 * Base for loaders that build a derived class's Windows Forms control on the shared GUI thread and
 * show it inside a host window. The control is shown either embedded as a non-top-level form or as
 * a modal dialog. The public entry points run on the caller's thread and hand the real work to the
 * GUI thread through GuiThread requests. The private Create methods then call
 * InitializeUserDefinedData, which asks the subclass for its control and places it in a base form.
 * The docking and focus callbacks re-post themselves to the control's thread before touching it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Solnolia.Common.COM;
using Solnolia.Common.DataTypes;
using Solnolia.Common.Components.Extensions;
using GuiThreadInstance = Solnolia.Controls.GuiThread.GuiThread;
using System.Windows.Forms;

namespace Solnolia.Controls.GuiThread
{
    [ComVisible(false)]
    public abstract class WindowFormsLoader : ComObjectLoader, IWindowFormsLoader
    {
        #region Variables

        /// <summary>
        /// Base form that holds WrappedControl; InitializeUserDefinedData sets it, and OnDispose
        /// closes and clears it.
        /// </summary>
        private IJVApplicationBaseForm _appContext;

        #endregion

        #region Constructor/Destructor
        
        /// <summary>
        /// Called on the GUI thread each time a window or dialog is created; returning null makes
        /// creation fail with Zero or with Abort.
        /// </summary>
        protected abstract Control OnCreateControl();

        /// <summary>
        /// Maps a type to a new base form titled appText; BorderNone and VisibleAtStart both yield
        /// a DotNetAppForm built with that type, and any other value yields null.
        /// </summary>
        protected static IJVApplicationBaseForm CreateNewApplicationBaseForm(string appText, ApplicationBaseFormTypes type)
        {
            switch (type)
            {
                case ApplicationBaseFormTypes.DotNetAppForm:
                    return new DotNetAppForm { Text = appText };
                case ApplicationBaseFormTypes.CPPChildWindowForm:
                    return new CppChildWindowForm { Text = appText };
                case ApplicationBaseFormTypes.CPPDialogWindowForm:
                    return new CPPDialogWindowForm { Text = appText };
                case ApplicationBaseFormTypes.BorderNone:
                case ApplicationBaseFormTypes.VisibleAtStart:
                    return new DotNetAppForm(type) { Text = appText };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs once before the first use of any loader, waiting up to 30 seconds for the GUI
        /// thread's loop to finish initializing; the result is not checked.
        /// </summary>
        static WindowFormsLoader()
        {
            GuiThreadInstance.WaitWhileInit(TimeSpan.FromSeconds(30));
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Reached on the GUI thread through Dispose; subclasses overriding it should call this
        /// base so the form is closed.
        /// </summary>
        protected virtual void OnDispose()
        {
            WrappedControl = null;

            if (_appContext != null)
            {
                if (_appContext.GetWindowsForm() != null)
                {
                    _appContext.GetWindowsForm().Close();
                }

                _appContext = null;
            }
        }

        #endregion

        #region EventSubscription

        #endregion

        #region Inter-Process Method Calls

        /// <summary>
        /// OnInitialize is queued to the GUI thread before the base initialization runs.
        /// </summary>
        public override void Initialize()
        {
            GuiThreadInstance.Instance.ExecuteRequest(new Action(OnInitialize));
            
            base.Initialize();
        }

        /// <summary>
        /// Returns without work once _disposed is set; otherwise the subclass cleanup is queued to
        /// the GUI thread before the base Dispose runs.
        /// </summary>
        public override void Dispose()
        {
            lock (_gate)
            {
                if (_disposed)
                {
                    return;
                }
            }

            GuiThreadInstance.Instance.ExecuteRequest(new Action(OnDispose));

            base.Dispose();
        }

        protected Control WrappedControl { get; private set; }

        /// <summary>
        /// Virtual so a subclass can supply another form kind; logs and returns false when the type
        /// maps to no form. Otherwise the form gets a sizable frame with no minimize or maximize
        /// box, icon or taskbar entry.
        /// </summary>
        protected virtual bool InitApplicationBaseForm(out IJVApplicationBaseForm form, string appText, ApplicationBaseFormTypes type)
        {
            form = CreateNewApplicationBaseForm(appText, type);

            if (form == null)
            {
                Trace.WriteLine("Cannot create IJVApplicationBaseForm with no type." + Environment.NewLine +
                                "Overload the Method InitApplicationBaseForm!");
                return false;
            }
            
            form.GetWindowsForm().AutoSize = false; // Important to avoid an malformed Windows
            form.GetWindowsForm().FormBorderStyle = FormBorderStyle.Sizable;

            form.GetWindowsForm().MaximizeBox = false;
            form.GetWindowsForm().MinimizeBox = false;
            form.GetWindowsForm().ShowIcon = false;
            form.GetWindowsForm().ShowInTaskbar = false;
            return true;
        }

        /// <summary>
        /// The control is created first, so a null control returns false before any form is made;
        /// only then is the form built and the control docked to fill it.
        /// </summary>
        private bool InitializeUserDefinedData()
        {
            WrappedControl = OnCreateControl();

            if (WrappedControl == null)
            {
                return false;
            }

            // Writes straight into _appContext; an override that returns true but leaves it null
            // is also treated as failure.
            if (!InitApplicationBaseForm(out _appContext, string.Empty, ApplicationBaseFormTypes.DotNetAppForm) || _appContext == null)
            {
                return false;
            }

            WrappedControl.Dock = DockStyle.Fill;
            _appContext.GetWindowsForm().Controls.Add(WrappedControl);

            return true;
        }

        /// <summary>
        /// Runs on the GUI thread. Shows the form as a non-top-level window and returns its handle
        /// for the host to parent. On any exception it logs, disposes the loader and returns Zero.
        /// </summary>
        private IntPtr CreateDotNetWindow(NativeWindow parent)
        {
            try
            {
                if (!InitializeUserDefinedData())
                {
                    return IntPtr.Zero;
                }

                // A null wrapper means the parent handle could not be recorded, and creation stops
                // with Zero.
                var nativeWindow = GuiThreadInstance.Instance.GetWindowWrapper(parent.Handle);
                if (nativeWindow == null)
                {
                    return IntPtr.Zero;
                }

                _appContext.GetWindowsForm().TopLevel = false; // that no Focus is lost

                // HINT: Show is important to see more than one tab in the functionblock 
                _appContext.GetWindowsForm().Show();
                
                return _appContext.GetWindowsForm().Handle;
            }
            catch (Exception e) // grant no exception can escape
            {
                Trace.WriteLine(e.ToString());
                Dispose();
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs on the GUI thread and blocks in ShowDialog until the dialog closes. The result is
        /// returned as the int value of DialogResult, with Abort standing for a failed setup or an
        /// exception.
        /// </summary>
        private int CreateDotNetDialog(NativeWindow parent)
        {
            DialogResult dialogResult;
            try
            {
                if (!InitializeUserDefinedData())
                {
                    return (int)DialogResult.Abort;
                }

                dialogResult = _appContext.GetWindowsForm().ShowDialog(parent);
            }
            catch (Exception e) // grant no exception can escape
            {
                Trace.WriteLine(e.ToString());
                dialogResult = DialogResult.Abort; 
                Dispose();
            }

            return (int)dialogResult;
        }

        /// <summary>
        /// Returns Zero when the parent handle cannot be wrapped or the GUI-thread request throws.
        /// Otherwise it returns the handle from CreateDotNetWindow, waited for synchronously.
        /// </summary>
        public IntPtr CreateAndShowDotNetWindow(IntPtr parentHwnd)
        {
            HandleDisposed();

            var parent = GuiThreadInstance.Instance.GetWindowWrapper(parentHwnd);
            if (parent == null)
            {
                return IntPtr.Zero;
            }

            try
            {
                return GuiThreadInstance.Instance.WaitForExecuteRequest<IntPtr>(new Func<NativeWindow, IntPtr>(CreateDotNetWindow), parent);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Same path as CreateAndShowDotNetWindow, but failure before or during the request gives
        /// -1. Failure inside the dialog setup gives the Abort value instead, so callers can tell
        /// the two apart.
        /// </summary>
        public int CreateAndShowDotNetDialog(IntPtr parentHwnd)
        {
            HandleDisposed();

            var parent = GuiThreadInstance.Instance.GetWindowWrapper(parentHwnd);
            if (parent == null)
            {
                return -1;
            }

            try
            {
                return GuiThreadInstance.Instance.WaitForExecuteRequest<int>(new Func<NativeWindow, int>(CreateDotNetDialog), parent);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                return -1;
            }
        }
        #endregion

        #region Docking Event

        /// <summary>
        /// Starts at the enum's default value; only OnWindowDocking and OnWindowFloating change it.
        /// </summary>
        private DockingState DockingState { get; set; }
        
        public event Action WindowDocking;
        
        /// <summary>
        /// Ignored until the control exists and its handle is created. A call from another thread
        /// is reposted with BeginInvoke and returns at once. The state check makes repeated notices
        /// raise WindowDocking only on a change into Docked.
        /// </summary>
        public virtual void OnWindowDocking()
        {
            if (WrappedControl == null)
            {
                return;
            }
            
            if (!WrappedControl.Created)
            {
                return;
            }

            if (WrappedControl.InvokeRequired)
            {
                WrappedControl.BeginInvoke(new Action(OnWindowDocking));
                return;
            }

            if (DockingState == DockingState.Docked)
            {
                return;
            }

            DockingState = DockingState.Docked;

            // Fire Event Window Docking
            if (WindowDocking != null)
            {
                WindowDocking();
            }
        }

        public event Action WindowFloating;
        
        /// <summary>
        /// Mirror of OnWindowDocking: WindowFloating is raised only on a change into Floated.
        /// </summary>
        public virtual void OnWindowFloating()
        {
            if (WrappedControl == null)
            {
                return;
            }

            if (!WrappedControl.Created)
            {
                return;
            }

            if (WrappedControl.InvokeRequired)
            {
                WrappedControl.BeginInvoke(new Action(OnWindowFloating));
                return;
            }

            if (DockingState == DockingState.Floated)
            {
                return;
            }

            DockingState = DockingState.Floated;

            // Fire Event Window Floating
            if (WindowFloating != null)
            {
                WindowFloating();
            }
        }
        #endregion

        #region  Focus-Event
        
        /// <summary>
        /// When the host reports selection, focus is stepped forward and back around the active
        /// control. Then every context menu in the control tree is hidden.
        /// </summary>
        public virtual void NativeWindowSelected()
        {
            if (WrappedControl == null)
            {
                return;
            }

            if (!WrappedControl.Created)
            {
                return;
            }

            if (WrappedControl.InvokeRequired)
            {
                WrappedControl.BeginInvoke(new Action(NativeWindowSelected));
                return;
            }

            IContainerControl container = WrappedControl.GetContainerControl();
            if (container != default(IContainerControl) && container.ActiveControl != null)
            {
                WrappedControl.SelectNextControl(container.ActiveControl, true, true, true, true);
                // This call starts from whichever control the previous call made active, so focus
                // moves forward and then backward.
                WrappedControl.SelectNextControl(container.ActiveControl, false, true, true, true);
            }

            CloseContextMenuStrip(WrappedControl);
        }
        /// <summary>
        /// Recurses through every child, hiding each ContextMenuStrip it finds along the way.
        /// </summary>
        private static void CloseContextMenuStrip(Control control)
        {
            if (control == null)
            {
                return;
            }

            if (control.ContextMenuStrip != null)
            {
                control.ContextMenuStrip.Hide();
            }

            control.Controls.OfType<Control>().Execute(CloseContextMenuStrip);
        }
#endregion
    }
}
