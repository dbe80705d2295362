/*
 * Keeps a sliding window of the latest values and recomputes their mean on every push.
 */
using System.Collections.Generic;
using System.Linq;

namespace MyTrax.Model
{
    /// <summary>Mean of the last Period values pushed.</summary>
    public class MovingAverage
    {
        protected Queue<double> mValues = new Queue<double>();

        public int Period { get; set; }

        public double Average { get; protected set; }

        public MovingAverage()
        {
            Period = 5;
        }

        public void Push(double value)
        {
            mValues.Enqueue(value);
            // A Period of zero or less acts as 1. With Period 3, pushing 1, 2, 3, 4 leaves 2, 3, 4
            // and an Average of 3.
            while (mValues.Count > System.Math.Max(1, Period))
            {
                mValues.Dequeue();
            }
            Average = mValues.Average();
        }
    }
}
