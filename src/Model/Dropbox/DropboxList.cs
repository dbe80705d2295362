/*
 * Turns a Dropbox folder listing into an observable list of display entries, keeps one entry
 * marked as selected, and saves or restores the whole list as XML in the application's isolated
 * storage. The instance Load rebuilds the list from folder metadata, while the static Load and
 * Save round-trip it through SharpSerializer under the same default file name.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using Polenter.Serialization;

using DropNet.Models;

namespace MyTrax.Model.Dropbox
{
    public class DropboxList : ObservableCollection<DropboxItem>
    {
        protected DropboxItem mCurrent;

        /// <summary>
        /// Linear search by exact, case-sensitive file name; returns the first match, or null when
        /// nothing matches or the list is empty.
        /// </summary>
        public DropboxItem this[string filename]
        {
            get
            {
                foreach (DropboxItem fi in this)
                {
                    if (fi.FileName.Equals(filename))
                    {
                        return fi;
                    }
                }

                return null;
            }
        }

        public DropboxItem Current
        {
            // Clears the flag on the previous entry before flagging the new one, so switching
            // selection leaves only the new entry flagged; assigning null just deselects the old
            // one.
            set
            {
                if (mCurrent != null) mCurrent.IsSelected = false;
                mCurrent = value;
                if (mCurrent != null) mCurrent.IsSelected = true;
            }

            get
            {
                return mCurrent;
            }
        }

        public void Load(MetaData meta)
        {
            //  Remove all elements of the list
	    this.Clear();

            DropboxItem fi;

            //  Run all the file contained in the directory.
            foreach (MetaData e in meta.Contents)
            {
	      // Folders are always listed, with a fixed size label, no date and a folder icon; other
	      // entries are kept only when their lower-cased extension is one of the five listed, so
	      // '.GPX' is accepted and '.txt' is dropped.
	      if(e.Is_Dir)
		{
		  fi = new DropboxItem();
		  fi.FileName = e.Name;
                   fi.FileSize = "[Directory]";
                   fi.DateTimeText = string.Empty;
                   fi.IconFile = "/MyTrax;component/Images/appbar.folder.gray.png";
                   fi.IsDir = true;
                   
                   Add(fi);
		}
	      else
		if (e.Extension.ToLower().Equals(".gpx")    ||
		    e.Extension.ToLower().Equals(".zip")    ||
		    e.Extension.ToLower().Equals(".gemf")   || 
		    e.Extension.ToLower().Equals(".vmap")   || 
		    e.Extension.ToLower().Equals(".map"))
		  {		  
		    fi = new DropboxItem();
		    fi.FileName = e.Name;
		    fi.FileSize = e.Size;
		    fi.DateTimeText = e.ModifiedDate.ToShortDateString() + " " + e.ModifiedDate.ToShortTimeString();
		    fi.IconFile = "/MyTrax;component/Images/appbar.file.gray.png";
		    fi.IsDir = false;
		    Add(fi);
		  }
	    }
	}

        public static DropboxList Load(string file = "gpx_local_files.xml")
        {
	    try
	      {
		// The false argument selects XML rather than binary format; a missing file or any failure
		// while reading yields null instead of an exception.
		SharpSerializer serializer = new SharpSerializer(false);
                    
		using (IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
		  {
		    if (fileStorage.FileExists(file))
		      {
			using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(file, System.IO.FileMode.Open, fileStorage))
			  {
			    return (DropboxList)serializer.Deserialize(fileStream);
			  }
		      }
		  }
	      }
	    catch (Exception)
	      {
	      }
            
	    return null;
	}

        public void Save(string file = "gpx_local_files.xml")
        {
            try
            {
                SharpSerializer serializer = new SharpSerializer(false);

                using (IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create overwrites an earlier save, and errors are swallowed, so
                    // Save never throws.
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(file, System.IO.FileMode.Create, fileStorage))
                    {
                        serializer.Serialize(this, fileStream);
                        fileStream.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
