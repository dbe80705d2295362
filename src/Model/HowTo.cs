/*
 * Describes one how-to entry with text, link, group and two flags, and exposes values for a bound
 * view: a background that depends on selection and a header height that is non-zero only when a
 * group name is set. Changing IsSelected notifies both IsSelected and Background, while the plain
 * auto-properties raise no events.
 */
using System.ComponentModel;

namespace MyTrax.Model
{
    public class HowTo : INotifyPropertyChanged
    {
        /// <summary>
        /// SPEICHERUNG
        /// </summary>

        public string Title { get; set; }
        public string Text { get; set; }
        public string URL { get; set; }
        public string Group { get; set; }
        public bool IsGeocaching { get; set; }
        public bool IsOutdoor { get; set; }
        protected bool mIsSelected { get; set; }

        /// <summary>
        /// EVENT HANDLER
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public string Background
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

        public int GroupHeight
        {
            get
            {
                // Group must be non-null when this is read: for example "Basics" gives 45 and an
                // empty string gives 0.
                if (Group.Length > 0)
                    return 45;
                else
                    return 0;
            }
        }
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                // Assigning the same value again raises no events.
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    NotifyPropertyChanged("Background");
                }
            }
        }

        private void NotifyPropertyChanged(string property)
        {
            // With no subscribers attached the event is skipped, so no event args object is
            // created.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
   }

}
