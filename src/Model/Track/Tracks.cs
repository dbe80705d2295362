/*
 * Holds the loaded tracks as an observable collection. A track can be looked up by file name or by
 * case-insensitive name, and one track is kept as current with its IsSelected flag set.
 */
using System;
using System.Collections.ObjectModel;

namespace MyTrax.Model.Track
{
    public class Tracks : ObservableCollection<Track>
    {
	    protected Track mCurrent;
        public Tracks()
        {
            Current = null;
        }

        /// <summary>
        /// Exact, case-sensitive match on FileName; returns the first match or null.
        /// </summary>
        public Track this[string filename]
        {
            get
            {
                foreach (Track t in this)
                    if (t.FileName.Equals(filename))
                        return t;
                return null;
            }
        }

        // Get by name
        public Track GetByName(string name)
        {
            // Compares upper-cased names, so the match ignores case.
            string uname = name.ToUpper();
            foreach (Track t in this)
                if (t.Name.ToUpper().Equals(uname))
                    return t;
            return null;
        }
        
        public Track Current 
	    { 
		    get
            {
                // Each read sets IsSelected on the current track again.
                if (mCurrent != null)
                    mCurrent.IsSelected = true;
                return mCurrent;
	        }
            set
            {
                // Moves the IsSelected flag by clearing it on the old track and setting it on the
                // new one; assigning the same track does nothing.
                if (mCurrent != value)
                {
                    if (mCurrent != null)
                        mCurrent.IsSelected = false;
                    mCurrent = value;
                    if (mCurrent != null)
                        mCurrent.IsSelected = true;
                }
            }
        }
    }
}
