/*
 * Min-priority queue: a sorted dictionary maps each priority to a FIFO queue. Dequeue returns the
 * lowest priority first and, among equal priorities, the earliest value enqueued.
 */
namespace DorneBex.Utils.PathFinding
{
    using System.Collections.Generic;
    using System.Linq;

    public class PriorityQueue<P, V>
    {
        /// <summary>
        /// A bucket is removed as soon as it is empty, so IsEmpty only has to check whether any key
        /// remains.
        /// </summary>
        private readonly SortedDictionary<P, Queue<V>> list = new SortedDictionary<P, Queue<V>>();
        public void Enqueue(P priority, V value)
        {
            Queue<V> q;
            if (!list.TryGetValue(priority, out q))
            {
                q = new Queue<V>();
                list.Add(priority, q);
            }
            q.Enqueue(value);
        }
        public V Dequeue()
        {
            // will throw if there isn’t any first element!
            var pair = list.First();
            var v = pair.Value.Dequeue();
            if (pair.Value.Count == 0) // nothing left of the top priority.
                list.Remove(pair.Key);
            return v;
        }
        public bool IsEmpty
        {
            get { return !list.Any(); }
        }
    }
}
