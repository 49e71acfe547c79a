/*
 * Runs queued actions on a dedicated background thread that the constructor starts. Each pass
 * drains the queue until Dequeue returns null, then sleeps Timeout milliseconds and repeats
 * forever. An action that throws is logged and does not stop the thread. Because the thread is a
 * background thread, it does not keep the process alive.
 */
using System;
using System.Threading;
using InstInterface;

namespace InstGlobal.Queues
{
    public class DefaultEventQueue : EventQueue<Action>
    {
        public DefaultEventQueue(string name, int timeout = 30)
        {
            _name = name;
            _timeout = timeout;
            StartEventThread();
        }

        /// <summary>
        /// The pause between drain passes, in milliseconds. It is read on every loop, so a change
        /// takes effect at the next pause.
        /// </summary>
        private int _timeout;

        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private readonly string _name;

        /// <summary>
        /// Discards all pending actions and keeps only this one, under the same lock as Enqueue. An
        /// action already dequeued and running is not affected.
        /// </summary>
        public void ReplaceEnqueue(Action value)
        {
            lock (_syncObj)
            {
                queue.Clear();
                queue.Add(value);
                if (queue.Count > _maxCount)
                {
                    _maxCount = queue.Count;
                    MaxCount();
                }
            }
        }

        protected void StartEventThread()
        {
            var thread = new Thread(o =>
            {
                while (true)
                {
                    // Dequeue returns null for an empty queue, which ends the pass. A null action
                    // that was enqueued ends the pass the same way, leaving the items after it for
                    // the next pass.
                    for (var action = Dequeue();
                        action != null;
                        action = Dequeue())
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception e)
                        {
                            Logger.WriteE(e.Message + ", Error in 0 DefaultEventQueue.EventThread " + _name);
                        }
                    }

                    Thread.Sleep(_timeout);
                }
            })
            {
                Name = _name,
                IsBackground = true
            };
            thread.Start();
        }
    }
}
