/*
 * Wraps a high-accuracy GeoCoordinateWatcher and republishes its readings as the bindable Position
 * and Status properties. Start creates the watcher, hooks its position and status events and
 * starts it; each handler then writes through the matching property setter, which raises
 * PropertyChanged only when the value changes.
 */
namespace MyTrax.Model
{
    using System;

    using System.ComponentModel;

    using System.Device.Location;


    public class GeoLocationService : INotifyPropertyChanged
    {
        protected GeoCoordinateWatcher mWatcher;

        protected GeoCoordinate mPosition;
        protected GeoPositionStatus mStatus;



        public event PropertyChangedEventHandler PropertyChanged;



        public GeoLocationService()
        {
        }



        public bool Start()
        {
            try
            {
                mWatcher = new GeoCoordinateWatcher(GeoPositionAccuracy.High);
                // The watcher raises PositionChanged only after the device has moved at least 2
                // meters, which limits update traffic.
                mWatcher.MovementThreshold = 2;
                mWatcher.PositionChanged +=
                    new EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>(
                        mWatcher_PositionChanged);
                mWatcher.StatusChanged +=
                    new EventHandler<GeoPositionStatusChangedEventArgs>(mWatcher_StatusChanged);
                mWatcher.Start();

                // Any exception while creating or starting the watcher is swallowed and reported
                // as false, so callers must check the result.
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public GeoCoordinate Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                // Repeated identical readings leave listeners unnotified.
                if (mPosition != value)
                {
                    mPosition = value;
                    NotifyPropertyChanged("Position");
                }
            }
        }


        public GeoPositionStatus Status
        {
            get
            {
                return mStatus;
            }
            set
            {
                if (mStatus != value)
                {
                    mStatus = value;
                    NotifyPropertyChanged("Status");
                }
            }
        }



        void mWatcher_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            Status = e.Status;
        }

        void mWatcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // Only the coordinate is kept; the reading's timestamp is dropped.
            Position = e.Position.Location;
        }



        private void NotifyPropertyChanged(string property)
        {
            // The event is null when nobody has subscribed, so invoking it unchecked would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
