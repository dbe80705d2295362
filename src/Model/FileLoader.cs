/*
 * Downloads one file at a time into isolated storage on a background thread. Start hands an order
 * to a lazily created polling thread, which builds the local path, starts an asynchronous
 * WebClient read and spins until the read callback has written the file and cleared
 * DownloadInProgress, then raises LoadDone on the UI dispatcher. Idle and mStartLoad keep a second
 * order from being accepted while one is pending.
 */
using System;
using System.Windows;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.IO;
using System.Windows.Threading;

namespace MyTrax.Model
{
    public class FileLoadDoneEventArgs : EventArgs
    {
        public FileLoadDoneEventArgs(FileOrder file, int loader_id)
        {
            File = file;
            LoaderID = loader_id;
        }

        public FileOrder File { get; protected set; }
        public int LoaderID { get; protected set; }
    }

    public class FileLoader
    {
        public bool Idle { get; protected set; }
        public bool Error { get; protected set; }
        public bool DownloadInProgress { get; protected set; }
        /// <summary>
        /// Passed back as LoaderID in LoadDone; -1 by default.
        /// </summary>
        public int ID { get; set; }
        public bool LoadedFromNet { get; set; }
        public string UserAgent { get; set; }
        public string MainFolder { get; set; }

        protected string mLocalFile = string.Empty;

	protected Thread mThread;
        protected WebClient mWC;
        protected IsolatedStorageFile mISF;
        protected bool mStartLoad;

        public FileOrder File { get; set; }

        public event EventHandler<FileLoadDoneEventArgs> LoadDone;

        public FileLoader()
        {
            File = null;
            Idle = true;
            // Error stays true until a download is written successfully, so a skipped or failed
            // load reports Error.
            Error = true;
            mStartLoad = false;
            DownloadInProgress = false;
            UserAgent = string.Empty;
	    MainFolder="local";
            ID = -1;

            mISF = IsolatedStorageFile.GetUserStoreForApplication();
            mWC = new WebClient();
            mWC.OpenReadCompleted += new OpenReadCompletedEventHandler(mWC_OpenReadCompleted);
        }

	public bool Start(FileOrder file)
	{
	  // Rejects the order while busy or when its content is already loaded; the one worker thread
	  // is created on first use and reused afterwards.
	  if (Idle && !mStartLoad && !file.Content.ContentLoaded)
	    {
	      File=file;
	      
	      if (mThread == null)
		{
		  mThread = new Thread(LoaderThread);
		  mThread.IsBackground = true;
		  mThread.Start();
		}
	      
	      mStartLoad = true;
	      return true;
	    }
	  
	  return false;
	}

	public void Release()
	{
	  File=null;
	  mStartLoad = false;
	}

        protected void LoaderThread()
        {
	  while (true)
	    {
	      try
		{
		  if (mStartLoad && File != null)
		    {
		      Idle = false;
		      Error = true;
		      LoadedFromNet = false;

		      mLocalFile = (MainFolder.Length > 0 ? MainFolder + "\\" : string.Empty) + 
			(File.Folder.Length > 0 ? File.Folder + "\\" : string.Empty) + File.FileName;


		      LoadFromNet();

		      // The order is captured before clearing mStartLoad, because once the loader looks
		      // free Start or Release may replace File.
		      FileOrder done = File;
		      Idle = true;
		      mStartLoad = false;

		      Deployment.Current.Dispatcher.BeginInvoke(
		      () => {
			if (LoadDone != null)
			  LoadDone(this, new FileLoadDoneEventArgs(done, ID));
		      }
		      );
		    }
		  else
		    Thread.Sleep(1);

		  Idle = true;
		}
	      catch(Exception ex)
		{
		}
	    }
        }

        /// <summary>
        /// Returns DateTime.MinValue when the file is missing or storage access fails, so a date
        /// comparison treats it as older than any later date.
        /// </summary>
        public System.DateTime GetCreationTimeFile(FileOrder fo)
	{
	  try
	    {
	      using (IsolatedStorageFile fs = IsolatedStorageFile.GetUserStoreForApplication())
		{
		  string f = (MainFolder.Length>0 ? MainFolder + "\\" : string.Empty) + 
		    (fo.Folder.Length > 0 ? fo.Folder + "\\" : string.Empty) + fo.FileName;
			    
		  if (fs.FileExists(f))
		    {
		      return fs.GetCreationTime(f).DateTime;;
		    }
		}
	    }
	  catch
	    {
	    }
	  return DateTime.MinValue;

	}
	protected bool LocalExists(string file)
	{
	  try
	    {
	      using (IsolatedStorageFile fs = IsolatedStorageFile.GetUserStoreForApplication())
		{
		  return fs.FileExists(file);
		}
	    }
	  catch
	    {
	    }
	  return false;
	}

        protected bool LoadFromNet()
        {
	  if (!NetworkInterface.GetIsNetworkAvailable())
	    return false;
	  
	  try
	    {
	      DownloadInProgress = true;
	      
	      // A changing query value makes each request URL distinct, so a cached response is not
	      // reused.
	      string url = File.Url + string.Format("?random={0}", DateTime.Now.ToOADate().ToString());
	      
	      mWC.OpenReadAsync(new Uri(url));
	      
	      // Blocks the worker thread until mWC_OpenReadCompleted clears the flag, on success or
	      // failure.
	      while (DownloadInProgress)
		 Thread.Sleep(1);
	      
	      return true;
	    }
	  catch(Exception ex)
	    {
	      DownloadInProgress = false;
	    }
	  
	  return false;
	}

        void mWC_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
	  try
	    {
	      if (!e.Cancelled && e.Error == null)
		{
		  using (IsolatedStorageFile fs = IsolatedStorageFile.GetUserStoreForApplication())
		    {
		      // Creates each parent folder in turn: for local\maps\a.gpx it ensures local, then
		      // local\maps.
		      string[] names=mLocalFile.Split('\\');
		      if (names.Length>1)
			{
			  string d=string.Empty;
			  for (int i=0;i<names.Length-1;i++)
			    {
			      d+=names[i];
			      if (!fs.DirectoryExists(d))
				fs.CreateDirectory(d);
			      d+='\\';
			    }
			}
		      
		      // FileMode.Create replaces an older copy; the body is copied in 4096-byte chunks
		      // until Read returns 0.
		      using (IsolatedStorageFileStream isf = new IsolatedStorageFileStream(mLocalFile, System.IO.FileMode.Create, fs))
			{
			  int read = 0;
			  byte[] buffer = new byte[4096];
			  
			  do
			    {
			      read = e.Result.Read(buffer, 0, buffer.Length);
			      
			      if (read > 0)
				isf.Write(buffer, 0, read);
			      
			    } while (read > 0);

			  isf.Flush();
			  isf.Close();

			  Error = false;
			  LoadedFromNet = true;

			  isf.Close();
			}
		    }
		}
	      DownloadInProgress = false;	
	    }
	  catch (Exception ex)
	    {
	      // After a failed write the partial file is deleted, so no truncated copy is kept.
	      try
		{
		  using (IsolatedStorageFile fs = IsolatedStorageFile.GetUserStoreForApplication())
		    {
		      if (fs.FileExists(mLocalFile))
			fs.DeleteFile(mLocalFile);
		    }
		}
	      catch
		{
		}

	      DownloadInProgress = false;
	    }	
        }

    }
}
