using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Solnolia.Common.COM;
using Solnolia.Common.Components.MsgHandlerControl;
using System.Threading;
using System.Runtime.InteropServices;
using System.Linq;
using Solnolia.Common.Components.Extensions;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Solnolia.Controls.GuiThread
{
    [ComVisible(false)]
    public class GuiThread : MsgHandlerControl
    {
        #region Instance of GuiThread 
        private static readonly object StaticGate = new Object();
        
        private static GuiThread _instance;

        /// <summary>
        /// Creates the singleton on first use under StaticGate, so only one UI thread is ever
        /// started; each access also calls HandleDisposed on the current instance before handing it
        /// out.
        /// </summary>
        public static GuiThread Instance
        {
            get
            {
                lock (StaticGate)
                {
                    if (_instance == null)
                        _instance = new GuiThread();

                    _instance.HandleDisposed();

                    return _instance;
                }
            }
        }

        /// <summary>
        /// Blocks the caller until the UI thread has created its control and set the init event, or
        /// until the timeout passes; returns false on timeout.
        /// </summary>
        internal static bool WaitWhileInit(TimeSpan time)
        {
            return Instance.WaitWhileInitialization(time);
        }

        /// <summary>
        /// Runs Dispose on the UI thread and joins it; a call made from the UI thread itself
        /// returns at once, since joining its own thread would never finish.
        /// </summary>
        public static void WaitWhileDispose(TimeSpan time)
        {
            Instance.WaitWhileDisposing(time);
        }

        #endregion

        #region Callbacksink from the JetVisualStudio

        /// <summary>
        /// Null until SetJvsCallbackSink has attached a host interface, or after the sink is
        /// released on disposal.
        /// </summary>
        public static IJVSCallbackSink JVSCallbackSink
        {
            get
            {
                return Instance.JvsCallbackSink as IJVSCallbackSink;
            }
        }
        #endregion

        #region Variables
        private Thread _thread;
        private readonly ManualResetEvent _initialized = new ManualResetEvent(false);
        private readonly ApplicationContext _context = new ApplicationContext();
        #endregion

        #region Construstor and Destructor

        /// <summary>
        /// The thread is started here, so the message loop and its control creation run in parallel
        /// with the constructor's caller; WaitWhileInit is the way to wait for them.
        /// </summary>
        private GuiThread()
        {
            NativeWindows = new HashSet<NativeWindow>();

            _thread = new Thread(RunMessageLoop);
            // STA is needed for COM calls, OLE drag and drop and Windows Forms, all of which run
            // on this thread.
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = false; // Foreground thread keep the application alive.
            _thread.Name = "DotNetGUIThread";
            _thread.Start();
        }

        /// <summary>
        /// Resetting the init event first makes later WaitWhileInit calls block instead of
        /// reporting a thread that is shutting down; ExitThread then ends the current
        /// Application.Run of the loop's context.
        /// </summary>
        protected override void OnDisposing() // mutli-thread steSave
        {
            _initialized.Reset();
            ReleaseJvsCallbackSink();

            // The quit message goes to the window of the loop's main form (created hidden here):
            // without one, Mono posts it to a window of the process's first UI thread, and this loop
            // would never end.
            _context.MainForm = new Form();
            var mainWindow = _context.MainForm.Handle;
            _context.ExitThread();
        }

        /// <summary>
        /// Runs on the UI thread; every wrapper the native side handed over is detached here.
        /// </summary>
        protected override void Dispose(bool disposing) // single-thread steSave
        {
            _nativeJvsWindow = null;

            
            // All is used only to visit every wrapper; the lambda always returns true so no
            // element stops the walk.
            NativeWindows.All(nativeWindow =>
            {
                // HINT: Remove Link to Parent Window!
                // To prevent the JetVisualStudio to release this handle, if it close by the End of the Application etc.
                nativeWindow.ReleaseHandle();
                
                return true;
            });

            NativeWindows.Clear();

            // After clear the base.Dispose() is called, because the Singelton must
            // be able to setup the GuiThread new instance, for answer the waiting Requests
            base.Dispose(disposing);
        }

        #endregion

        #region Init/Dispose of GuiThread

        /// <summary>
        /// False when the timeout passes before RunMessageLoop has set the event.
        /// </summary>
        private bool WaitWhileInitialization(TimeSpan time)
        {
            HandleDisposed();

            return ((_initialized != null) && _initialized.WaitOne(time));
        }

        private void WaitWhileDisposing(TimeSpan time)
        {
            if (_thread == Thread.CurrentThread)
            {
                // this method is accessed in the own guiThread, therefore we return
                return;
            }

            // Already disposed means the thread has been torn down, so there is nothing left to
            // join.
            lock (_gate)
            {
                if (_disposed)
                {
                    return;
                }
            }

            // dispose
            ExecuteRequest(new Action<bool>(Dispose), true);

            // Join is bounded by the timeout; the field is cleared even when the thread is still
            // running after it.
            _thread.Join(time); // join the gui-thread to quit the UI-Application new start.
            _thread = null;
        }

        #endregion

        #region Handling of the Callbacksink from the JetVisualStudio

        private object JvsCallbackSink { get; set; }

        /// <summary>
        /// Waits for the loop, then drops any earlier sink before attaching the new one, both on
        /// the UI thread, so the COM object is created in the same STA that calls it later.
        /// </summary>
        public void SetJvsCallbackSink(IntPtr callbackSinkPtr)
        {
            WaitWhileInitialization(TimeSpan.FromSeconds(30));
            ExecuteRequest(new Action(ReleaseJvsCallbackSink));
            ExecuteRequest(new Action<IntPtr>(CreateJvsCallbackSink), callbackSinkPtr);
        }

        /// <summary>
        /// Safe to call twice: the field is always nulled in finally, even if the release throws.
        /// </summary>
        private void ReleaseJvsCallbackSink()
        {
            if (JvsCallbackSink == null)
            {
                return;
            }

            try
            {
                // A managed sink (the host's own object) has no COM wrapper to release.
                if (Marshal.IsComObject(JvsCallbackSink))
                    Marshal.ReleaseComObject(JvsCallbackSink);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("GuiThread.ReleaseCallbackSink: " + Environment.NewLine + ex.Message);
            }
            finally
            {
                JvsCallbackSink = null;
            }
        }

        /// <summary>
        /// An existing sink is kept and a zero pointer is ignored, so callers must release first to
        /// replace it; errors are only traced and leave the sink null.
        /// </summary>
        private void CreateJvsCallbackSink(IntPtr callbackSinkPtr)
        {
            if (JvsCallbackSink != null)
            {
                return;
            }

            if (callbackSinkPtr.Equals(IntPtr.Zero))
            {
                return;
            }

            try
            {
                JvsCallbackSink = Marshal.GetObjectForIUnknown(callbackSinkPtr);

                if (JvsCallbackSink == null)
                {
                    throw new NullReferenceException("Cannot connect to JVS Callbacksink!");
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("GuiThread.CreateCallbackSink(): " + Environment.NewLine + ex.Message);
            }
        }
        #endregion

        #region UnhandledException Handling

        /// <summary>
        /// Only traces the exception; it does not stop the process from terminating when
        /// IsTerminating is true.
        /// </summary>
        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;

            if (ex == null)
            {
                Trace.WriteLine("UnhandledExceptionHandler:" + Environment.NewLine +
                                "Application is terminating: " + e.IsTerminating);
            }
            else
            {
                Trace.WriteLine("UnhandledExceptionHandler:" + Environment.NewLine +
                                "Application is terminating: " + e.IsTerminating + Environment.NewLine +
                                "Unhandled Exception: " + Environment.NewLine + ex);
            }
        }
        #endregion

        #region Message Loop

        /// <summary>
        /// Thread body: sets up OLE and visual styles, creates the control handle, signals
        /// readiness, then pumps messages until disposed.
        /// </summary>
        private void RunMessageLoop()
        {
            // This is required to make the UI work, similar to STAThread but no attribute exist
            Application.OleRequired();

            // Visual style for "ExtendedSynchronizationContext"
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);

            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

            using (new ComMessageFilterImpl(false)) // Important to have the IMessageFilter
            {
                // The handle must exist before the init event is set, because requests from other
                // threads are marshalled through this control.
                base.CreateControl();

                if (_initialized != null)
                { _initialized.Set(); }

                // Application.Run is restarted after an exception escapes it, so one failing
                // message does not end the UI thread; only disposal ends the loop.
                while (!_disposed)
                {
                    try
                    {
                        Application.Run(_context);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex.ToString());
                    }
                }
            }
        }

        #endregion

        #region WindowsHandling

        /// <summary>
        /// Wraps the process main window once and caches it; Dispose clears the cache.
        /// </summary>
        public NativeWindow GetJvsWnd()
        {
            return _nativeJvsWindow ?? (_nativeJvsWindow = GetWindowWrapper(Process.GetCurrentProcess().MainWindowHandle));
        }

        #region native window wrapper handling

        private NativeWindow _nativeJvsWindow;
        
        private HashSet<NativeWindow> NativeWindows { get; set; }

        /// <summary>
        /// Blocks the calling thread until the wrapper is built on the UI thread, because
        /// NativeWindow must be created on the thread that pumps its messages.
        /// </summary>
        internal NativeWindow GetWindowWrapper(IntPtr nativeWnd)
        {
            return WaitForExecuteRequest<NativeWindow>(new Func<NativeWindow>(() => CreateWindowWrapper(nativeWnd)));
        }

        /// <summary>
        /// Returns the handle's existing wrapper, else assigns a new one and records it so Dispose
        /// can release it; null only when the set refuses it.
        /// </summary>
        private NativeWindow CreateWindowWrapper(IntPtr nativeWnd)
        {
            // GuiThread method!
            NativeWindow nativeWindow = NativeWindow.FromHandle(nativeWnd);

            // No managed wrapper exists for this foreign handle yet, so one is attached through
            // AssignHandle.
            if (nativeWindow == null)
            {
                // HINT: if native windows of the JetVisualStudio must access, they a fist must be wrapped with the NativeWindow-Class 
                nativeWindow = new NativeWindow();
                nativeWindow.AssignHandle(nativeWnd);
            }
            else
            {
                // A wrapper made elsewhere (the host Form's own window) is not ours to release.
                return nativeWindow;
            }

            if (NativeWindows.Add(nativeWindow)) 
            {
                return nativeWindow;
            }

            // Detaches the handle so the native window keeps running even though no wrapper is
            // kept for it.
            nativeWindow.ReleaseHandle();
            return null;
        }
