/*
 * Holds one debug text string and raises PropertyChanged for "DebugString" each time it is
 * assigned, so a bound display can update.
 */
using System;
using System.ComponentModel;

namespace MyTrax.Model.MapPresentation
{
    public class MapDebug : INotifyPropertyChanged
    {
        protected String mDebugString;

        public event PropertyChangedEventHandler PropertyChanged;

        public MapDebug()
        {
            // Assigning through the property starts the text empty rather than null; no handler
            // can be attached yet, so nothing is raised here.
            DebugString = string.Empty;
        }



        public String DebugString
        {
            get { return mDebugString; }

            set
            {
                mDebugString = value;
                NotifyPropertyChanged("DebugString");
            }
        }


        private void NotifyPropertyChanged(String property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
