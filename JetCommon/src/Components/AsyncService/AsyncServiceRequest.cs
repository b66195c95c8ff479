namespace Solnolia.Common.Components.AsyncService
{
    using System.Runtime.InteropServices;

    /// <summary>Run states of an AsyncServiceBase worker thread.</summary>
    public enum RunState
    {
        Stoped,
        Started,
        Paused
    }

    /// <summary>Idle wait of the worker loop between passes, in milliseconds.</summary>
    public enum WaitCycle
    {
        cycle100 = 100,
        Long = 1000
    }

    /// <summary>Requests that the base class handles itself.</summary>
    public enum BasicServiceType
    {
        Init,
        TrimQueueToSize,
        Terminate,
        RemoveAllRequests
    }

    public delegate void RunStateChangeHandler(RunState state);

    public delegate void PulseHandler(AsyncServiceRequest args);

    public delegate void AsyncServiceBaseAbortedDelegate(object sender);

    /// <summary>One queued request; derived classes carry their own request kinds to the Worker.</summary>
    [ComVisible(false)]
    public class AsyncServiceRequest
    {
        private readonly BasicServiceType _type;
        private readonly object _args;

        protected AsyncServiceRequest()
        {
        }

        public AsyncServiceRequest(BasicServiceType type, object args)
        {
            _type = type;
            _args = args;
        }

        public BasicServiceType GetServiceType
        {
            get { return _type; }
        }

        public object Args
        {
            get { return _args; }
        }
    }
}
