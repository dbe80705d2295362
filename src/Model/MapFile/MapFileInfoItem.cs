/*
 * Holds a name and value text pair that both start as empty strings, and raises PropertyChanged
 * with the property's name each time either one is set, so views bound to it can refresh.
 */
using System;
using System.ComponentModel;

namespace MyTrax.Model.MapFile
{
    // Summary:
    //     Represents a map information item

    public class MapFileInfoItem : INotifyPropertyChanged
    {
        protected string mName = String.Empty;
        protected string mValue = String.Empty;
        public event PropertyChangedEventHandler PropertyChanged;
        public string Name
        {
            get { return mName; }

            set { mName = value;
            NotifyPropertyChanged("Name");
            }
        }


        public string Value
        {
            get { return mValue; }

            set { mValue = value;
            NotifyPropertyChanged("Value");
            }
        }

        /// <summary>
        /// The event fires only when a handler is attached. Setters do not compare old and new
        /// values, so assigning the same value again still raises it.
        /// </summary>
        private void NotifyPropertyChanged(String property)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

}
