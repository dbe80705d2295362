/*
 * Compares successive positions with a target and raises Alarm with the index of each alarm
 * distance that the approach crosses. It keeps the previous distance and the indexes already
 * fired. Setting a different TargetPosition clears both, while setting an equal one keeps them, so
 * no alarm repeats. CurrentPosition measures against TargetPosition, so the target is set first.
 */
using System;
using System.Collections.Generic;

namespace MyTrax.Model
{
    public class ProximityAlarmEvent : EventArgs
    {
        public ProximityAlarmEvent(int index)
        {
            Index = index;
        }

        /// <summary>
        /// Position of the crossed distance in AlarmDistances.
        /// </summary>
        public int Index { get; protected set; }
    }

    /// <summary>
    /// Raises Alarm when the distance to the target falls below one of AlarmDistances (meters)
    /// between two positions; each distance fires once per target.
    /// </summary>
    public class ProximityAlarm
    {
        protected PointD mTargetPosition;
        protected PointD mCurrentPosition;
        /// <summary>
        /// -1 means there is no earlier position, so the first update never fires.
        /// </summary>
        protected double mLastDistance = -1;
        protected List<int> mFired = new List<int>();

        public List<double> AlarmDistances { get; set; }

        public event EventHandler<ProximityAlarmEvent> Alarm;

        public ProximityAlarm()
        {
            AlarmDistances = new List<double>();
        }

        public PointD TargetPosition
        {
            get { return mTargetPosition; }
            set
            {
                if (mTargetPosition == null || !mTargetPosition.Equals(value))
                {
                    mLastDistance = -1;
                    mFired.Clear();
                }
                mTargetPosition = new PointD(value);
            }
        }

        public PointD CurrentPosition
        {
            get { return mCurrentPosition; }
            set
            {
                mCurrentPosition = value;
                double distance = value.DistanceMeters(mTargetPosition);
                for (int i = 0; i < AlarmDistances.Count; i++)
                {
                    // Fires only when moving from above a distance to at or below it. With
                    // distances [100, 50], going from 120 m to 40 m fires both 0 and 1 in one
                    // update.
                    if (mLastDistance > AlarmDistances[i] && distance <= AlarmDistances[i] && !mFired.Contains(i))
                    {
                        mFired.Add(i);
                        if (Alarm != null)
                            Alarm(this, new ProximityAlarmEvent(i));
                    }
                }
                mLastDistance = distance;
            }
        }
    }
}
