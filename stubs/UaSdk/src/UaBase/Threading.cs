// Stand-in for the asynchronous operation support of the OPC UA SDK base (NormeTra.UaBase): AsyncResultBase,
// ApplicationThreadPool, ThreadPoolEventHandler. Written from the calls in NormeTra.UaClient.
using System;
using System.Collections.Generic;
using System.Threading;

namespace NormeTra.UaBase
{
    /// <summary>
    /// An asynchronous operation: completed once by OperationCompleted or Fault, which call the callback;
    /// WaitForComplete waits for it and throws its fault.
    /// </summary>
    public class AsyncResultBase : IAsyncResult, IDisposable
    {
        private readonly object m_lock = new object();
        private readonly AsyncCallback m_callback;
        private readonly int m_timeout;
        private ManualResetEvent m_event;
        private bool m_completed;
        private Exception m_exception;

        public AsyncResultBase(AsyncCallback callback, object userData, int timeout)
        {
            m_callback = callback;
            AsyncState = userData;
            m_timeout = timeout;
        }

        /// <summary>The result of the underlying operation that this operation waits for.</summary>
        public IAsyncResult InnerResult { get; set; }

        /// <summary>The fault of the operation, if any.</summary>
        public Exception Exception { get { lock (m_lock) return m_exception; } }

        public object AsyncState { get; set; }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get { lock (m_lock) return m_completed; } }

        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (m_lock)
                {
                    if (m_event == null) m_event = new ManualResetEvent(m_completed);
                    return m_event;
                }
            }
        }

        /// <summary>Completes the operation and calls the callback; later calls do nothing.</summary>
        public void OperationCompleted()
        {
            lock (m_lock)
            {
                if (m_completed) return;
                m_completed = true;
                if (m_event != null) m_event.Set();
            }
            if (m_callback != null) m_callback(this);
        }

        public void Fault(Exception e)
        {
            lock (m_lock)
            {
                if (m_completed) return;
                m_exception = e ?? new StatusException(StatusCodes.BadUnexpectedError);
            }
            OperationCompleted();
        }

        public void Fault(StatusCode error) { Fault(new StatusException(error)); }

        public void Fault(Exception e, StatusCode defaultError, string format, params object[] args)
        {
            Fault(e is StatusException ? e : new StatusException(e, defaultError.Code, format, args));
        }

        /// <summary>Waits until the operation completes (at most its timeout, when it has one) and throws its fault.</summary>
        public static void WaitForComplete(IAsyncResult result)
        {
            AsyncResultBase ar = result as AsyncResultBase;
            if (ar == null) throw new ArgumentException("The IAsyncResult was not returned by this library.", "result");

            if (!ar.IsCompleted)
            {
                if (!ar.AsyncWaitHandle.WaitOne(ar.m_timeout > 0 ? ar.m_timeout : Timeout.Infinite))
                {
                    throw new TimeoutException("The operation did not complete within " + ar.m_timeout + " ms.");
                }
            }

            Exception e = ar.Exception;
            if (e != null) throw e;
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                if (m_event != null) { m_event.Close(); m_event = null; }
            }
        }
    }

    public delegate void ThreadPoolEventHandler(object data, StatusCode error);

    /// <summary>Runs queued work items on a set of threads of the application.</summary>
    public class ApplicationThreadPool : IDisposable
    {
        private readonly object m_lock = new object();
        private readonly Queue<KeyValuePair<ThreadPoolEventHandler, object>> m_queue = new Queue<KeyValuePair<ThreadPoolEventHandler, object>>();
        private readonly List<Thread> m_threads = new List<Thread>();
        private readonly int m_maxThreads;
        private readonly int m_maxRequests;
        private int m_idle;
        private bool m_disposed;

        public ApplicationThreadPool(int minThreads, int maxRequests)
        {
            m_maxThreads = Math.Max(minThreads, 1);
            m_maxRequests = Math.Max(maxRequests, 1);
        }

        public string PoolName { get; set; }

        /// <summary>Queues a work item; when the pool is full or disposed the handler is called at once with the error.</summary>
        public void Queue(object data, ThreadPoolEventHandler handler)
        {
            StatusCode error = StatusCodes.Good;
            lock (m_lock)
            {
                if (m_disposed) error = StatusCodes.BadShutdown;
                else if (m_queue.Count >= m_maxRequests) error = new StatusCode(StatusCodes.BadUnexpectedError, "Too many requests queued in thread pool {0}.", PoolName);
                else
                {
                    m_queue.Enqueue(new KeyValuePair<ThreadPoolEventHandler, object>(handler, data));
                    if (m_idle == 0 && m_threads.Count < m_maxThreads)
                    {
                        Thread thread = new Thread(Run) { IsBackground = true, Name = PoolName };
                        m_threads.Add(thread);
                        thread.Start();
                    }
                    Monitor.Pulse(m_lock);
                    return;
                }
            }
            handler(data, error);
        }

        private void Run()
        {
            while (true)
            {
                KeyValuePair<ThreadPoolEventHandler, object> item;
                lock (m_lock)
                {
                    while (m_queue.Count == 0 && !m_disposed)
                    {
                        m_idle++;
                        Monitor.Wait(m_lock);
                        m_idle--;
                    }
                    if (m_disposed) { m_threads.Remove(Thread.CurrentThread); return; }
                    item = m_queue.Dequeue();
                }
                try
                {
                    item.Key(item.Value, StatusCodes.Good);
                }
                catch (Exception e)
                {
                    Trace.Error(e, "Unexpected error in thread pool {0}.", PoolName);
                }
            }
        }

        public void Dispose()
        {
            lock (m_lock)
            {
                m_disposed = true;
                m_queue.Clear();
                Monitor.PulseAll(m_lock);
            }
        }
    }
}
