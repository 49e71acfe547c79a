/*
 * Tests the generic EventQueue's order and peak hook, and DefaultEventQueue. DefaultEventQueue
 * runs queued actions in order on a worker thread named after the queue, logs an action that
 * throws and carries on, and its ReplaceEnqueue drops actions still waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using InstGlobal.Queues;
using Xunit;

namespace InstGlobal.Tests
{
    public class QueueTests
    {
        /// <summary>
        /// Records the count each time MaxCount is called, reading the base class's queue field.
        /// </summary>
        private class PeakQueue : EventQueue<string>
        {
            public readonly List<int> Peaks = new List<int>();

            public override void MaxCount()
            {
                Peaks.Add(queue.Count);
            }
        }

        [Fact]
        public void EventQueueKeepsOrderAndCallsMaxCountOnANewPeak()
        {
            var queue = new PeakQueue();

            queue.Enqueue("a");
            queue.EnqueueArray(new[] { "b", "c" });
            Assert.Equal("a", queue.Dequeue());
            queue.Enqueue("d");

            Assert.Equal(new[] { "b", "c" }, queue.DequeueArray(2));
            Assert.Equal(new[] { "d" }, queue.DequeueArray());
            Assert.Null(queue.Dequeue());
            // The counts go 1, 3, 2, 3: MaxCount fires once after the whole array at 3, not at 2
            // in between, and not again when 3 is only matched.
            Assert.Equal(new[] { 1, 3 }, queue.Peaks);
        }

        [Fact]
        public void DefaultEventQueueRunsActionsInOrderAndLogsOneThatThrows()
        {
            string name = "queue-" + Guid.NewGuid().ToString("N");
            var ran = new List<string>();
            var done = new ManualResetEvent(false);
            var queue = new DefaultEventQueue(name);

            queue.Enqueue(() => ran.Add(Thread.CurrentThread.Name));
            queue.Enqueue(() => { throw new InvalidOperationException("boom"); });
            queue.Enqueue(() => { ran.Add("next"); done.Set(); });

            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { name, "next" }, ran);
            Assert.Contains("boom, Error in 0 DefaultEventQueue.EventThread " + name,
                File.ReadAllText(GlobalExtensionsTests.LogPath));
        }

        [Fact]
        public void ReplaceEnqueueDropsWhatIsWaiting()
        {
            var ran = new List<string>();
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);
            var done = new ManualResetEvent(false);
            var queue = new DefaultEventQueue("replace");

            // The first action blocks on the gate. Waiting for started makes sure it is already
            // running, so only the later action is waiting when ReplaceEnqueue runs.
            queue.Enqueue(() => { started.Set(); gate.WaitOne(); });
            Assert.True(started.WaitOne(5000));
            queue.Enqueue(() => ran.Add("dropped"));
            queue.ReplaceEnqueue(() => { ran.Add("kept"); done.Set(); });
            gate.Set();

            Assert.True(done.WaitOne(5000));
            Assert.Equal(new[] { "kept" }, ran);
        }
    }
}
