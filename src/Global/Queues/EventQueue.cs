/*
 * Thread-safe FIFO list in which every operation locks _syncObj. It records the largest size
 * reached and calls the virtual MaxCount hook each time that record is exceeded, while still
 * holding the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace InstGlobal.Queues
{
    public class EventQueue<T> where T : class
    {
        protected EventQueue()
        {
            queue = new List<T>();
            _maxCount = 0;
        }

        /// <summary>
        /// The largest queue length seen so far. It is never reset, so MaxCount fires only when a
        /// new record is set.
        /// </summary>
        protected int _maxCount;

        protected List<T> queue;

        /// <summary>
        /// Экземпляр класса.
        /// </summary>
        private static readonly Lazy<EventQueue<T>> _instance =
            new Lazy<EventQueue<T>>(() => { return new EventQueue<T>(); });

        protected object _syncObj = new object();

        /// <summary>
        /// One shared instance exists per closed type T, created on first access through Lazy's
        /// default thread-safe initialisation. It is a plain EventQueue, so no thread drains it.
        /// </summary>
        public static EventQueue<T> Instance => _instance.Value;

        /// <summary>
        /// Добавление данных в очередь.
        /// </summary>
        /// <param name="value">Объект данных.</param>
        public virtual void Enqueue(T value)
        {
            lock (_syncObj)
            {
                queue.Add(value);
                if (queue.Count > _maxCount)
                {
                    _maxCount = queue.Count;
                    MaxCount();
                }
            }
        }
        /// <summary>
        /// Добавление массива данных в очередь.
        /// </summary>
        /// <param name="values">Массив данных.</param>
        public virtual void EnqueueArray(T[] values)
        {
            // Null or empty input returns without taking the lock.
            if (values == null || values.Length == 0)
                return;

            lock (_syncObj)
            {
                foreach (T value in values)
                    queue.Add(value);
                // The record is checked once after all items are added, so MaxCount fires at most
                // once per call.
                if (queue.Count > _maxCount)
                {
                    _maxCount = queue.Count;
                    MaxCount();
                }
            }
        }
        /// <summary>
        /// Извлечение данных из очереди.
        /// </summary>
        /// <returns>Объект данных.</returns>
        public virtual T Dequeue()
        {
            lock (_syncObj)
            {
                T elem;
                // Returning null for an empty queue is what lets callers loop until null, which
                // the class constraint on T permits.
                if (queue.Count == 0)
                    elem = null;
                else
                {
                    elem = queue.First();
                    // RemoveAt(0) shifts every remaining element, so each dequeue costs time
                    // proportional to the queue length.
                    queue.RemoveAt(0);
                }
                return elem;
            }
        }

        /// <summary>
        /// minCount is an upper bound. For example, with 250 queued the default returns the first
        /// 100 and leaves 150, and with 30 queued it returns all 30. Zero or a negative value
        /// returns an empty array.
        /// </summary>
        public virtual T[] DequeueArray(int minCount = 100)
        {
            if (minCount <= 0)
                return new T[0];

            T[] results = null;
            lock (_syncObj)
            {
                int all = queue.Count;
                int count = Math.Min(minCount, all);
                results = queue.GetRange(0, count).ToArray();
                queue.RemoveRange(0, count);
            }
            return results ?? new T[0];
        }

        /// <summary>
        /// The hook runs inside the lock, so an override must not wait on another thread that needs
        /// this queue.
        /// </summary>
        public virtual void MaxCount()
        {
        }
    }
}
