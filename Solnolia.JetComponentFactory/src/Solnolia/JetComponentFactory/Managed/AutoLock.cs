using System;
using System.Threading;

namespace Solnolia.JetComponentFactory.Managed
{
    /// <summary>
    /// Holds the monitor of an object from construction until Dispose, for use in a using block.
    /// </summary>
    public sealed class AutoLock : IDisposable
    {
        private object _lockedObject;

        public AutoLock(object lockedObject)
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
