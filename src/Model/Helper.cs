/*
 * Holds one list entry's text fields and its selection state for data binding. Setting IsSelected
 * raises change events for both IsSelected and Background, so a bound view re-reads the
 * background, which is picked from ColorSettings by selection.
 */
using System.ComponentModel;

namespace MyTrax.Model
{
    public class Helper : INotifyPropertyChanged
    {
        /// <summary>
        /// SPEICHERUNG
        /// </summary>

        public string Title { get; set; }
        public string Text { get; set; }
        public string URL { get; set; }
        public string Tree { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// Backing store for IsSelected; writing it directly skips the change events.
        /// </summary>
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

        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    // Background has no setter of its own, so this second notification is the only
                    // way a bound view learns that its value changed.
                    NotifyPropertyChanged("Background");
                }
            }
        }

        private void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
   }

}
