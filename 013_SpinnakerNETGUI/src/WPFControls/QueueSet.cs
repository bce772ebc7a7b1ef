using System.Collections;
using System.Collections.Generic;

namespace SpinnakerNET.GUI.WPFControls
{
    /// <summary>
    /// A first-in first-out queue that holds each item at most once: enqueueing an item it
    /// already holds leaves it where it is. The recorder buffers its frames in it.
    /// </summary>
    class QueueSet<T> : IEnumerable<T>
    {
        private readonly Queue<T> _queue = new Queue<T>();
        private readonly HashSet<T> _items = new HashSet<T>();

        public int Count
        {
            get { return _queue.Count; }
        }

        /// <summary>
        /// Adds the item at the end; false when it is held already.
        /// </summary>
        public bool Enqueue(T item)
        {
            if (!_items.Add(item))
            {
                return false;
            }
            _queue.Enqueue(item);
            return true;
        }

        /// <summary>
        /// Takes the oldest item out; throws InvalidOperationException when empty.
        /// </summary>
        public T Dequeue()
        {
            T item = _queue.Dequeue();
            _items.Remove(item);
            return item;
        }

        public void Clear()
        {
            _queue.Clear();
            _items.Clear();
        }

        /// <summary>
        /// The items from oldest to newest.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _queue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
