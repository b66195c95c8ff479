/*
 * Runs the DoWork event again and again on a lowest-priority background thread, about every two
 * seconds, until Exit is requested. Start creates the thread once, Stop pauses the calls, and Exit
 * ends the loop, aborting the thread after two seconds. The three flags are shared between the
 * caller's thread and the worker thread.
 */
using System;
using System.Threading;

namespace Solnolia.JVWorkspaceView.VariableView
{
    public class RefreshReferencesWorker
    {
        public delegate void dgDoWorkRaiser();
        public event dgDoWorkRaiser DoWork;
        public void Start()
        {
            m_RequestStop = false;
            m_RequestExit = false;
            m_isDoingWork = false;

            // A repeated Start call only clears the flags, which resumes a stopped worker without
            // creating a second thread.
            if (m_Thread == null)
            {
                m_Thread = new Thread(new ParameterizedThreadStart(ThreadRun));
                m_Thread.Priority = ThreadPriority.Lowest;
                m_Thread.IsBackground = true;
                m_Thread.Start(this);
            }
        }
        public void Stop()
        {
            m_RequestStop = true;

            if (m_Thread == null || !m_Thread.IsAlive)
                return;

            DateTime timeOut = DateTime.Now.AddSeconds(2.0);

            // Returns at once if no DoWork call is running; otherwise it polls every 50 ms for up
            // to two seconds.
            while (m_Thread.IsAlive && m_isDoingWork && timeOut > DateTime.Now)
                Thread.Sleep(50);
        }
        public void Exit()
        {
            m_RequestExit = true;

            if (m_Thread == null)
                return;

            DateTime timeOut = DateTime.Now.AddSeconds(2.0);

            while (m_Thread.IsAlive && timeOut > DateTime.Now)
                Thread.Sleep(50);

            if (m_Thread.IsAlive)
                m_Thread.Abort();

            m_Thread = null;
        }

        private void Run()
        {
            while (!m_RequestExit)
            {
                // The deadline is taken before DoWork runs, so a call lasting over two seconds is
                // followed at once by the next one.
                DateTime defaulttimeOut = DateTime.Now.AddSeconds(2.0);

                try
                {
                    m_isDoingWork = false;
                    if (!m_RequestStop && DoWork != null)
                    {
                        m_isDoingWork = true;
                        DoWork();
                        m_isDoingWork = false;
                    }
                }
                catch (Exception)
                {
                    // Exceptions thrown by handlers are swallowed, so the loop keeps running.
                    m_isDoingWork = false;
                }

                // Sleeps in 50 ms steps so that Exit is noticed quickly.
                while (defaulttimeOut > DateTime.Now)
                {
                    if (m_RequestExit)
                        return;
                    Thread.Sleep(50);
                }
            }
        }
        private static void ThreadRun(object context)
        {
            ((RefreshReferencesWorker)context).Run();
        }

        private Thread m_Thread = null;
        private bool m_RequestStop = false;
        private bool m_RequestExit = false;
        private bool m_isDoingWork = false;
    }
}
