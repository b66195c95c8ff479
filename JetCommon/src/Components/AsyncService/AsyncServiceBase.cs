namespace Solnolia.Common.Components.AsyncService
{
    using System;
    using System.Collections;
    using System.Threading;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    public class AsyncServiceBase
    {
        public event RunStateChangeHandler RunStateChanged;
        public event AsyncServiceBaseAbortedDelegate AsyncServiceBaseAborted;

        protected const int StdTerminateIntervalMs = 1000;

        protected Queue q;
        protected Queue synchQ;

        // service requests
        protected WaitCycle threadPriority = 0;

        protected PulseHandler Worker = null;

        #region Thread
        private Thread t;

        private bool m_disposing, m_disposed;
        private bool m_Initialized;
        private const int DefaultWaitForInitializationInterval = 1000;
        protected int m_threadID;
        public int ThreadID { get { return m_threadID; } }

        #endregion

        #region Signal objects

        private ManualResetEvent PauseTrigger = new ManualResetEvent(false);

        #endregion

        protected int runstate = (int)RunState.Stoped;

        private ManualResetEvent InitializationComplete = new ManualResetEvent(false);

        #region Methods

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="isBackgroundThread">if true, thread is running in background</param>
        /// <param name="prio">default wait cycle</param>
        /// <param name="threadName">thread name</param>
        /// <param name="appartmentState"><code>ApartmentState.STA</code> for events eg. messagebox</param>
        public AsyncServiceBase(bool isBackgroundThread, WaitCycle prio, string threadName, ApartmentState appartmentState)
        {
            // Creating the thread does not start it; Run starts it on the first transition out of
            // Stoped.
            ThreadStart myThStarter = new ThreadStart(MainLoop);
            t = new Thread(myThStarter);
            // The managed thread id is read from the Thread object before start.
            m_threadID = t.ManagedThreadId;
            t.Name = threadName;

            if (appartmentState == System.Threading.ApartmentState.Unknown)
                t.SetApartmentState(ApartmentState.MTA);
            else
                t.SetApartmentState(appartmentState);

            t.IsBackground = isBackgroundThread;
            t.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            t.CurrentUICulture = System.Globalization.CultureInfo.InvariantCulture;

            if (prio > 0)
                threadPriority = prio;
            else
                threadPriority = WaitCycle.Long;

            q = new Queue();
            synchQ = Queue.Synchronized(q);

            // Subscribers cannot have attached during construction, so this only raises the event
            // if a derived class did something first.
            if (this.RunStateChanged != null)
                this.RunStateChanged(RunState.Stoped);
        }

        public override string ToString()
        {
            if (this.t != null && !String.IsNullOrEmpty(this.t.Name))
                return (this.t.Name);

            return base.ToString();
        }

        public bool IsDisposing()
        {
            return this.m_disposing;
        }

        public bool IsDisposed()
        {
            return this.m_disposed;
        }

        public bool IsInitialized()
        {
            if (this.m_disposing || this.m_disposed)
                return false;

            return m_Initialized;
        }

        /// <summary>
        /// Blocks the caller thread until the thread is initialized
        /// </summary>
        /// <param name="waitForInitializationMS">max. number of MS to wait until the initialization is done.</param>
        /// <returns>true if the initialization completed in time</returns>
        public bool IsInitialized(int waitForInitializationMS)
        {
            if (this.m_disposing || this.m_disposed)
                return false;

            int waitInterval = DefaultWaitForInitializationInterval;

            if (waitForInitializationMS >= 0)
                waitInterval = waitForInitializationMS;

            // Only becomes true after the Init request has been handled on the worker thread; a
            // negative wait falls back to 1000 ms.
            return InitializationComplete.WaitOne(waitInterval, true);
        }

        protected virtual bool InitThreadObjects(Object data)
        {
            // Set returns true on success, so a successful signal marks the service as
            // initialized.
            m_Initialized = InitializationComplete.Set();
            System.Diagnostics.Trace.WriteLine(t.Name + " initialized!");
            return this.m_Initialized;
        }

        protected virtual bool BeforeTerminateThread()
        {
            // Only acts while a dispose is under way and the thread is alive, and moves the flags
            // to disposed so this runs at most once.
            if (this.m_disposing && !this.m_disposed && this.t != null && this.t.IsAlive)
            {
                if (this.AsyncServiceBaseAborted != null)
                    this.AsyncServiceBaseAborted(this);

                this.m_disposing = false;
                this.m_disposed = true;
                this.m_Initialized = false;

                return true;
            }

            return false;
        }

        protected virtual void OnDisposeThread()
        {
            // After this the queues are null, so any later path that reads q or synchQ must first
            // check m_disposed.
            synchQ = null;
            q = null;
            PauseTrigger = null;
            Worker = null;
        }

        /// <summary>
        /// interface for derived classes (virtual methods are available in the base class)
        /// called by the message queue handler;
        /// must return true, if this method has handled the request
        /// </summary>
        protected virtual bool OnServiceRequest(AsyncServiceRequest args)
        {
            // Returning false passes the request on to the built-in handling in MainLoop.
            return false;
        }

        protected virtual bool Sync_BeforeServiceRequest(AsyncServiceRequest args)
        {
            return true;
        }

        protected void SetThreadName(string name)
        {
            if (!string.IsNullOrEmpty(name))
                this.t.Name = name;
        }


        /// <summary>
        /// Enqueues an AsyncServiceRequest and invokes 
        /// the Run method to start processing it
        /// </summary>
        /// <param name="DataRequest">an AsyncServiceRequest object</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Add(AsyncServiceRequest DataRequest)
        {
            // Requests rejected by Sync_BeforeServiceRequest are dropped, but Run still wakes the
            // worker.
            if (!m_disposed)
            {
                if (DataRequest != null && Sync_BeforeServiceRequest(DataRequest))
                    synchQ.Enqueue(DataRequest);

                Run();
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Run()
        {
            // From Paused the thread is woken only when there is work queued; from Stoped the
            // thread is started the first time, and woken after a Stop, as Thread.Start throws if
            // it is called a second time.
            if (runstate != (int)RunState.Started)
            {
                if (runstate == (int)RunState.Paused)
                {
                    if (synchQ.Count == 0)
                    {
                        if (m_disposed)
                        {
                            Console.WriteLine("AsyncServiceBase.Run() m_disposed == TRUE --> call BeforeTerminateThread");
                            System.Diagnostics.Trace.WriteLine("AsyncServiceBase.Run() m_disposed == TRUE --> call BeforeTerminateThread");
                            if (BeforeTerminateThread())
                            {
                                OnDisposeThread();

                                return;
                            }
                        }

                        return;
                    }

                    runstate = (int)RunState.Started;
                    // Releases MainLoop from its pause wait and from the idle wait at the end of
                    // each pass.
                    PauseTrigger.Set();

                    if (this.RunStateChanged != null)
                        this.RunStateChanged((RunState)runstate);
                }
                else
                    if (runstate == (int)RunState.Stoped)
                    {
                        runstate = (int)RunState.Started;

                        if (this.RunStateChanged != null)
                            this.RunStateChanged((RunState)runstate);

                        if ((t.ThreadState & ThreadState.Unstarted) != 0)
                            t.Start();
                        else
                            PauseTrigger.Set();
                    }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Stop()
        {
            if (!m_disposed)
            {
                if (runstate != (int)RunState.Stoped)
                {
                    runstate = (int)RunState.Stoped;

                    if (this.RunStateChanged != null)
                        this.RunStateChanged((RunState)runstate);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Pause()
        {
            if (!m_disposed)
            {
                if (runstate != (int)RunState.Paused)
                {
                    runstate = (int)RunState.Paused;

                    if (this.RunStateChanged != null)
                        this.RunStateChanged((RunState)runstate);
                }
            }
        }

        /// <summary>
        /// the thread's main loop
        /// </summary>
        private void MainLoop()
        {
            try
            {
                // using does ensure that object references are copied for 
                // synchronized COM calls. The limitation is that the below calls are synchronous 
                // on this thread. If there is a weird feature of COM - a message wants to be
                // handled by calling back into this thread - we have now a deadlock. If we call 
                // the API directly there is no immediate deadlock.
                // One solution is to define an API policy: All callbacks into the core thread 
                // need to be done asynchronous.
                // A further critic of COM might be that the COM-internal, synchronous calls
                // are not legal synchronization points e.g. not defined in the Java Memory Model.
                using (new Solnolia.Common.Components.MsgHandlerControl.ComMessageFilterImpl(false))
                {
                    while (true)
                    {
                        // pause
                        if (runstate == ((int)RunState.Paused))
                        {
                            // Reset right after waking so the next pause blocks again.
                            PauseTrigger.WaitOne(System.Threading.Timeout.Infinite, true);
                            PauseTrigger.Reset();
                        }

                        // q is read without the lock, while dequeuing goes through the
                        // synchronized wrapper; only this thread dequeues, so a non-zero count
                        // stays valid.
                        if (q.Count == 0)
                        {
                            if (m_disposed)
                            {
                                Console.WriteLine("AsyncServiceBase.MainLoop() m_disposed == TRUE --> call BeforeTerminateThread");
                                System.Diagnostics.Trace.WriteLine("AsyncServiceBase.MainLoop() m_disposed == TRUE --> call BeforeTerminateThread");
                                if (BeforeTerminateThread())
                                {
                                    OnDisposeThread();

                                    return;
                                }
                            }

                            // The switch to Paused is made under the lock that Add and Run hold,
                            // with the queue checked again, so a request that Add queued after
                            // the check above keeps the worker running.
                            lock (this)
                            {
                                if (runstate != (int)RunState.Paused && q.Count == 0)
                                {
                                    runstate = (int)RunState.Paused;

                                    if (this.RunStateChanged != null)
                                        this.RunStateChanged(RunState.Paused);
                                }
                            }
                        }
                        else
                        {
                            AsyncServiceRequest afrr = (AsyncServiceRequest)synchQ.Dequeue();

                            if (afrr == null)
                                continue;

                            // An exception from one request is written to the error output, and
                            // the worker goes on with the next request.
                            try
                            {
                                if (!OnServiceRequest(afrr))
                                {
                                    // Only plain AsyncServiceRequest objects get the built-in
                                    // handling; unhandled subclasses go to Worker.
                                    if (afrr.GetType().Equals(typeof(AsyncServiceRequest)))
                                    {
                                        BasicServiceType type = afrr.GetServiceType;

                                        switch (type)
                                        {
                                            case BasicServiceType.Init:
                                                if (!InitThreadObjects(afrr.Args))
                                                {
                                                    if (TerminateThread(StdTerminateIntervalMs))
                                                        return;
                                                }
                                                break;

                                            case BasicServiceType.TrimQueueToSize:
                                                // Releases unused queue capacity, which a long burst
                                                // of requests may have left behind.
                                                synchQ.TrimToSize();
                                                break;

                                            case BasicServiceType.Terminate:

                                                bool terminate = false;                // caller Second Thread
                                                System.Threading.EventWaitHandle lockHandle = null;  // caller First Thread

                                                // Args can be an Int32 timeout, or an object array of
                                                // a timeout and a wait handle that is set once
                                                // termination succeeds so that a blocked caller can go
                                                // on.
                                                if (afrr.Args != null)
                                                {
                                                    if (afrr.Args.GetType().Equals(typeof(System.Int32)))
                                                        terminate = TerminateThread((Int32)afrr.Args);
                                                    else
                                                    {
                                                        object[] afrrParms = afrr.Args as object[];

                                                        if (afrrParms != null && afrrParms.Length == 2)
                                                        {
                                                            if (afrrParms[1] != null)
                                                                lockHandle = afrrParms[1] as System.Threading.EventWaitHandle;

                                                            if (afrrParms[0] != null && afrrParms[0].GetType().Equals(typeof(System.Int32)))
                                                                terminate = TerminateThread((Int32)afrrParms[0]);
                                                            else
                                                                terminate = TerminateThread(StdTerminateIntervalMs);
                                                        }
                                                        else
                                                            terminate = TerminateThread(StdTerminateIntervalMs);
                                                    }
                                                }
                                                else
                                                    terminate = TerminateThread(StdTerminateIntervalMs);

                                                if (terminate)
                                                {
                                                    // Release the first thread if it has previously done a WaitOne
                                                    if (lockHandle != null)
                                                        lockHandle.Set();

                                                    return;
                                                }
                                                break;
                                        }

                                    }
                                    else
                                    {
                                        if (Worker != null)
                                            Worker.DynamicInvoke(new Object[] { afrr });
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                System.Console.Error.WriteLine(e.ToString());
                            }
                        }

                        // The idle wait between passes uses the wait cycle as milliseconds and
                        // ends early when Run sets PauseTrigger.
                        PauseTrigger.WaitOne((int)threadPriority, false);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Clears references the same way as OnDisposeThread when the thread is aborted.
                synchQ = null;
                q = null;
                PauseTrigger = null;
                Worker = null;
            }
            catch (Exception e)
            {
                System.Console.Error.WriteLine(e.ToString());
            }
        }

        private bool TerminateThread(int timeoutInterval)
        {
            // A zero or negative timeout means no sleep before teardown.
            int to = -1;

            if (timeoutInterval <= 0)
                to = 0;
            else
                to = timeoutInterval;

            if (!this.m_disposing)
            {
                this.m_disposing = true;
                this.m_Initialized = false;

                // Sleeps on the worker thread itself, so no queued requests are handled during the
                // wait.
                System.Threading.Thread.Sleep(to);

                // Returns false when a dispose is already under way, so only the first terminate
                // request tears the service down.
                if (BeforeTerminateThread())
                {
                    OnDisposeThread();

                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
