// Stand-in for the Live SDK (Microsoft.Live): a plain client over the local folder the host names (LiveConnectClient.Folder). Ids are paths from that folder; "/me/skydrive" is its root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.Live
{
	public class LiveAuthClient
	{
		public LiveAuthClient(string clientId)
		{
		}

		public Task<LiveLoginResult> InitializeAsync(IEnumerable<string> scopes) => LoginAsync(scopes);

		/// <summary>Connected when the host named a folder for the account, else Unknown.</summary>
		public Task<LiveLoginResult> LoginAsync(IEnumerable<string> scopes)
		{
			bool connected = LiveConnectClient.Folder != null && Directory.Exists(LiveConnectClient.Folder);
			return Task.FromResult(new LiveLoginResult
			{
				Status = connected ? LiveConnectSessionStatus.Connected : LiveConnectSessionStatus.Unknown,
				Session = connected ? new LiveConnectSession() : null,
			});
		}
	}

	public class LiveConnectSession
	{
	}

	public enum LiveConnectSessionStatus { Unknown, Connected }

	public enum OverwriteOption { Overwrite }

	public class LiveLoginResult
	{
		public LiveConnectSessionStatus Status { get; internal set; }
		public LiveConnectSession Session { get; internal set; }
	}

	public class LiveOperationResult
	{
		public IDictionary<string, object> Result { get; internal set; }
	}

	public class LiveDownloadOperationResult
	{
		public Stream Stream { get; internal set; }
	}

	public class LiveConnectClient
	{
		const string Root = "/me/skydrive";

		/// <summary>Host: the folder that stands for the account's files.</summary>
		public static string Folder { get; set; }

		public LiveConnectClient(LiveConnectSession session)
		{
		}

		/// <summary>Lists a folder: "ID/files" gives Result["data"], one entry per folder and file.</summary>
		public Task<LiveOperationResult> GetAsync(string path)
		{
			string full = Full(path);
			var data = Directory.GetFileSystemEntries(full).OrderBy(e => e).Select(e => (object)Entry(e)).ToList();
			return Task.FromResult(new LiveOperationResult { Result = new Dictionary<string, object> { ["data"] = data } });
		}

		/// <summary>"ID/content" gives the file's bytes.</summary>
		public Task<LiveDownloadOperationResult> DownloadAsync(string path)
		{
			return Task.FromResult(new LiveDownloadOperationResult { Stream = new MemoryStream(File.ReadAllBytes(Full(path))) });
		}

		public Task<LiveOperationResult> UploadAsync(string path, string fileName, Stream inputStream, OverwriteOption option)
		{
			string file = Path.Combine(Full(path + "/"), fileName);
			using (var output = File.Create(file)) inputStream.CopyTo(output);
			return Task.FromResult(new LiveOperationResult { Result = Entry(file) });
		}

		// "ID/files" and "ID/content" name the item ID; the ID alone names it too.
		static string Full(string path)
		{
			string id = path.EndsWith("/files") || path.EndsWith("/content") || path.EndsWith("/") ? path.Substring(0, path.LastIndexOf('/')) : path;
			return id == Root ? Path.GetFullPath(Folder) : Path.Combine(Path.GetFullPath(Folder), id);
		}

		static Dictionary<string, object> Entry(string full)
		{
			bool dir = Directory.Exists(full);
			return new Dictionary<string, object>
			{
				["id"] = Path.GetRelativePath(Path.GetFullPath(Folder), full),
				["name"] = Path.GetFileName(full),
				["type"] = dir ? "folder" : "file",
				["size"] = dir ? 0L : new FileInfo(full).Length,
				["updated_time"] = (dir ? Directory.GetLastWriteTime(full) : File.GetLastWriteTime(full)).ToString("o"),
			};
		}
	}
}
