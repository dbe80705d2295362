/*
 * Observable list of GCFriend saved as "gcfriends.bin" in isolated storage through
 * SharpSerializer, with lookup by user name and one selected friend tracked through IsSelected.
 * Load restores the list and selects its first friend, and Save writes the whole list back.
 */
using Microsoft.Phone.Shell;
using Polenter.Serialization;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;

namespace MyTrax.Model.GCLiveAPI
{
    public class GCFriends : ObservableCollection<GCFriend>
    {
        #region public fields

        #endregion

        #region public members

        public GCFriends()
        {
        }

        /// <summary>
        /// Linear search returning the first friend whose Username equals the argument by
        /// case-sensitive comparison, or null when none matches.
        /// </summary>
        public GCFriend this[string username]
        {
            get
            {                
                foreach (var f in this)
                {
                    if (f.Username.Equals(username)) return f;
                }
                return null;
            }
        }

        /// <summary>
        /// The setter clears the old friend's IsSelected flag and sets the new one, so only the
        /// friend assigned here is flagged by this property; the getter sets the flag again on
        /// every read.
        /// </summary>
        public GCFriend Current
        {
            get
            {
                if (mCurrent != null)
                {
                    mCurrent.IsSelected = true;
                }
                return mCurrent;
            }
            set
            {
                if (mCurrent != value)
                {
                    if (mCurrent != null)
                    {
                        mCurrent.IsSelected = false;
                    }

                    mCurrent = value;
                    if (mCurrent != null)
                    {
                        mCurrent.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Never returns null. A missing file returns an empty list at once, without retry. A
        /// failed read sleeps 100 ms and recurses with one retry fewer; with the default 3, three
        /// failures cost three sleeps, 300 ms, before an empty list is returned.
        /// </summary>
        static public GCFriends Load(int retry_counter = 3)
        {
            GCFriends gcs = null;
            try
            {
                // The true argument selects SharpSerializer's binary format, which Save also uses.
                SharpSerializer serializer = new SharpSerializer(true);
                using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    //check if file exists
                    if (isf.FileExists("gcfriends.bin"))
                    {
                        using (var isfs = new IsolatedStorageFileStream("gcfriends.bin", FileMode.Open, isf))
                        {
                            gcs = (GCFriends)serializer.Deserialize(isfs);
                            if (gcs.Count > 0)
                            {
                                gcs.Current = gcs[0];
                            }
                        }            
                    }
                    else
                    {
                        // return not-initialized object
                        return new GCFriends();
                    }            
                }                    
            }
            catch (Exception)
            {
            }
            if (gcs == null)
            {
                System.Threading.Thread.Sleep(100);

                if (retry_counter > 1)
                {
                    return GCFriends.Load(retry_counter - 1);
                }
                else
                {
                  //create empty object
                  gcs = new GCFriends();  
                }
            }
            return gcs;      
                   
        }

        /// <summary>
        /// Overwrites the whole file through FileMode.Create; on failure it shows a message box and
        /// returns false.
        /// </summary>
        public bool Save()
        {
            try
            {
                SharpSerializer serializer = new SharpSerializer(true);
                using(IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (var isfs = new IsolatedStorageFileStream("gcfriends.bin", FileMode.Create, isf))
                    {
                        serializer.Serialize(this, isfs);
                        isfs.Close();
                    }
                }                
                return true;
            }
            catch (Exception)
            {
                //Report error                                
                MessageBox.Show("Error while writing friend-list to local storage.");
            }
            return false;
        }
        #endregion

        #region protected fields
        /// <summary>
        /// Backing field for Current.
        /// </summary>
        protected GCFriend mCurrent;
        #endregion
    }
}
