/*
 * Keeps one shared trace listener that turns every trace call into a TraceItem. Write and
 * WriteLine store items without checking Filter, and so does WriteToMessageWindow. The TraceEvent
 * and TraceData overloads first ask Filter, if one is set. Every path ends in AddItem, which
 * appends to the list under its lock and then raises OnAddItemHandler. Readers get a snapshot
 * through TraceItems, so items arriving from other threads never change a list they are iterating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Solnolia.Common.Contracts.Tracing
{
    /// <summary>
    /// Collects every trace call it receives as a TraceItem and announces each new item through
    /// OnAddItemHandler (sender: the listener, item: the TraceItem). The message window lists the
    /// items that are not system traces; plain Write/WriteLine calls are system traces.
    /// </summary>
    public class TraceLoggerListener : TraceListener
    {
        /// <summary>
        /// Lazy builds the single instance on the first read of Instance. Its default mode lets
        /// only one thread run the factory, even when several threads read Instance at once.
        /// </summary>
        private static readonly Lazy<TraceLoggerListener> _instance =
            new Lazy<TraceLoggerListener>(() => new TraceLoggerListener());

        /// <summary>Source of the items written by WriteToMessageWindow.</summary>
        public const string MessageWindowSource = "MessageWindow";

        /// <summary>
        /// Shared by every thread that traces. Every access, whether add or read, takes a lock on
        /// this list itself.
        /// </summary>
        private readonly List<TraceItem> _traceItems = new List<TraceItem>();

        public static TraceLoggerListener Instance => _instance.Value;

        /// <summary>
        /// Raised on the thread that made the trace call, after the item is already in the list.
        /// </summary>
        public event Action<object, object> OnAddItemHandler;

        /// <summary>
        /// Private, so Instance is the only way to get a listener; the name is passed to the
        /// TraceListener base.
        /// </summary>
        private TraceLoggerListener()
            : base("TraceLoggerListener")
        {
        }

        /// <summary>The items collected so far. Iterate over a copy, items may arrive from other threads.</summary>
        public List<TraceItem> TraceItems
        {
            get
            {
                lock (_traceItems)
                {
                    return new List<TraceItem>(_traceItems);
                }
            }
        }

        /// <summary>
        /// The event is raised after the lock is released. A slow handler therefore never holds up
        /// other threads that are adding items, and a handler that reads TraceItems sees the new
        /// item. The ?. reads the delegate once, so a handler removed between the null check and
        /// the call does no harm.
        /// </summary>
        private void AddItem(TraceItem item)
        {
            lock (_traceItems)
            {
                _traceItems.Add(item);
            }
            OnAddItemHandler?.Invoke(this, item);
        }

        /// <summary>Writes a message that the message window shows.</summary>
        public void WriteToMessageWindow(TraceEventType eventType, int id, string message)
        {
            // Ignores Filter and always uses MessageWindowSource as the source. The new
            // TraceEventCache captures the time and thread of this call.
            AddItem(new TraceItem(new TraceEventCache(), MessageWindowSource, eventType, id, message, null));
        }

        /// <summary>
        /// Write and WriteLine store identical items; the line break is not recorded.
        /// </summary>
        public override void Write(string message)
        {
            AddItem(new TraceItem(message));
        }

        public override void WriteLine(string message)
        {
            AddItem(new TraceItem(message));
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
        {
            // A null Filter keeps everything. Each overload passes Filter the same arguments it
            // will store, so the filter judges exactly what would be kept.
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, null))
                return;
            AddItem(new TraceItem(eventCache, source, eventType, id));
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
                return;
            AddItem(new TraceItem(eventCache, source, eventType, id, message, null));
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
                return;
            AddItem(new TraceItem(eventCache, source, eventType, id, format, args));
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, null, null, data, null))
                return;
            AddItem(new TraceItem(eventCache, source, eventType, id, data));
        }

        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, null, null, null, data))
                return;
            AddItem(new TraceItem(eventCache, source, eventType, id, data));
        }
    }
}
