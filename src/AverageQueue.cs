using System.Collections.Generic;
using System.Linq;

namespace RALMEDEX.Utilities
{
    /// <summary>
    /// Provides mechanism for collecting and calculating average value in real-time; Sumation is atomic.
    /// Any overflow beyond size of queue removes from element front 
    /// </summary>
    public class AverageQueue
    {
        private Queue<double> queue { get; set; }
        private readonly object QueueLock;  // synchronization object for atomic actions while using class.
        private int QueueLength { get; set; }
        private double QueueSum;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="length">length of queue to measure average</param>
        public AverageQueue(int length)
        {
            // A length of zero empties the queue on every push, so Push then returns NaN. A
            // negative length throws ArgumentOutOfRangeException from the Queue constructor.
            queue = new Queue<double>(length);
            QueueLength = length;
            QueueLock = new object();
        }

        /// <summary>
        /// Pushes new value to queue and returns current calculated average
        /// </summary>
        /// <param name="newValue">new value to add to queue</param>
        /// <returns></returns>
        public double Push(double newValue)
        {
            lock (QueueLock)
            {
                queue.Enqueue(newValue);
                // The sum is kept incrementally so an average needs no pass over the queue. Only
                // Reset rebuilds it from zero.
                QueueSum += newValue;

                if (queue.Count > QueueLength)
                {
                    QueueSum -= queue.Dequeue();
                }

                return QueueSum / queue.Count;
            }

        }

        /// <summary>
        /// Gets the average of the data in collection
        /// </summary>
        /// <returns></returns>
        public double GetAverage()
        {
            lock (QueueLock)
            {
                // An empty queue gives 0 / 0, which is NaN for doubles.
                return QueueSum / queue.Count;
            }
        }

        /// <summary>
        /// Resets the queue
        /// </summary>
        public void Reset()
        {
            lock (QueueLock)
            {
                queue.Clear();
                QueueSum = 0;
            }
        }

        /// <summary>
        /// Finds lowest value in the collection
        /// </summary>
        /// <returns></returns>
        public double GetMin()
        {
            lock (QueueLock)
            {
                // Min and Max throw InvalidOperationException on an empty queue.
                return queue.Min();
            }
        }

        /// <summary>
        /// Finds highest value in the collection
        /// </summary>
        /// <returns></returns>
        public double GetMax()
        {
            lock (QueueLock)
            {
                return queue.Max();
            }
        }
    }
}
