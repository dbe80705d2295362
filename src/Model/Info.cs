/*
 * Holds a titled, dated text entry with a link and a selection state for data binding. Each setter
 * compares with the stored value and raises PropertyChanged only on a real change. IsSelected also
 * announces Background, which is derived from selection and ColorSettings and is virtual so
 * subclasses can supply other values.
 */
using System;
using System.ComponentModel;

namespace MyTrax.Model
{
    public class Info : INotifyPropertyChanged 
    {
        /// <summary>
        /// SPEICHERUNG
        /// </summary>
        protected string mTitle;
        protected string mText;
        protected DateTime mDate;
        protected string mURL;
        protected bool mIsSelected;

        /// <summary>
        /// EVENT HANDLER
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Title and Text start as empty strings and Date as the current local time, while URL
        /// stays null until it is assigned.
        /// </summary>
        public Info()
        {
            mTitle    = "";
            mText     = "";
            mDate = DateTime.Now;
            mIsSelected = false;
        }

        public string Title
        {
            get { return mTitle; }
            set
            {
                // Strings compare by value here, so setting an equal string raises nothing.
                if (mTitle != value)
                {
                    mTitle = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        public string Text
        {
            get { return mText; }
            set 
            {
                if (mText != value)
                {
                    mText = value;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        public string URL
        {
            get { return mURL; }
            set
            {
                if (mURL != value)
                {
                    mURL = value;
                    NotifyPropertyChanged("URL");
                }
            }

        }

        public DateTime Date
        {
            get { return mDate; }
            set
            {
                if (mDate != value)
                {
                    mDate = value;
                    NotifyPropertyChanged("Date");
                }
            }
        }

        public String LocalDateString
        {
            get
            {
                // Formats only the date part in the current culture's short pattern and drops the
                // time of day; the "{0}" wrapper adds nothing further.
                return String.Format("{0}", mDate.ToShortDateString());
            }
        }

        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// Overrides of this property are still refreshed when selection changes, because the
        /// IsSelected setter announces Background by name.
        /// </summary>
        public virtual string Background
        {
            get
            {
                if (!IsSelected)
                {
                    return ColorSettings.ListItemBackground;
                }
                else
                {
                    return ColorSettings.ListItemBackgroundActive;
                }
            }
        }

        /// <summary>
        /// Public, unlike in the other models, so derived or outside code can raise change
        /// notifications for computed properties.
        /// </summary>
        public void NotifyPropertyChanged(String property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