#endregion
#endregion

#region ComObject Handling

        /// <summary>
        /// Sends the drag data to the host as a BSTR and returns the host's answer; null when no
        /// sink or stream is present, an empty string when the call fails.
        /// </summary>
        public static string GetJvsComponentXml(MemoryStream dragDropStream)
        {
            var comSInkITf = JVSCallbackSink;
            if (comSInkITf == null || dragDropStream == null)
            {
                return null;
            }

            var ipDragDropXmlString = IntPtr.Zero;
            var ipComponentStreamBstr = IntPtr.Zero;
            StringBuilder componentStream = null;
            try
            {
                // Decodes the stream as UTF-16, and disposing the reader also closes the caller's
                // stream.
                using (var streamReader = new StreamReader(dragDropStream, Encoding.Unicode)) // is ReleaseComObject in c# not possible
                {
                    var dragDropXmlString = streamReader.ReadToEnd();
                    ipDragDropXmlString = Marshal.StringToBSTR(dragDropXmlString);

                    if (ipDragDropXmlString.Equals(IntPtr.Zero))
                    {
                        throw new ApplicationException("Cannot pin DragDropXMLString for Marshaling!");
                    }

                    ipComponentStreamBstr = comSInkITf.getComponentStream(ipDragDropXmlString);

                    if (ipComponentStreamBstr.Equals(IntPtr.Zero))
                    {
                        throw new ApplicationException("Cannot receive ComponentStream Pointer!");
                    }

                    // Copies the BSTR into managed memory before finally frees it.
                    componentStream = new StringBuilder(Marshal.PtrToStringBSTR(ipComponentStreamBstr));
                }                
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            finally
            {
                // Both BSTRs are freed here on every path, including when an exception was thrown
                // between the allocations.
                if (!ipComponentStreamBstr.Equals(IntPtr.Zero))
                {
                    Marshal.FreeBSTR(ipComponentStreamBstr);
                }

                if (!ipDragDropXmlString.Equals(IntPtr.Zero))
                {
                    Marshal.FreeBSTR(ipDragDropXmlString);
                }
            }

            return (componentStream == null) ? string.Empty : componentStream.ToString();
        }
#endregion
    }
}
