/*
 * Smooths compass headings in degrees over a moving window and reports when the smoothed heading
 * has moved far enough. PushValue stores each new reading as two folded angles, trims the window,
 * and then has CalculateMean rebuild the heading from their averages. Mean changes only when the
 * new result differs from it by more than Threshold.
 */
using System;

using System.IO.IsolatedStorage;
using Newtonsoft.Json;
using System.Windows;

using System.Collections.Generic;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Collections;
using System.Device.Location;
using Microsoft.Phone.Tasks;

namespace MyTrax.Model
{
    public class CompassAverage
    {
        public CompassAverage()
        {
            MovingAverage = 8;
            Mean = 0;
            Threshold = 3;
        }

        /// <summary>
        /// These three queues are filled and trimmed together, so they always hold the same number
        /// of entries; the first only supplies the count.
        /// </summary>
        protected Queue<double> mCompassMovingAverage = new Queue<double>();
        protected Queue<double> mCompassX = new Queue<double>();
        protected Queue<double> mCompassY = new Queue<double>();
        protected double mLastValue;
        public int MovingAverage { get; set; }
        public double Mean { get; set; }
        public double Threshold { get; set; }


        /// <summary>
        /// A reading equal to the previous one is ignored; since mLastValue starts at 0, a first
        /// reading of 0 is ignored too.
        /// </summary>
        public bool PushValue(double value)
        {
            if (mLastValue != value)
            {
                mCompassMovingAverage.Enqueue(value);
                // The heading in radians is folded into 0 to π, so east and west both give π/2.
                double corrected = value / (180 / Math.PI);
                if (corrected > Math.PI)
                {
                    corrected = (2 * Math.PI) - corrected;
                }
                mCompassX.Enqueue(corrected);
                // Shifting by 90 degrees before folding tells which half the heading lies in.
                corrected = value + 90;

                if (corrected > 360)
                {
                    corrected -= 360;
                }

                corrected = corrected / (180 / Math.PI);
                if (corrected > Math.PI)
                {
                    corrected = (2 * Math.PI) - corrected;
                }
                mCompassY.Enqueue(corrected);

                mLastValue = value;

                if (mCompassMovingAverage.Count > MovingAverage)
                {
                    mCompassMovingAverage.Dequeue();
                    mCompassX.Dequeue();
                    mCompassY.Dequeue();
                }
                return CalculateMean();
            }
            return false;
        }

        protected bool CalculateMean()
        {
            double mOutput = 0;
            double meanSin = 0;

            double meanCos = 0;
            foreach (double entry in mCompassX)
            {
                double d = entry;
                meanCos += d;
            }
            meanCos /= mCompassX.Count;
            foreach (double entry in mCompassY)
            {
                double d = entry;
                meanSin += d;
            }
            meanSin /= mCompassY.Count;
            // Example with one reading of 300: X is π/3 and Y folds 30 degrees to π/6, below π/2,
            // so the output is π/3, which is 60 degrees, and 360 - 60 gives back 300.
            if (meanSin < (Math.PI / 2))
            {
                mOutput = meanCos;
            }
            else
            {
                mOutput = (Math.PI * 2) - meanCos;
            }
            mOutput = 360 - (mOutput * (180 / Math.PI));

            if (Math.Abs(Mean - mOutput) > Threshold)
            {
                Mean = mOutput;
                return true;
            }
            return false;
        }
    }
}
