/*
 * Tests for two queues in the ActiveDispatcherQueue library. CmdExecuterQueue holds commands until
 * Start, then runs them in order. Beyond its maximum size it reports an overflow through the error
 * callback and drops the item. A failing command is reported without stopping the commands behind
 * it. PackagingDispatcherQueue delivers items that are waiting together in one call. AddCmd and
 * WaitForCount use the target list both as data and as the monitor they coordinate on, since
 * commands run on the queue's own thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixdalin.ActiveDispatcherQueue;
using Xunit;

namespace Ixdalin.Tests.Foundation
{
    public class ActiveDispatcherQueueTests
    {
        /// <summary>
        /// Adds under a lock on the list and pulses it, so a test blocked in WaitForCount wakes to
        /// check the count again.
        /// </summary>
        private class AddCmd : ICmd
        {
            private readonly List<int> target;
            private readonly int value;

            public AddCmd(List<int> target, int value)
            {
                this.target = target;
                this.value = value;
            }

            public void Execute()
            {
                lock (target)
                {
                    target.Add(value);
                    Monitor.PulseAll(target);
                }
            }
        }

        private class FailCmd : ICmd
        {
            /// <summary>
            /// Throws on every run to drive the queue's error path.
            /// </summary>
            public void Execute() => throw new InvalidOperationException("player gone");
        }

        /// <summary>
        /// Loops because one pulse may arrive before the wanted count is reached. Each wait is
        /// limited to 5 seconds and fails the test with "timed out".
        /// </summary>
        private static void WaitForCount(List<int> list, int count)
        {
            lock (list)
            {
                while (list.Count < count)
                {
                    Assert.True(Monitor.Wait(list, 5000), "timed out");
                }
            }
        }

        [Fact]
        public void CommandsQueuedBeforeStartRunInOrderAfterStart()
        {
            var executed = new List<int>();
            // The error handler rethrows, so any failure reported by the queue is not silently
            // swallowed.
            var queue = new CmdExecuterQueue("test_executer", 100, ex => throw ex);
            for (int i = 0; i < 5; i++)
            {
                queue.Enqueue(new AddCmd(executed, i));
            }

            // The pause gives a running queue time to execute, so an empty list shows that nothing
            // runs before Start.
            Thread.Sleep(50);
            Assert.Empty(executed);

            queue.Start();
            WaitForCount(executed, 5);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, executed);
        }

        [Fact]
        public void EnqueueBeyondMaxSizeReportsOverflowAndDropsTheItem()
        {
            var errors = new List<ActiveDispatcherQueueException>();
            // Maximum size 1 and never started, so the first command stays queued. The second is
            // reported as ActiveDispatcherQueueOverflowException and dropped, leaving Count at 1.
            var queue = new CmdExecuterQueue("test_overflow", 1, errors.Add);
            queue.Enqueue(new AddCmd(new List<int>(), 1));
            queue.Enqueue(new AddCmd(new List<int>(), 2));

            Assert.IsType<ActiveDispatcherQueueOverflowException>(Assert.Single(errors));
            Assert.Equal(1, queue.Count);
        }

        [Fact]
        public void FailingCommandIsReportedAndTheNextOneStillRuns()
        {
            var executed = new List<int>();
            var errors = new List<ActiveDispatcherQueueException>();
            // The handler runs on the queue's thread, so errors is locked both here and when the
            // test reads it.
            var queue = new CmdExecuterQueue("test_error", 10, e => { lock (errors) errors.Add(e); });
            queue.Enqueue(new FailCmd());
            queue.Enqueue(new AddCmd(executed, 1));
            queue.Start();

            WaitForCount(executed, 1);
            lock (errors)
            {
                // The reported exception is the queue's own type, with the command's
                // InvalidOperationException as its InnerException.
                Assert.IsType<InvalidOperationException>(Assert.Single(errors).InnerException);
            }
        }

        [Fact]
        public void PackagingQueueDeliversWaitingItemsInOnePackage()
        {
            var packages = new List<int[]>();
            var done = new ManualResetEventSlim();
            // With these arguments, the three items enqueued right after Start arrive together.
            // Single shows that no partial package was delivered first.
            IActiveDispatcherQueue<int> queue = PackagingDispatcherQueue<int>.CreateDispatchingFromNamedThread<int>(
                "test_packaging", 100, items => { packages.Add(items.ToArray()); done.Set(); }, ex => throw ex, 3, 5000);
            queue.Start();
            queue.Enqueue(1);
            queue.Enqueue(2);
            queue.Enqueue(3);

            Assert.True(done.Wait(5000));
            Assert.Equal(new[] { 1, 2, 3 }, Assert.Single(packages));
        }
    }
}
