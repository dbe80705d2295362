/*
 * Lets the user browse a SkyDrive folder tree, download a selected file into isolated storage, or
 * upload the app's pending export into the current folder. Loading reads the mode flags from the
 * query string, signs in through Live Connect (reusing App.SkydriveSession when one exists) and
 * lists the folder at mPath. Folder navigation keeps a stack of earlier paths in mPathes, which
 * the back handler pops. A download is routed to one of three paths by the track and map flags,
 * and each path stores its target name in local_file for the result handler that writes the
 * stream. Uploads take their content from App.ExportGPXString or App.ExportByteArray and clear
 * both once the upload call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Threading.Tasks;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using MyTrax.Model;
using MyTrax.Model.Skydrive;
using MyTrax.Model.Dropbox;
using Microsoft.Live;
using Coding4Fun.Phone.Controls;

namespace MyTrax.Pages
{
    public partial class PageSkyDrive : PhoneApplicationPage
    {
		private LiveConnectClient liveClient;
		private LiveAuthClient authClient;
		/// <summary>
		/// Live Connect scopes for sign-in, offline access and writing to SkyDrive, passed to both
		/// the silent InitializeAsync attempt and the interactive LoginAsync.
		/// </summary>
		private static readonly string[] _scopes = new string[] { "wl.signin", "wl.offline_access", "wl.skydrive_update" };
		private SkydriveList SkydriveList = new SkydriveList();

		protected bool mIsUploadMode = false;
		protected bool mIsTrackMode = false;
		/// <summary>
		/// Live Connect path of the listed folder; it always ends in "/files", which UploadFile
		/// relies on when it strips the last six characters.
		/// </summary>
		protected string mPath = "/me/skydrive/files";
		/// <summary>
		/// Stack of earlier folder paths, pushed when a folder is opened and popped by AppBar_Back.
		/// </summary>
		protected List<string> mPathes = new List<string>();
		/// <summary>
		/// Isolated storage path of the current download, set before the download and read
		/// afterwards by DownloadResult, DownloadResultMap and AddMapFile.
		/// </summary>
		protected string local_file = string.Empty;
		/// <summary>
		/// Item being downloaded; DownloadResult copies its details into the local file list.
		/// </summary>
		protected SkydriveItem DownloadItem;
		protected bool mIsMapMode = false;

        // Konstruktor
        public PageSkyDrive()
        {
            InitializeComponent();
            App.AppBarRenameLabels(this.ApplicationBar);
        }

		private async void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
		{
			// Each flag stays false unless its query key is present; Convert.ToBoolean accepts
			// "True" or "False" in any case and throws on other text.
			if (NavigationContext.QueryString.ContainsKey("UploadMode"))
			{
				mIsUploadMode = Convert.ToBoolean(NavigationContext.QueryString["UploadMode"]);
			}
			if (NavigationContext.QueryString.ContainsKey("TrackMode"))
			{
				mIsTrackMode = Convert.ToBoolean(NavigationContext.QueryString["TrackMode"]);
			}
			if (NavigationContext.QueryString.ContainsKey("MapMode"))
			{
				mIsMapMode = Convert.ToBoolean(NavigationContext.QueryString["MapMode"]);
			}
			((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
			((ApplicationBarIconButton)ApplicationBar.Buttons[1]).IsEnabled = mIsUploadMode;
			((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (mPathes.Count > 0);

			PageTitle.Text = mIsUploadMode ? "Export" : "Import";

			// Without a network the page shows a hint and goes back instead of trying to sign in.
			if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
			{
				await Login();
				await ShowFiles();
			}
			else
			{
				MessageBox.Show(AppResources.String_No_Internet, AppResources.String_Hint, MessageBoxButton.OK);
				this.NavigationService.GoBack();
			}

			// The list binding is set only after sign-in and the first listing have been awaited.
			SkydriveListBox.DataContext = SkydriveList;
		}

		private void PhoneApplicationPage_Unloaded(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Does nothing until a session exists. The "data" entry of the GET result is cast to a
		/// list of objects and handed to SkydriveList.Load, so the list shows the children of
		/// mPath.
		/// </summary>
		private async Task ShowFiles()
		{
			if (App.SkydriveSession != null)
			{
				PerformanceProgressBar.IsIndeterminate = true;
				try
				{
					LiveOperationResult lr = await liveClient.GetAsync(mPath);
					PerformanceProgressBar.IsIndeterminate = false;
					// A result without a "data" list throws here, and the catch reports the error
					// message.
					List<object> data = (List<object>)lr.Result["data"];
					SkydriveList.Load(data);
				}
				catch (Exception e)
				{
					PerformanceProgressBar.IsIndeterminate = false;
					MessageBox.Show(e.Message);
				}
			}
		}

		/// <summary>
		/// Reuses the app-wide session when one exists. Otherwise it first tries InitializeAsync,
		/// which can connect without asking the user, and falls back to the interactive LoginAsync.
		/// A session that connects is stored in App.SkydriveSession for later pages. If neither
		/// call connects, liveClient stays null and ShowFiles lists nothing. Errors after
		/// initialization are shown to the user, while errors from the outer block are swallowed.
		/// </summary>
		protected async Task Login()
		{
			try
			{
				if (App.SkydriveSession != null)
				{
					liveClient = new LiveConnectClient(App.SkydriveSession);
				}
				else
				{
					authClient = new LiveAuthClient("YOUR_LIVE_CLIENT_ID");
					LiveLoginResult loginResult = await authClient.InitializeAsync(_scopes);
					try
					{
						if (loginResult.Status == LiveConnectSessionStatus.Connected)
						{
							App.SkydriveSession = loginResult.Session;
							liveClient = new LiveConnectClient(App.SkydriveSession);
							await ShowFiles();
						}
						else
						{
							loginResult = await authClient.LoginAsync(_scopes);
							if (loginResult.Status == LiveConnectSessionStatus.Connected)
							{
								App.SkydriveSession = loginResult.Session;
								liveClient = new LiveConnectClient(App.SkydriveSession);
								await ShowFiles();
							}
						}
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Selecting a folder opens it. For example, an item with Id "folder.abc" pushes the
		/// current path and sets mPath to "folder.abc/files". Selecting a file, or clearing the
		/// selection, enables the first button only when the page is not in upload mode.
		/// </summary>
		private void SykdriveListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (SkydriveListBox.SelectedIndex != -1)
			{
				SkydriveItem item = (SkydriveItem)SkydriveListBox.SelectedItem;
				SkydriveList.Current = item;
				if (item.IsDir)
				{
					((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = false;
					mPathes.Add(mPath);
					mPath = item.Id + "/files";
					// The listing is started without being awaited, so the handler returns before
					// the list reloads.
					var waiter1 = ShowFiles();
					((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (mPathes.Count > 0);
					return;
				}
				else
				{
					((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = !mIsUploadMode;
				}
			}
			else
			{
				((ApplicationBarIconButton)ApplicationBar.Buttons[0]).IsEnabled = !mIsUploadMode;
			}
		}

		/// <summary>
		/// Plain download into the "gpx" folder under the item's own name. The user is asked before
		/// overwriting a name already in App.DropboxLocalFiles, and the result goes through
		/// DownloadResult.
		/// </summary>
		protected async void DownloadFile(SkydriveItem item)
		{
			local_file = "gpx\\" + item.FileName;
			if ((App.DropboxLocalFiles[item.FileName] != null) &&
				(MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel))
			{
				return;
			}
			PerformanceProgressBar.IsIndeterminate = true;
			try
			{
				LiveDownloadOperationResult lr = await liveClient.DownloadAsync(item.Id + "/content");
				DownloadResult(lr);
			}
			catch (Exception e)
			{
				PerformanceProgressBar.IsIndeterminate = false;
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Track import keeps only the extension: a ".gpx" file is saved as "import_tracks.gpx" and
		/// a ".zip" file as "import_tracks.zip", matched without regard to case. Any other
		/// extension is refused before anything is downloaded.
		/// </summary>
		protected async void DownloadTrackFile(SkydriveItem item)
		{
			local_file = string.Empty;
			if (item.FileName.ToLower().EndsWith(".gpx"))
			{
				local_file = "import_tracks.gpx";
			}
			else if (item.FileName.ToLower().EndsWith(".zip"))
			{
				local_file = "import_tracks.zip";
			}
			else
			{
				MessageBox.Show(AppResources.String_Not_supported_format, AppResources.String_Hint, MessageBoxButton.OK);
				return;
			}
			PerformanceProgressBar.IsIndeterminate = true;
			try
			{
				LiveDownloadOperationResult lr = await liveClient.DownloadAsync(item.Id + "/content");
				DownloadResult(lr);
			}
			catch (Exception e)
			{
				PerformanceProgressBar.IsIndeterminate = false;
				MessageBox.Show(e.Message);
			}
		}

		protected async void DownloadMapFile(SkydriveItem item)
		{
			// Only names ending in ".GEMF", ".VMAP" or ".MAP", in any case, are accepted as maps.
			if (!item.FileName.ToUpper().EndsWith(".GEMF") && !item.FileName.ToUpper().EndsWith(".VMAP") && !item.FileName.ToUpper().EndsWith(".MAP"))
			{
				MessageBox.Show(AppResources.String_Unknwon_map_format, AppResources.String_Unknown, MessageBoxButton.OK);
				return;
			}
			if ((App.ImportedMaps.GetByName(item.FileName) != null) &&
				(MessageBox.Show(AppResources.String_File_already_exist_Overwrite, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel))
			{
				return;
			}
			// The user must confirm a long operation before the map download starts.
			if (MessageBox.Show(AppResources.String_It_will_take_a_while, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
			{
				return; 
			}
			PerformanceProgressBar.IsIndeterminate = true;
			local_file = "map\\" + item.FileName;
			try
			{
				Microsoft.Live.LiveDownloadOperationResult lr = await liveClient.DownloadAsync(item.Id + "/content");
				DownloadResultMap(lr);
			}
			catch (Exception e)
			{
				PerformanceProgressBar.IsIndeterminate = false;
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Copies the downloaded stream into local_file in 1 KB chunks, replacing any existing
		/// file. In track mode the file is then imported as a track. Otherwise an entry built from
		/// DownloadItem replaces any entry of the same name in App.DropboxLocalFiles, and the list
		/// is saved. Both branches count the download towards the trial limit.
		/// </summary>
		protected void DownloadResult(LiveDownloadOperationResult lr)
		{
			try
			{
				// File speichern 
				using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
				{
					// The "gpx" folder is created even in track mode, where local_file lies at the
					// storage root.
					if (!isf.DirectoryExists("gpx"))
					{
						isf.CreateDirectory("gpx");
					}
					using (IsolatedStorageFileStream sourceStream = new IsolatedStorageFileStream(local_file, FileMode.Create, isf))
					{
						byte[] buffer = new byte[1024];
						int bytesRead = 0;
						while ((bytesRead = lr.Stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							sourceStream.Write(buffer, 0, bytesRead);
						}
					}
				}
				PerformanceProgressBar.IsIndeterminate = false;
				if (mIsTrackMode)
				{
					App.TrackingManager.ImportTrack(local_file, true);
					App.DownloadCounter++;
				}
				else
				{
					MessageBox.Show(AppResources.String_File_successfully, AppResources.String_Success, MessageBoxButton.OK);
					DropboxItem di = new DropboxItem();
					di.FileName = DownloadItem.FileName;
					di.FileSize = DownloadItem.FileSize;
					di.IconFile = DownloadItem.IconFile;
					di.IsDir = DownloadItem.IsDir;
					di.DateTimeText = DownloadItem.DateTimeText;
					if (App.DropboxLocalFiles[di.FileName] != null)
					{
						App.DropboxLocalFiles.Remove(App.DropboxLocalFiles[di.FileName]);
					}
					App.DropboxLocalFiles.Add(di);
					App.DropboxLocalFiles.Save("gpx_local_files.xml");
					App.DownloadCounter++;
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		protected void DownloadResultMap(LiveDownloadOperationResult lr)
		{
			try
			{
				// The length is read before the copy moves the stream position.
				long filesize = lr.Stream.Length;
				// File speichern 
				using (IsolatedStorageFile isf = IsolatedStorageFile.GetUserStoreForApplication())
				{
					if (!isf.DirectoryExists("map"))
					{
						isf.CreateDirectory("map");
					}
					using (IsolatedStorageFileStream sourceStream = new IsolatedStorageFileStream(local_file, FileMode.Create, isf))
					{
						byte[] buffer = new byte[1024];
						int bytesRead = 0;
						while ((bytesRead = lr.Stream.Read(buffer, 0, buffer.Length)) > 0)
						{
							sourceStream.Write(buffer, 0, bytesRead);
						}
					}
				}
				PerformanceProgressBar.IsIndeterminate = false;
				AddMapFile(filesize);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		protected void AddMapFile(long filesize)
		{
			MapFileImporter importer = new MapFileImporter();
			// local_file has the form "map\\name", so parts[0] is the folder and parts[1] the file
			// name passed to the importer.
			string[] parts = local_file.Split('\\');
			if (importer.ImportFile(parts[0], parts[1]))
			{
				MessageBox.Show(AppResources.String_File_successfully, AppResources.String_Download, MessageBoxButton.OK);
			}
		}

		/// <summary>
		/// Runs only for a selected file, not a folder. Trial users are blocked once the counter
		/// exceeds the maximum: with a maximum of 3, counts 0 to 3 pass and a count of 4 is
		/// refused. Track mode takes precedence over map mode, and plain download is the fallback.
		/// </summary>
		private void AppBar_Download(object sender, EventArgs e)
		{
			if (SkydriveList.Current == null)
			{
				return;
			}

			if (App.IsTrialMode && (App.DownloadCounter > App.MaxTrialDownloads))
			{
				MessageBox.Show(AppResources.String_Trial_downloads, AppResources.String_Hint, MessageBoxButton.OK);
				return;
			}

			SkydriveItem item = SkydriveList.Current;
			if (!item.IsDir && item.IsSelected)
			{
				DownloadItem = item;
				if (mIsTrackMode)
				{
					DownloadTrackFile(item);
					return;
				}
				if (mIsMapMode)
				{
					DownloadMapFile(item);
					return;
				}
				DownloadFile(item);
			}
		}

		private void AppBar_Upload(object sender, EventArgs e)
		{
			string old_filename = string.Empty;
			// Nothing is uploaded when both export buffers are empty.
			if ((App.ExportGPXString.Length == 0) && (App.ExportByteArray == null))
			{
				return;
			}
			// Check overwrite
			if ((SkydriveList.Current != null) && SkydriveList.Current.IsSelected && !SkydriveList.Current.IsDir)
			{
				if (MessageBox.Show(AppResources.String_Want_Overwrite, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
				{
					old_filename = SkydriveList.Current.FileName;
				}
			}
			if (old_filename.Length > 0)
			{
				UploadFile(old_filename);
			}
			else
			{
				InputPrompt input = new InputPrompt();
				input.Completed += new EventHandler<Coding4Fun.Phone.Controls.PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult>>(input_Completed);
				input.Title = AppResources.String_Filename_for_export;
				input.Message = AppResources.String_Unique_name;
				input.Value = App.GPXFilenameForDownload;
				input.InputScope = new InputScope() { Names = { new InputScopeName() { NameValue = InputScopeNameValue.FileName } } };
				input.Show();
			}
		}

		/// <summary>
		/// A name without a dot gets ".gpx" appended, so "track" becomes "track.gpx". The name is
		/// compared, ignoring case, with the listed files. A match asks for confirmation, and
		/// cancelling stops the upload.
		/// </summary>
		void input_Completed(object sender, Coding4Fun.Phone.Controls.PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult> e)
		{
			if (e.PopUpResult == Coding4Fun.Phone.Controls.PopUpResult.Ok)
			{
				bool go_on = true;
				string filename = e.Result;
				if (!filename.Contains('.'))
				{
					filename += ".gpx";
				}
				foreach (SkydriveItem sfi in SkydriveList)
				{
					if (sfi.FileName.ToUpper().Equals(filename.ToUpper()))
					{
						if (MessageBox.Show(AppResources.String_Want_Overwrite, AppResources.String_Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
						{
							break;
						}
						else
						{
							go_on = false;
							break;
						}
					}
				}
				if (go_on)
				{
					UploadFile(filename);
				}
			}
		}

		private async void UploadFile(string filename)
		{
			if ((App.ExportGPXString.Length == 0) && (App.ExportByteArray == null))
			{
				return;
			}
			// When both buffers are set, the GPX string wins and is sent as UTF-8 bytes.
			byte[] content = App.ExportByteArray;
			if (App.ExportGPXString.Length > 0)
			{
				UTF8Encoding enc = new UTF8Encoding();
				content = enc.GetBytes(App.ExportGPXString);
			}
			MemoryStream stream = new MemoryStream(content);
			PerformanceProgressBar.IsIndeterminate = true;
			// Removes the trailing "/files": "/me/skydrive/files" becomes "/me/skydrive", the
			// folder the file is uploaded into.
			string folderPath = mPath.Substring(0, mPath.Length - 6);
			try
			{
				LiveOperationResult fileUploadOperation = await liveClient.UploadAsync(folderPath, filename, stream, OverwriteOption.Overwrite);
				LiveOperationResult lr = fileUploadOperation;
				// Once the upload returns, the export buffers are cleared whatever the result, so a
				// failed upload cannot be retried without exporting again.
				App.ExportByteArray = null;
				App.ExportGPXString = string.Empty;
				PerformanceProgressBar.IsIndeterminate = false;
				// On success the page sets App.UploadSuccessful and navigates back.
				if (IsGoodResult(lr))
				{
					App.UploadSuccessful = true;
					MessageBox.Show(AppResources.String_Success);
					NavigationService.GoBack();
				}
				else
				{
					MessageBox.Show(AppResources.String_Error_upload, MyTrax.AppResources.String_Error, MessageBoxButton.OK);
				}
			}
			catch (Exception e)
			{
				PerformanceProgressBar.IsIndeterminate = false;
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Treats a result dictionary with more than two entries as a successful upload. A result
		/// with two or fewer entries counts as a failure.
		/// </summary>
		protected bool IsGoodResult(LiveOperationResult lr)
		{
			bool good_result = false;
			if (lr.Result.Count > 2)
			{
				good_result = true;
			}
			return good_result;
		}
		/// <summary>
		/// Restores the most recent path from the stack and reloads the list. With an empty stack
		/// it only refreshes the third button, which stays disabled.
		/// </summary>
		private async void AppBar_Back(object sender, EventArgs e)
		{
			if (mPathes.Count > 0)
			{
				mPath = mPathes[mPathes.Count - 1];
				mPathes.RemoveAt(mPathes.Count - 1);
				await ShowFiles();
			}
			((ApplicationBarIconButton)ApplicationBar.Buttons[2]).IsEnabled = (mPathes.Count > 0);
		}
	}
}
