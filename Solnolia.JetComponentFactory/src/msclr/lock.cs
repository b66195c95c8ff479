using System;
using System.Threading;

namespace msclr
{
    /// <summary>
    /// Scoped lock of the C++/CLI support library: the constructor enters the monitor of the
    /// object, Dispose leaves it.
    /// </summary>
    public sealed class @lock : IDisposable
    {
        private object _lockedObject;

        public @lock(object lockedObject)
        {
            Monitor.Enter(lockedObject);
            _lockedObject = lockedObject;
        }

        public void Dispose()
        {
            if (_lockedObject != null)
            {
                Monitor.Exit(_lockedObject);
                _lockedObject = null;
            }
        }
    }
}
