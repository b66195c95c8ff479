/*
 * Checks that an AsyncServiceBase worker keeps handling requests in three cases: a request queued
 * just as the worker finds its queue empty, a request added after Stop, and a request that follows
 * one whose handler threw. Each test subclasses the base with a handler that sets an event. The
 * test then waits on that event for up to three seconds, so a lost request shows up as a failed
 * wait rather than a hang. The racing case replaces the service's queue with one whose Count
 * getter adds a request from another thread the first time the worker sees zero.
 */
using System.Collections;
using System.Threading;
using Solnolia.Common.Components.AsyncService;
using Xunit;

namespace JetCommon.Tests
{
    public class AsyncServiceTests
    {
        [Fact]
        public void ARequestAddedWhileTheWorkerGoesIdleIsHandled()
        {
            var service = new Service();
            // No request is added before Run, so Handled can only be set by the request that
            // RacingQueue injects.
            service.Run();

            Assert.True(service.Handled.WaitOne(3000));
        }

        [Fact]
        public void ARequestAddedAfterStopIsHandled()
        {
            var service = new PlainService();
            // This first request proves the worker is running before Stop. An AutoResetEvent
            // clears itself when this wait succeeds, so the second wait needs a fresh Set.
            service.Add(new AsyncServiceRequest(BasicServiceType.TrimQueueToSize, null));
            Assert.True(service.Handled.WaitOne(3000));

            service.Stop();
            // The test passes only if a request added after Stop still reaches OnServiceRequest.
            service.Add(new AsyncServiceRequest(BasicServiceType.TrimQueueToSize, null));

            Assert.True(service.Handled.WaitOne(3000));
        }

        [Fact]
        public void ARequestAfterOneWhoseHandlerThrewIsHandled()
        {
            // The first handler call throws and only the second request sets Handled, so the wait
            // succeeds only if the worker went on after the exception.
            var service = new PlainService { ThrowNext = true };
            service.Add(new AsyncServiceRequest(BasicServiceType.TrimQueueToSize, null));
            service.Add(new AsyncServiceRequest(BasicServiceType.TrimQueueToSize, null));

            Assert.True(service.Handled.WaitOne(3000));
        }

        private sealed class PlainService : AsyncServiceBase
        {
            /// <summary>
            /// Auto-reset, so each Set satisfies exactly one WaitOne and the two waits in
            /// ARequestAddedAfterStopIsHandled need two handled requests.
            /// </summary>
            public readonly AutoResetEvent Handled = new AutoResetEvent(false);
            public bool ThrowNext;

            public PlainService() : base(true, WaitCycle.cycle100, "AsyncServiceTests", ApartmentState.MTA)
            {
            }

            protected override bool OnServiceRequest(AsyncServiceRequest args)
            {
                // ThrowNext is set before any request is added, so the worker reads it only after
                // it is in place, and it clears it on the first call.
                if (ThrowNext)
                {
                    ThrowNext = false;
                    throw new System.InvalidOperationException("request failed");
                }
                return Handled.Set();
            }
        }

        private sealed class Service : AsyncServiceBase
        {
            /// <summary>
            /// Manual-reset, so the event stays set once the injected request is handled, however
            /// late the test starts waiting.
            /// </summary>
            public readonly ManualResetEvent Handled = new ManualResetEvent(false);

            public Service() : base(true, WaitCycle.cycle100, "AsyncServiceTests", ApartmentState.MTA)
            {
                // Both the queue and its synchronized wrapper are replaced, so a Count read
                // through either field ends in the RacingQueue override.
                q = new RacingQueue(this);
                synchQ = Queue.Synchronized(q);
            }

            protected override bool OnServiceRequest(AsyncServiceRequest args)
            {
                return Handled.Set();
            }
        }

        // The first time the worker finds the queue empty, another thread adds a request before
        // the worker goes on.
        private sealed class RacingQueue : Queue
        {
            private readonly Service _service;
            private bool _raced;

            public RacingQueue(Service service)
            {
                _service = service;
            }

            public override int Count
            {
                get
                {
                    int count = base.Count;
                    // Only the first empty count seen on the worker thread starts the race. The
                    // adder thread's own Count reads fail the thread check, which keeps the getter
                    // from recursing.
                    if (count == 0 && !_raced && Thread.CurrentThread.ManagedThreadId == _service.ThreadID)
                    {
                        _raced = true;
                        var adder = new Thread(() => _service.Add(new AsyncServiceRequest(BasicServiceType.TrimQueueToSize, null)));
                        adder.Start();
                        // Join waits up to one second, so the request is normally queued before
                        // the worker acts on the stale 0 returned below. That gap is the window
                        // under test.
                        adder.Join(1000);
                    }
                    return count;
                }
            }
        }
    }
}
