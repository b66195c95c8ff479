/*
 * Keeps a process-wide list of window handles. The static Register and Unregister methods maintain
 * it, and COM clients query it through IsDotNetWnd. Every access to the list happens under one
 * shared lock. SendKeys forwards to the WinForms SendKeys.SendWait.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Solnolia.Common.Components.KeyboardHandling {
    [
        Guid("80451317-E49F-4284-A5B3-127A9CB70443"),
        ClassInterface(ClassInterfaceType.None),
        ComVisible(true)
    ]
    public class AcceleratorHandler : IAcceleratorHandler
    {
        /// <summary>
        /// List allows duplicates. A handle registered twice needs two Unregister calls to stop
        /// matching, because Remove drops one occurrence.
        /// </summary>
        static readonly private List<IntPtr> _listHandles = new List<IntPtr>();
        static readonly private object _lockObject = new object();

        #region IAcceleratorHandler Members

        public void SendKeys(string sKeys) {
            System.Windows.Forms.SendKeys.SendWait(sKeys);
        }

        public bool IsDotNetWnd(int nHandle) {
            lock (_lockObject) {
                var ptr = new IntPtr(nHandle);
                if (_listHandles.Contains(ptr)) {
                    return true;
                }
            }
            return false;
        }

        #endregion

        static public void Register(IntPtr handle) {
            lock (_lockObject) {
                // A zero handle is ignored, so IsDotNetWnd(0) is false unless another route adds
                // it.
                if (handle == IntPtr.Zero) return;
                _listHandles.Add(handle);
            }
        }

        static public void Unregister(IntPtr handle) {
            lock (_lockObject) {
                if (_listHandles.Contains(handle)) {
                    _listHandles.Remove(handle);
                }
            }
        }
    }
}
