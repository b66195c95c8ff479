/*
 * Runs transactions one at a time per source. Each source has a FIFO queue of countdown events,
 * one per waiting transaction, and a transaction's event starts at its number of sources. The
 * event gets one signal for each source queue where it reaches the head, and its wait ends when
 * all have signaled. Finishing dequeues the head of each queue and signals the event that is now
 * first. A single lock guards the queue table.
 */
namespace Solnolia.Common.Components.CommandTaskHandler
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    // *****************************************************************************************

    [System.Runtime.InteropServices.ComVisible(false)]
    internal static class TransactionHandler
    {
        static TransactionHandler()
        {
            TransactionHandler.StaticGate = new object();
            // Keys use the sources' own equality; a queue stays in the table after it empties and
            // is reused by the next transaction on that source.
            TransactionHandler.SourceToEventQueue = new Dictionary<ITransactionSource, Queue<CountdownEvent>>();
        }

        static object StaticGate { get; set; }
        static Dictionary<ITransactionSource, Queue<CountdownEvent>> SourceToEventQueue { get; set; }

        internal static void AppendTransaction(Transaction transaction)
        {
            // One lock guards all queues, so a transaction is enqueued on all its sources as one
            // step relative to other appends and removals.
            lock(StaticGate)
            {
                // Sources is null for a transaction built without sources; nothing is queued, its
                // start event is null too, and its wait returns at once.
                foreach(var source in transaction.Sources ?? Enumerable.Empty<ITransactionSource>())
                {
                    Queue<CountdownEvent> queue;
                    // Example: a transaction on A and B starts with count 2; if A's queue is empty
                    // it gets one signal now and waits for B's queue to reach it.
                    if(!SourceToEventQueue.TryGetValue(source, out queue))
                    {
                        queue = new Queue<CountdownEvent>();
                        // Initialize the Sink
                        SourceToEventQueue.Add(source, queue);
                    }

                    // Append the transaction event to the list
                    queue.Enqueue(transaction.StartExecutionEvent);

                    // If the transaction is at the top, I can start the execution
                    if(queue.Count == 1)
                        transaction.StartExecutionEvent.Signal();
                }
            }
        }

        internal static void RemoveTransaction(Transaction transaction)
        {
            lock(StaticGate)
            {
                foreach(var source in transaction.Sources ?? Enumerable.Empty<ITransactionSource>())
                {
                    Queue<CountdownEvent> queue;
                    // The head is dequeued without comparing it to this transaction's event; the
                    // chain order makes the finishing transaction the head of each of its queues.
                    if(SourceToEventQueue.TryGetValue(source, out queue) && queue.Count > 0)
                    {
                        // Remove the transaction event from the list
                        queue.Dequeue();

                        // Example: T waits on A and B, and B's queue holds U then T; when U ends,
                        // U is dequeued, Peek yields T's event, and this signal brings T's count
                        // to 0 and releases it.
                        if(queue.Count > 0)
                            queue.Peek().Signal();
                    }
                }
            }
        }

        internal static Command StartTransaction(Transaction transaction)
        {
            return (new CmdStartTransaction() { Transaction = transaction });
        }

        internal static Command EndTransaction(Transaction transaction)
        {
            return (new CmdTransactionFinished() { Transaction = transaction });
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    internal class Transaction
    {
        // Multiple sources for the transaction are allowed
        // In this way you can execute 1 EP After 1 Diagnosis and 1 DrivingCycle
        internal IEnumerable<ITransactionSource> Sources { get; private set; }

        // Event that starts the transaction execution
        internal CountdownEvent StartExecutionEvent { get; private set; }

        /// <summary>
        /// Count() enumerates the sequence, twice here; with null or an empty sequence both
        /// properties stay null.
        /// </summary>
        internal Transaction(IEnumerable<ITransactionSource> sources)
        {
            if(sources != null && sources.Count() > 0)
            {
                this.Sources = sources;
                // The count equals the number of sources, so the wait ends only after each
                // source's queue has put this transaction first.
                this.StartExecutionEvent = new CountdownEvent(this.Sources.Count());
            }
        }

        internal void WaitUntilExecutionStarts()
        {
            if(StartExecutionEvent != null)
                this.StartExecutionEvent.Wait();
        }
    }
}
