/*
 * Holds one process-wide JvSingletonHandler that sets up the library manager and the GUI thread
 * callback sink, and later tears them down. A ManualResetEvent is set once initialization
 * succeeds, so IsLoaded lets callers wait for it. Creation and disposal go through the static
 * methods, which CCWProjectMgr calls.
 */
using System;
using System.Threading;
using Solnolia.Common.JetViewSystem.Library.LibraryManager;
using Solnolia.Controls.GuiThread;

namespace Solnolia.JVDotNetApplications.ProjectMgr.ControllerClasses
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class JvSingletonHandler : IDisposable
    {
        /// <summary>
        /// Null before CreateSingletons and after DisposeDotNetSingletons.
        /// </summary>
        public static JvSingletonHandler Instance { get; private set; }

        private ManualResetEvent _loadedEvent = new ManualResetEvent(false);
        private IntPtr _callbackSinkPtr = IntPtr.Zero;
        private bool _disposed = false;
        /// <summary>
        /// The constructor always overwrites this value.
        /// </summary>
        private readonly bool _isDemoVersion = true;

        #region Singleton

        /// <summary>
        /// Only the first call builds an instance. Later calls ignore their arguments. The result
        /// is always true, because exceptions raised during initialization are swallowed inside the
        /// instance.
        /// </summary>
        internal static bool CreateSingletons(IntPtr callbackSinkPtr, bool isDemoVersion)
        {
            if (Instance == null)
            {
                Instance = new JvSingletonHandler(callbackSinkPtr, isDemoVersion);
            }
            return true;
        }

        /// <summary>
        /// Disposes and clears the instance so that CreateSingletons can build a new one. The
        /// waitForMs argument is not used here.
        /// </summary>
        internal static void DisposeDotNetSingletons(int waitForMs)
        {
            try
            {
                if (Instance != null)
                {
                    Instance.Dispose();    
                    Instance = null;
                }
            }
            catch (Exception)
            {
            }
        }

        internal static JvSingletonHandler GetSingletonHandler()
        {
            return Instance;
        }

        /// <summary>
        /// Reports demo mode when no instance exists.
        /// </summary>
        public static bool IsDemoVersion()
        {
            return Instance == null || Instance.DemoVersion;
        }

        #endregion



        private JvSingletonHandler(IntPtr callbackSinkPtr, bool isDemoVersion)
        {   
            _isDemoVersion = isDemoVersion;

            this._callbackSinkPtr = callbackSinkPtr;

            // Runs initialization synchronously, so the loaded event is already set when the
            // constructor returns, unless initialization threw.
            CreateSingletonsInternal();
        }

        /// <summary>
        /// Dispose all Singletons.
        /// </summary>
        public void Dispose()
        {
            // Guarded so repeated calls do nothing. _disposed is set first so that IsLoaded
            // returns false during teardown.
            if (!_disposed)
            {
                _disposed = true;

                if (_loadedEvent != null)
                {
                    _loadedEvent.Reset();
                }

                // Waits up to 30 seconds on the GUI thread before the callback pointer and the
                // library manager are released.
                GuiThread.WaitWhileDispose(TimeSpan.FromSeconds(30));

                _callbackSinkPtr = IntPtr.Zero;

                if (_loadedEvent != null)
                {
                    _loadedEvent.Close();
                    _loadedEvent = null;
                }

                LibraryManager.Instance.Dispose();
            }
        }

        public IntPtr CallbackSinkPtr
        {
            get { return _callbackSinkPtr; }
        }

        /// <summary>
        /// Get a value indicating whether this component displays the 
        /// demo version of a view; the demo version does not store the
        /// view in the system.
        /// </summary>
        public bool DemoVersion
        {
            get { return _isDemoVersion; }
        }

        /// <summary>
        /// Check if loaded
        /// </summary>
        public bool IsLoaded(int waitForMs)
        {
            if (_disposed)
            {
                return false;
            }
            // Blocks for up to waitForMs milliseconds and returns whether the event was set. If
            // initialization threw, the event was never set, and this returns false after the
            // timeout.
            return _loadedEvent.WaitOne(waitForMs, false);
        }

        /// <summary>
        /// Create all singletons.
        /// </summary>
        private void CreateSingletonsInternal()
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                // The library manager is initialized before the callback sink is handed to the GUI
                // thread. If either call throws, the event stays unset.
                LibraryManager.Instance.Initialize();
                GuiThread.Instance.SetJvsCallbackSink(_callbackSinkPtr);

                if (_loadedEvent != null)
                {
                    _loadedEvent.Set();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
