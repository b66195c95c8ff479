/*
 * Holds one trace event's cache, source, event type, ID, format and arguments as a record whose
 * setters are private, so it cannot change after construction. Each shorter constructor chains to
 * the six-argument one and fills in an empty format or null arguments. The message-only
 * constructor uses the current process's main module name as Source, which IsSystemTrace later
 * compares against.
 */
using System.Diagnostics;

namespace Solnolia.Common.Contracts.Tracing
{
    [DebuggerDisplay("{EventType} from {Source}: {Format}")]
    public class TraceItem
    {
        public TraceEventCache EventCache { get; private set; }
        public string Source { get; private set; }
        public TraceEventType EventType { get; private set; }
        public int ID { get; private set; }
        public string Format { get; private set; }
        public object[]? Args { get; private set; }

        public bool IsSystemTrace
        {
            get
            {
                // The process's main module name is looked up again on every read and compared to
                // Source, so items built with the message-only constructor report true.
                return Source == Process.GetCurrentProcess().MainModule.ModuleName;
            }
        }

        /// <summary>
        /// A literal zero, which converts to the TraceEventType parameter; it is not one of that
        /// enum's named members.
        /// </summary>
        public const int TraceEventType_None = 0;
        public const int MessageID_None = 0;

        public TraceItem(TraceEventCache eventChache, string source, TraceEventType eventType,
                         int id, string format, object[] args)
        {
            this.EventCache = eventChache;
            this.Source = source;
            this.EventType = eventType;
            this.ID = id;
            this.Format = format;
            this.Args = args;
        }

        public TraceItem(string message)
            : this(new TraceEventCache(), Process.GetCurrentProcess().MainModule.ModuleName,
                   TraceEventType_None, MessageID_None, message, null)
        {
        }

        /// <summary>
        /// Wraps the single data object in a one-element Args array and leaves the format empty.
        /// </summary>
        public TraceItem(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
            : this(eventCache, source, eventType, id, "", new object[] { data })
        {
        }

        public TraceItem(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object[] data)
            : this(eventCache, source, eventType, id, "", data)
        {
        }

        public TraceItem(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
            : this(eventCache, source, eventType, id, "", null)
        {
        }
    }
}
