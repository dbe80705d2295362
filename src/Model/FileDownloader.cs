/*
 * Brings local files up to date with remote copies listed in an XML index. Start fetches the index
 * through one FileLoader; on arrival, entries with relative local paths are queued, and
 * ProcessFileList hands each stale or missing file to a second FileLoader, resuming from its
 * completion callback. Each finished entry raises FileDone on the UI dispatcher. In StepMode the
 * walk stops after one entry and the caller drives it with Step.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Threading;
using System.IO.IsolatedStorage;


namespace MyTrax.Model
{
    public class FileDownloaderEventArgs : EventArgs
    {
        public FileDownloaderEventArgs(int done_index, int number_of_files)
        {
	  DoneIndex = done_index;
	  NumberOfFiles = number_of_files;
        }

        public int DoneIndex { get; protected set; }
        public int NumberOfFiles { get; protected set; }
    }

    public class FileDownloader
    {
        public bool StepMode{get;set;}
        private XDocument IndexDoc;
        private int NumberOfFiles;

        public event EventHandler<FileDownloaderEventArgs> FileDone;

        private FileLoader IndexLoader = new FileLoader();
        private FileLoader ContentLoader = new FileLoader();
        private FileOrder IndexOrder = new FileOrder();
	private List<XElement> file_elements = new List<XElement>();
      
        public FileDownloader()
        {
	  IndexLoader.LoadDone += new EventHandler<FileLoadDoneEventArgs>(IndexLoader_LoadDone);
	  ContentLoader.LoadDone += new EventHandler<FileLoadDoneEventArgs>(ContentLoader_LoadDone);
	  StepMode = false;
	}

        /// <summary>
        /// Does nothing when no network is available, so no events follow.
        /// </summary>
        public void Start(string url, string filename, string folder, string main_folder)
        {
	  if (NetworkInterface.GetIsNetworkAvailable())
	    {
		IndexOrder.Url = url;
		IndexOrder.FileName = filename;
		IndexOrder.Folder = folder;
		IndexLoader.MainFolder = main_folder;
		IndexLoader.Start(IndexOrder);		
	    }
	}

        /// <summary>
        /// Returns true while entries remain, including one whose download has just started and
        /// still sits at the head of the queue.
        /// </summary>
        public bool Step()
        {
	  ProcessFileList();
	  return file_elements.Count > 0;
	}

        private void IndexLoader_LoadDone(object sender, FileLoadDoneEventArgs e)
        {

	    try
	      {
		using (IsolatedStorageFile fileStorage = IsolatedStorageFile.GetUserStoreForApplication())
		  {
		    // Rebuilds the path IndexLoader saved to, joining the non-empty main folder, folder
		    // and file name with backslashes.
		    string f=(IndexLoader.MainFolder.Length>0?IndexLoader.MainFolder+"\\":string.Empty)+(IndexOrder.Folder.Length>0?IndexOrder.Folder+"\\":string.Empty)+IndexOrder.FileName;
		    if (fileStorage.FileExists(f))
		      {
			IndexDoc = XDocument.Load(fileStorage.OpenFile(f,System.IO.FileMode.Open));
			
			XElement p=IndexDoc.Element("file_downloader");
			if (p!=null)
			  {
			    // Entries are queued only when the root folder and each entry's folder and name
			    // pass IsStorageRelativePath, so no local path starts at a root, contains a colon
			    // or climbs with '..'.
			    string main_local_folder=p.Attribute("main_local_folder").Value;
			    if (IsStorageRelativePath(main_local_folder))
			      {
				ContentLoader.MainFolder=main_local_folder;
			    
				foreach(XElement c in p.Elements("file"))
				  {
				    if (IsStorageRelativePath((string)c.Attribute("local_folder")) &&
					IsStorageRelativePath((string)c.Attribute("local_name")))
				      {
					file_elements.Add(c);
				      }
				  }
			      }
			    
			  }
			
			NumberOfFiles=file_elements.Count;
			
			ProcessFileList();
		      }
		  }
	      }
	    catch(Exception ex)
	      {
	      }
	}

        private void ProcessFileList()
        {
	  while(file_elements.Count>0)
	    {
	      FileOrder file=new FileOrder();
	      file.FileName = file_elements[0].Attribute("local_name").Value;
	      file.Folder=file_elements[0].Attribute("local_folder").Value;
	      file.Url=file_elements[0].Attribute("remote_file").Value;
	      if(file.Url.EndsWith("/"))
		{
		  file.Url+=file.FileName;
		}

	      // creation_date starts with a four-digit year, two-digit month and two-digit day; a
	      // local copy created before that day, or missing and reported as DateTime.MinValue, is
	      // downloaded and the loop pauses until ContentLoader_LoadDone resumes it.
	      string fecha=file_elements[0].Attribute("creation_date").Value;
	      DateTime d=new DateTime(Convert.ToInt32(fecha.Substring(0,4)),Convert.ToInt32(fecha.Substring(4,2)),Convert.ToInt32(fecha.Substring(6,2)));
			
	      Thread.Sleep(5);

	      if(ContentLoader.GetCreationTimeFile(file)<d)
		{
		  ContentLoader.Start(file);
		  break;
		}

	      // The head is removed only after its event is queued, so DoneIndex counts this entry
	      // among those remaining: with three queued, the first event carries 3 and 3.
	      SendFileDoneEvent(file_elements.Count,NumberOfFiles);
	      file_elements.RemoveAt(0);

	      if(StepMode)
	      {
		  break;
	      }
	  }
    }

        private void ContentLoader_LoadDone(object sender, FileLoadDoneEventArgs e)
        {
	  SendFileDoneEvent(file_elements.Count, NumberOfFiles);
	  file_elements.RemoveAt(0);

	  if(!StepMode)
	  {
	      ProcessFileList();
	  }
	}

        private static bool IsStorageRelativePath(string p)
        {
	  // Null or empty counts as relative, meaning no subfolder.
	  if (p == null || p.Length == 0)
	    return true;
	  if (p.StartsWith("\\") || p.StartsWith("/") || p.IndexOf(':') >= 0 || Path.IsPathRooted(p))
	    return false;
	  foreach (string s in p.Split('\\', '/'))
	    {
	      if (s.Trim() == "..")
		return false;
	    }
	  return true;
	}

        protected void SendFileDoneEvent(int index, int count)
        {
	  Deployment.Current.Dispatcher.BeginInvoke(() =>
						    {
						      if (FileDone != null)
							{
							  FileDone(this, new FileDownloaderEventArgs(index, count));
							}
						    }
	    );
	}
        }
}
