/*
 * Keeps the app's list of known map files as an observable collection, one entry per file name,
 * with a single current file marked as selected. Load and Save move the list to and from
 * vectorfiles.bin in isolated storage via SharpSerializer, without the parsed header data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MyTrax.Model.MapVector.Types;
using System.Threading;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows;
using Polenter.Serialization;

namespace MyTrax.Model.MapVector
{
    public class MapVectorFiles : ObservableCollection<MapVectorFile>
    {
        protected MapVectorFile mCurrentFile;

        /// <summary>
        /// Linear search by exact file name; returns null when no entry matches.
        /// </summary>
        public MapVectorFile this[string filename]
        {
            get
            {
                foreach (MapVectorFile mvf in this) 
                {
                    if (mvf.FileName.Equals(filename))
                    {
                        return mvf;// File already in local collection
                    }
                }
                return null;
            }
        }

        public MapVectorFile Current
        {
            get
            {
                return mCurrentFile;
            }
            set
            {
                // Only the current file keeps IsSelected set; the previous one is cleared first.
                if (mCurrentFile != null) mCurrentFile.IsSelected = false;
                mCurrentFile = value;
                if (mCurrentFile != null) mCurrentFile.IsSelected = true;
            }
        }

        public void Add(MapVectorFile mvf)
        {
            if (mvf == null) return;
            // An entry with the same file name is removed first, so the new object replaces it at
            // the end of the list.
            if (this[mvf.FileName] != null)
            {
                base.Remove(this[mvf.FileName]);
            }
            base.Add(mvf);
        }       

        /// <summary>
        /// Any failure, including a missing file, waits 100 ms and retries; the default of 3 makes
        /// three attempts with a wait after each before falling back to an empty list.
        /// </summary>
        public static MapVectorFiles Load(int retry_counter = 3)
        {
            MapVectorFiles mvfs = null;
            try
            {
                SharpSerializer ss = new SharpSerializer(true);
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (isoFile.FileExists("vectorfiles.bin"))
                    {
                        using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("vectorfiles.bin", System.IO.FileMode.Open, isoFile))
                        {
                            mvfs = (MapVectorFiles)ss.Deserialize(stream);

                            // After loading, the first file becomes current.
                            if (mvfs.Count > 0) mvfs.Current = mvfs[0];
                        }
                    }
                }
            }
            catch (Exception) { }
            //Read the vectorfiles list from file or init new one:            
            if (mvfs == null)
            {
                Thread.Sleep(100);
                if (retry_counter > 1)
                {
                    return Load(retry_counter - 1);
                }
                else
                {
                    mvfs = new MapVectorFiles();
                }
            }
            return mvfs;
        }

        public bool Save()
        {
            try
            {
                SharpSerializer ss = new SharpSerializer(true);
                using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream("vectorfiles.bin", System.IO.FileMode.Create, isoFile))
                    {

                        // MetaData is detached before serializing and put back afterwards in the
                        // same enumeration order, so the saved list holds no header data.
                        List<MetaData> OrigMetaData = new List<MetaData>();
                        //Because of "File type not mathing with imported root level object"                        
                        foreach (MapVectorFile mvf in this) 
                        {
                            OrigMetaData.Add(mvf.MetaData);
                            mvf.MetaData = null;
                        }
                        ss.Serialize(this, stream);
                        stream.Close();
                        foreach (MapVectorFile mvf in this)
                        {                            
                            mvf.MetaData = OrigMetaData[0];
                            OrigMetaData.RemoveAt(0);
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Failures are shown to the user and reported as false.
                MessageBox.Show("Error while writing vectorfiles-index to local storage." + e.Message);
            }
            return false;
        }       
    }
}
