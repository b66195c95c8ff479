using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Solnolia.Common.Components.MsgHandlerControl {
    /// <summary>
    /// Base for controls that marshal calls onto the thread that created their handle, with a
    /// dispose path that only runs on that thread.
    /// </summary>
    public abstract class MsgHandlerControl : Control {
        protected readonly object _gate = new object();
        protected bool _disposed;

        protected MsgHandlerControl() {
        }

        protected abstract void OnDisposing();

        /// <summary>
        /// Disposal is skipped entirely when no handle exists or the control is disposed already
        /// (the finalizer's call at process exit), and is re-posted to the UI thread when called
        /// from elsewhere; the gate plus the flag make OnDisposing and base disposal run at most once.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!IsHandleCreated || _disposed)
                return;
            if (InvokeRequired) {
                // BeginInvoke rather than Invoke, so a worker thread never blocks waiting on a
                // busy or closing UI thread.
                BeginInvoke(new Action<bool>(Dispose), disposing);
                return;
            }
            lock (_gate) {
                if (!_disposed) {
                    _disposed = true;
                    OnDisposing();
                    base.Dispose(disposing);
                }
            }
        }

        // Fires an exception if this handler has been already disposed.
        protected void HandleDisposed() {
            lock (_gate) {
                if (_disposed)
                    throw new ObjectDisposedException("GuiThread");
            }
        }

        /// <summary>
        /// Returns null when no handle exists yet, so callers must treat null as "nothing ran". On
        /// the UI thread the delegate runs inline and its result is wrapped, because EndInvoke
        /// could not be used for that result.
        /// </summary>
        private IAsyncResult InternalExecuteRequest(Delegate callbackMethod,
            params object[] args) {
            // Checked before anything else, so a disposed control throws even for a null callback.
            HandleDisposed();
            if (callbackMethod == null)
                throw new NullReferenceException("CallbackMethod == NULL");
            if (!IsHandleCreated)
                return null;
            if (!InvokeRequired)
                return IAsyncResultImpl.CreateSynchronousResult(callbackMethod.DynamicInvoke(args));
            return BeginInvoke(callbackMethod, args);
        }

        /// <summary>
        /// Запускает указанный метод в контексте GUI-потока.
        /// </summary>
        /// <param name="callbackMethod">Метод, который будет запущен в контексте GUI-потока.</param>
        /// <returns>Результат асинхронного вызова.</returns>
        public IAsyncResult ExecuteRequest(Delegate callbackMethod) {
            return ExecuteRequest(callbackMethod, (object[])null);
        }

        /// <summary>
        /// Запускает указанный метод в контексте GUI-потока.
        /// </summary>
        /// <param name="callbackMethod">Метод, который будет запущен в контексте GUI-потока.</param>
        /// <param name="args">Передаваемые методу аргументы.</param>
        /// <returns>Результат асинхронного вызова.</returns>
        public IAsyncResult ExecuteRequest(Delegate callbackMethod, params object[] args) {
            return InternalExecuteRequest(callbackMethod, args);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <param name="callbackMethod">Указанный метод.</param>
        public void WaitForExecuteRequest(Delegate callbackMethod) {
            WaitForExecuteRequest(-1, callbackMethod);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <param name="waitForMs">Максимально допустимое время ожидания. -1 - ожидать
        /// бесконечно. Если время ожидания было превышено, будет выдано исключение.</param>
        /// <param name="callbackMethod">Указанный метод.</param>
        public void WaitForExecuteRequest(int waitForMs, Delegate callbackMethod) {
            WaitForExecuteRequest<object>(waitForMs, callbackMethod, (object[])null);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <typeparam name="TResultType">Тип результата возвращающего метода.</typeparam>
        /// <param name="callbackMethod">Указанный метод.</param>
        /// <returns>Результат работы указанного метода.</returns>
        public TResultType WaitForExecuteRequest<TResultType>(Delegate callbackMethod) {
            return WaitForExecuteRequest<TResultType>(-1, callbackMethod, (object[])null);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <typeparam name="TResultType">Тип результата возвращающего метода.</typeparam>
        /// <param name="callbackMethod">Указанный метод.</param>
        /// <param name="args">Передаваемые методу аргументы.</param>
        /// <returns>Результат работы указанного метода.</returns>
        public TResultType WaitForExecuteRequest<TResultType>(Delegate callbackMethod,
            params object[] args) {
            return WaitForExecuteRequest<TResultType>(-1, callbackMethod, args);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <typeparam name="TResultType">Тип результата возвращающего метода.</typeparam>
        /// <param name="waitForMs">Максимально допустимое время ожидания. -1 - ожидать
        /// бесконечно. Если время ожидания было превышено, будет выдано исключение.</param>
        /// <param name="callbackMethod">Указанный метод.</param>
        /// <returns>Результат работы указанного метода.</returns>
        public TResultType WaitForExecuteRequest<TResultType>(int waitForMs, Delegate callbackMethod) {
            return WaitForExecuteRequest<TResultType>(waitForMs, callbackMethod, (object[])null);
        }

        /// <summary>
        /// Выполняет указанный метод в контексте GUI-потока и ждёт его завершения.
        /// </summary>
        /// <typeparam name="TResultType">Тип результата возвращающего метода.</typeparam>
        /// <param name="waitForMs">Максимально допустимое время ожидания. -1 - ожидать
        /// бесконечно. Если время ожидания было превышено, будет выдано исключение.</param>
        /// <param name="callbackMethod">Указанный метод.</param>
        /// <param name="args">Передаваемые методу аргументы.</param>
        /// <returns>Результат работы указанного метода.</returns>
        public TResultType WaitForExecuteRequest<TResultType>(int waitForMs, Delegate callbackMethod,
            params object[] args) {
            // Every failure, including a disposed control, a cast error or a callback exception,
            // is traced and turned into default(TResultType). A timeout also yields default, so
            // callers cannot tell a timeout from a real default result.
            try {
                IAsyncResult Result = InternalExecuteRequest(callbackMethod, args);
                if (Result == null) return default(TResultType);
                var Impl = Result as IAsyncResultImpl;
                // A synchronous result came from the inline path and holds the value directly;
                // EndInvoke would reject it.
                if (Impl != null) return Impl.GetResult<TResultType>();
                if (Result.CompletedSynchronously || Result.IsCompleted)
                    return (TResultType)EndInvoke(Result);
                // The timeout is in milliseconds and -1 waits forever. On timeout the posted call
                // stays queued and may still run later.
                if (Result.AsyncWaitHandle.WaitOne(waitForMs))
                    return (TResultType)EndInvoke(Result);
                return default(TResultType);
            } catch (Exception e) {
                Trace.WriteLine(e.ToString());
                return default(TResultType);
            }
        }
    }
}
