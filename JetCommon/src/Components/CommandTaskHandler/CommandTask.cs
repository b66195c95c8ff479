/*
 * Wraps units of work as Command objects and chains them onto Tasks as continuations, one after
 * another. The transaction helpers put a start command before the chain and an end command after
 * it. The start command registers the transaction with TransactionHandler and blocks until the
 * transaction is first in line for every one of its sources. The end command removes it, so the
 * next waiting transaction can run. Both internal commands carry the transaction in their Context.
 */
namespace Solnolia.Common.Components.CommandTaskHandler
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Solnolia.Common.Components.Extensions;

    // ******************************** Command Internal classes ********************************

    [System.Runtime.InteropServices.ComVisible(false)]
    internal class CmdTransactionFinished : Command
    {
        /// <summary>
        /// The getter casts Context, so it yields null when Context holds anything other than a
        /// Transaction.
        /// </summary>
        public Transaction Transaction { private get { return (this.Context as Transaction); } set { this.Context = value; } }

        /// <summary>
        /// Runs as the last step of a transaction chain and lets the next transaction queued on the
        /// same sources begin.
        /// </summary>
        public override void Execute()
        {
            TransactionHandler.RemoveTransaction(this.Transaction);
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    internal class CmdStartTransaction : Command
    {
        public Transaction Transaction { private get { return (this.Context as Transaction); } set { this.Context = value; } }

        public override void Execute()
        {
            TransactionHandler.AppendTransaction(this.Transaction);
            // Blocks the thread running this continuation until every source has signaled, so the
            // commands chained after it wait as well.
            this.Transaction.WaitUntilExecutionStarts();
        }
    }

    // ******************************** Command base classes ********************************

    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class Command
    {
        protected Task PreviousTask { get; private set; }
        public object Context { get; set; }

        /// <summary>
        /// Stores the antecedent task for use by Execute, then runs Execute synchronously on the
        /// continuation's thread.
        /// </summary>
        public void ContinueWith(Task task)
        {
            this.PreviousTask = task;
            this.Execute();
        }

        public abstract void Execute();
    }

    public abstract class Command<TResult>
    {
        protected Task<TResult> PreviousTask { get; private set; }
        public object Context { get; set; }

        public abstract TResult Execute();
    }

    // ******************************** Extension Methods ********************************

    [System.Runtime.InteropServices.ComVisible(false)]
    public static class TaskExtensions
    {
        public static Task ContinueWith(this Task task, Command cmd)
        {
            // Task.ContinueWith without options runs after the antecedent completes in any state,
            // so a faulted or canceled step does not stop later commands or the closing
            // transaction command.
            return task.ContinueWith(cmd.ContinueWith);
        }

        public static Task CreateContinuation(this Task task, params Command[] commands)
        {
            // Each command continues the task made for the previous one: for task t and commands
            // a, b the result is t.ContinueWith(a).ContinueWith(b); with no commands t itself is
            // returned.
            return commands.Aggregate(task, ContinueWith);
        }

        public static Task ContinueWithTransaction(this Task task, ITransactionSource source, params Command[] commands)
        {
            // Create the list element able to handle the transactions execution
            Transaction transaction = new Transaction(source.ToEnumerable());

            // create the Chained task
            return (task.ContinueWith(TransactionHandler.StartTransaction(transaction))
                        .CreateContinuation(commands)
                        .ContinueWith(TransactionHandler.EndTransaction(transaction))
                   );
        }

        /// <summary>
        /// ToArray copies the sources now, so later changes to the caller's sequence do not alter
        /// the transaction.
        /// </summary>
        public static Task ContinueWithTransaction(this Task task, IEnumerable<ITransactionSource> sources, params Command[] commands)
        {
            // Create the list element able to handle the transactions execution
            Transaction transaction = new Transaction(sources.ToArray());

            // create the Chained task
            return (task.ContinueWith(TransactionHandler.StartTransaction(transaction))
                        .CreateContinuation(commands)
                        .ContinueWith(TransactionHandler.EndTransaction(transaction))
                   );
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public static class TaskFactoryExtensions
    {
        public static Task<TResult> StartNew<TResult>(this TaskFactory<TResult> factory, Command<TResult> cmd)
        {
            // Runs Execute on the factory's scheduler, and its return value becomes the task's
            // result.
            return factory.StartNew(cmd.Execute);
        }

        public static Task StartNew(this TaskFactory factory, Command cmd)
        {
            return factory.StartNew(cmd.Execute);
        }

        /// <summary>
        /// Here the start command is itself the first task, so it begins waiting for its turn as
        /// soon as the factory schedules it.
        /// </summary>
        public static Task CreateTransaction(this TaskFactory factory, ITransactionSource source, params Command[] commands)
        {
            // Create the list element able to handle the transactions execution
            Transaction transaction = new Transaction(source.ToEnumerable());

            // create the Chained task
            return factory.StartNew(TransactionHandler.StartTransaction(transaction))
                          .CreateContinuation(commands)
                          .ContinueWith(TransactionHandler.EndTransaction(transaction));
        }

        public static Task CreateTransaction(this TaskFactory factory, IEnumerable<ITransactionSource> sources, params Command[] commands)
        {
            // Create the list element able to handle the transactions execution
            Transaction transaction = new Transaction(sources.ToArray());

            // create the Chained task
            return factory.StartNew(TransactionHandler.StartTransaction(transaction))
                          .CreateContinuation(commands)
                          .ContinueWith(TransactionHandler.EndTransaction(transaction));
        }
    }
}
