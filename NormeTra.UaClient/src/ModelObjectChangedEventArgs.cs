/*
 * Carries a model handle and its monitored items as event data; both values are fixed by the
 * constructor and can only be read by callers.
 */
using System;
using System.Collections.Generic;

using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    #region ModelObjectChangedEventArgs

    public class ModelObjectChangedEventArgs : EventArgs
    {
        public ModelObjectChangedEventArgs(ModelHandle handle, IList<MonitoredItem> monitoredItems)
        {
            this.ModelHandle = handle;
            // The caller's list is stored as passed, not copied, and null is not rejected.
            this.MonitoredItems = monitoredItems;
        }

        public ModelHandle ModelHandle { get; private set; }
        public IList<MonitoredItem> MonitoredItems { get; private set; }
    }

    #endregion
}
