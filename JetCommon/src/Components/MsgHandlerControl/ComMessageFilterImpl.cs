/*
 * Provides COM message filter answers that decide how incoming calls, rejected outgoing calls and
 * waits for replies are handled. Incoming top-level and asynchronous calls are accepted and other
 * call types are rejected. Rejected outgoing calls are retried, and pending messages are not
 * dispatched while waiting for a reply. The object refuses a remoting lifetime lease and keeps a
 * disposed flag so the body of Dispose runs once.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Solnolia.Common.Components.MsgHandlerControl
{
    public class ComMessageFilterImpl : MarshalByRefObject, IDisposable, IMessageFilter
    {
        /// <summary>
        /// These constants mirror COM's SERVERCALL, CALLTYPE, PENDINGTYPE and PENDINGMSG values and
        /// must keep those numbers, because COM reads the raw ints returned.
        /// </summary>
        private const int ServercallIshandled = 0;

        private const int ServercallRejected = 1;

        private const int ServercallRetrylater = 2;

        private const int CalltypeToplevel = 1;

        private const int CalltypeNested = 2;

        private const int CalltypeAsync = 3;

        private const int CalltypeToplevelCallpending = 4;

        private const int CalltypeAsyncCallpending = 5;

        private const int PendingtypeToplevel = 1;

        private const int PendingtypeNested = 2;

        private const int PendingmsgCancelcall = 0;

        private const int PendingmsgWaitnoprocess = 1;

        private const int PendingmsgWaitdefprocess = 2;
       
        private bool _disposed;
        private IMessageFilter _oldFilter;
        private readonly bool _registerMessageFilter;
        [DllImport("ole32.dll")]
        private static extern int CoRegisterMessageFilter(IMessageFilter lpMessageFilter, out IMessageFilter lplpMessageFilter);
        
        public ComMessageFilterImpl(bool registerMessageFilter)
        {
            _registerMessageFilter = registerMessageFilter;
            if (_registerMessageFilter)
            {
                Thread.CurrentThread.GetApartmentState();
            }
        }

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;

            // The stored previous filter is dropped only when the object was built with
            // registration enabled and Dispose runs on an STA thread.
            if ((_registerMessageFilter) && (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA))
            {
                _oldFilter = null;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null; // this object lives forever
        }

        int IMessageFilter.HandleInComingCall(int dwCallType, IntPtr threadIdCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            // Example: a nested call (2), or a top-level call arriving while this thread has its
            // own call pending (4), gets Rejected (1). Top-level (1), async (3) and
            // async-with-pending (5) get IsHandled (0).
            return dwCallType == CalltypeAsyncCallpending
               || dwCallType == CalltypeAsync ? ServercallIshandled
               : dwCallType == CalltypeToplevel ? ServercallIshandled
               : ServercallRejected;
        }

        int IMessageFilter.RetryRejectedCall(IntPtr threadIdCallee, int dwTickCount, int dwRejectType)
        {
            // Under the COM contract, a value from 0 to 99 asks COM to retry the rejected call at
            // once, rather than cancel it (-1) or wait that many milliseconds (100 and up).
            return 99;
        }

        int IMessageFilter.MessagePending(IntPtr threadIdCallee, int dwTickCount, int dwPendingType)
        {
            // Tells COM to keep waiting for the reply without dispatching the pending message.
            return PendingmsgWaitnoprocess;
        }
    }
}
