/*
 * An IAsyncResult for work that has already finished. CreateSynchronousResult marks it completed
 * and synchronous, with no wait handle, and stores the value. AsyncState reads and writes the same
 * _Result field as SetResult and GetResult, so setting either one replaces the other.
 */
using System;
using System.Threading;

namespace Solnolia.Common.Components.MsgHandlerControl {
    public class IAsyncResultImpl : IAsyncResult {
        protected WaitHandle _AsyncWaitHandle;
        protected bool _CompletedSynchronously;
        protected bool _IsCompleted;
        protected object _Result;

        protected IAsyncResultImpl() {
        }

        /// <summary>
        /// AsyncWaitHandle is null here, so callers check IsCompleted or CompletedSynchronously
        /// before waiting on it.
        /// </summary>
        public static IAsyncResult CreateSynchronousResult(object result) {
            IAsyncResultImpl Result = new IAsyncResultImpl();
            Result.CompletedSynchronously = true;
            Result.AsyncWaitHandle = null;
            Result.IsCompleted = true;
            Result.SetResult(result);
            return Result;
        }

        public void SetResult(object result) {
            _Result = result;
        }

        public object GetResult() {
            return _Result;
        }

        /// <summary>
        /// A null result gives default(ResultType), for example 0 for int. Otherwise the value is
        /// cast directly, so a boxed int read as long throws InvalidCastException.
        /// </summary>
        public ResultType GetResult<ResultType>() {
            if (_Result == null)
                return default(ResultType);
            return (ResultType)_Result;
        }

        #region IAsyncResult Members

        public object AsyncState {
            get {return _Result;}
            set {_Result = value;}
        }

        public WaitHandle AsyncWaitHandle {
            get {return _AsyncWaitHandle;}
            set {_AsyncWaitHandle = value;}
        }

        public bool CompletedSynchronously {
            get {return _CompletedSynchronously;}
            set {_CompletedSynchronously = value;}
        }

        public bool IsCompleted {
            get {return _IsCompleted;}
            set {_IsCompleted = value;}
        }

        #endregion
    }
}
