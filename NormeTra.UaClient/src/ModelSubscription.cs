/*
 * Groups a model handle with its monitored items in public fields; the empty constructor leaves
 * MonitoredItems null until a caller assigns it.
 */
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    public class ModelSubscription
    {
        public ModelHandle ModelHandle;
        public List<MonitoredItem> MonitoredItems;

        public ModelSubscription()
        {
        }
    }
}
