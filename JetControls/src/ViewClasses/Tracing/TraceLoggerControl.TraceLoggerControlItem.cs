using System;
using System.Diagnostics;
using System.Drawing;
using Solnolia.Common.Contracts.Tracing;

namespace Solnolia.Controls.ViewClasses.Tracing
{
    /// <summary>
    ///     Class used to display tracing messages in the tracing user control
    /// </summary>
    public class TraceLoggerControlItem
    {
        /// <summary>
        ///     The image property
        /// </summary>
        public Image Image { get; private set; }

        /// <summary>
        ///     The LogLine property
        /// </summary>
        public int TracePos { get; private set; }

        /// <summary>
        ///     The Message property.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// The Source property
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="traceItem">the original TraceLoggerItem</param>
        /// <param name="tracePos"></param>
        public TraceLoggerControlItem(TraceItem traceItem, int tracePos)
        {
            // Error and Critical share the critical icon. Any other event type gets no icon.
            switch (traceItem.EventType)
            {
                case TraceEventType.Error:
                case TraceEventType.Critical:
                    Image = Properties.Resources.MessageCritical12x12;
                    break;
                case TraceEventType.Warning:
                    Image = Properties.Resources.MessageWarning12x12;
                    break;
                case TraceEventType.Information:
                    Image = Properties.Resources.MessageInformation12x12;
                    break;
                default:
                    Image = null;
                    break;
            }

            // The trace position is the list count at insertion, so it starts at 0 and starts
            // again at 0 after a clear.
            TracePos = tracePos;
            Source = traceItem.Source;

            // The format string is used as it is when there are no arguments, so braces in it are
            // not treated as placeholders in that case.
            Description = traceItem.Args != null ? 
                string.Format(traceItem.Format, traceItem.Args) : 
                traceItem.Format;

            // Remove line feeds and tabs.
            Description = Description.Replace('\n', ' ');
            // These replacements keep each entry on one row and keep the tab-separated clipboard
            // format intact.
            Description = Description.Replace('\t', ' ');
        }
    }
}
