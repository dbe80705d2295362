using System;
using System.Windows;
using System.Net;
using System.IO.IsolatedStorage;
using System.IO;


namespace MyTrax.Model.MapVector
{
    /// <summary>
    /// Downloads one vector map file at a time into isolated storage; a single WebClient serves all
    /// requests.
    /// </summary>
    public class MapVectorFileDownloader
    {
        // Local members
        protected MapVectorFile mCurrentFile;
        /// <summary>
        /// Event to signal file has been downloaded
        /// </summary>
        public event EventHandler<EventArgs> DownloadDone;
        /// <summary>
        /// True when the last download failed or was cancelled; DownloadDone handlers must check it.
        /// </summary>
        public bool Error { get; protected set; }

        protected WebClient mWC = new WebClient();


        // Local implementation

        /// <summary>
        /// constructor
        /// </summary>
        public MapVectorFileDownloader()
        {
            mWC.OpenReadCompleted +=new OpenReadCompletedEventHandler(mWC_OpenReadCompleted);
            mWC.DownloadProgressChanged += new DownloadProgressChangedEventHandler(mWC_DownloadProgressChanged);
        }

        /// <summary>
        /// method to download entry
        /// </summary>
        /// <param name="mvf">MapVectorFile-Instance</param>
        /// <returns>true if operation could be started</returns>
        public bool Download(MapVectorFile mvf)
        {
            if (mvf == null)
                return false;

            // Only one current file is tracked, so a second download is refused until the first
            // completes.
            if (mWC.IsBusy)
                return false;

            mCurrentFile = mvf;
            

            mWC.OpenReadAsync(new Uri(mvf.FileURL));

            return true;
        }

        /// <summary>
        /// Eventhandler to read package size of file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mWC_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Size comes from the server; it can be -1 when the length is unknown.
            mCurrentFile.FileSizeBytes = e.TotalBytesToReceive;
        }

        /// <summary>
        /// eventhandler for storing downloaded file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mWC_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // Error stays true until the file has been fully written.
            Error = true;
            try
            {
                // On an error nothing is written, so an existing file stays.
                if (!e.Cancelled && e.Error == null)
                {
                    using (IsolatedStorageFile isoFile = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        string currZipFolder = "vmaps";

                        if (!isoFile.DirectoryExists(currZipFolder))
                        {
                            isoFile.CreateDirectory(currZipFolder);
                        }

                        // Saved as vmaps\FileName; an existing file of that name is overwritten by
                        // FileMode.Create.
                        string filename = currZipFolder + "\\" + mCurrentFile.FileName;
                        using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream(filename, FileMode.Create, isoFile))
                        {
                            int length = 0;
                            byte[] databuffer = new byte[4096];

                            do
                            {
                                // Copy in 4 KB chunks until Read returns 0 at end of stream.
                                length = e.Result.Read(databuffer, 0, databuffer.Length);
                                if (length > 0)
                                {
                                    fs.Write(databuffer, 0, length);
                                }
                            }
                            while (length > 0);

                            fs.Flush();
                            fs.Close();
                        }
                    }
                    e.Result.Close();
                    Error = false;
                }
            }
            catch
            {
            }

            // Raised after every download, a failed one too, once the file has been written and
            // the response stream closed.
            if (DownloadDone != null)
                DownloadDone(this, new EventArgs());
        }
    }
}
