/*
 * Holds one note's key, text, creation timestamp and selection flag for data binding. Each setter
 * writes its field only when the value differs and then raises PropertyChanged through
 * NotifyPropertyChanged. Assigning new text also stamps CreationDate with the current time.
 * Toggling selection also notifies Background, which picks between two ColorSettings strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace MyTrax.Model
{
    public class Note: INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected string mKey;
        protected string mNote;
        protected DateTime mCreationDate;
        protected bool mIsSelected;
        #endregion

        public Note()
        {
            mKey = "";
            mNote = "";
            mCreationDate = DateTime.Now;
            mIsSelected = false;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves mNote null, so Text returns null
        /// until it is assigned. mIsSelected keeps its default of false.
        /// </summary>
        public Note(string key)
        {
            mKey = key;
            mCreationDate = DateTime.Now;
        }

        /// <summary>
        /// Primary Key value for Note
        /// </summary>
        public string Key
        {
            get { return mKey; }
            set
            {
                if (mKey != value)
                {
                    mKey = value;
                    NotifyPropertyChanged("Key");
                }
            }
        }
         
        public  string Text
        {
            get { return mNote; }
            set
            {
                if (mNote != value)
                {
                    mNote = value;
                    // This goes through the CreationDate setter, so a text edit raises
                    // CreationDate and then Text.
                    CreationDate = DateTime.Now;
                    NotifyPropertyChanged("Text");
                }
            }
        }

        public  DateTime CreationDate
        {
            get { return mCreationDate; }
            set
            {
                if (mCreationDate != value)
                {
                    mCreationDate = value;
                    NotifyPropertyChanged("CreationDate");
                }
            }
        }

        public string LocalDateString {
            get {
                // Formats the date with the current culture's short date pattern.
                return string.Format("{0}", mCreationDate.ToShortDateString());
            }
        }

        public  bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                    // Background has no setter and is computed only from IsSelected, so this extra
                    // notification is what makes bindings read it again.
                    NotifyPropertyChanged("Background");
                }
            }
        }

        public virtual string Background
        {
            get {
                if (!IsSelected)
                {
                    return ColorSettings.ListItemBackground;
                }
                return ColorSettings.ListItemBackgroundActive;
            }
        }


        public void NotifyPropertyChanged(string property)
        {
            // The event is null when no handler is attached, so raising it without this check
            // would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
